using System;
using complexTool;
using Xunit;

namespace tests
{
    public class ComplexToolTests
    {
        [Fact]
        public void PhasorsMultiplyAddAndMeasure()
        {
            ComplexN j = new ComplexN(Math.PI / 2);
            Assert.Equal(0, j.real, 12);
            Assert.Equal(1, j.img, 12);

            ComplexN product = new ComplexN(1, 2) * new ComplexN(3, 4);
            Assert.Equal((-5.0, 10.0), (product.real, product.img));

            ComplexN sum = 2 * new ComplexN(1, 2) + new ComplexN(3, 4) - new ComplexN(1, 1);
            Assert.Equal((4.0, 7.0), (sum.real, sum.img));

            Assert.Equal(5, ComplexN.mag(new ComplexN(3, 4)));
        }
    }
}
