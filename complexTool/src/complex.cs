/*
 * Represents complex numbers with mutable real and imaginary parts, and pairs a frequency with a
 * complex amplitude. Each operator returns a new ComplexN and leaves its operands unchanged.
 */
using System;

namespace complexTool
{
    public class ComplexN
    {
        public double real = 0;
        public double img = 0;
        public ComplexN()
        { }
        /// <summary>
        /// Builds the unit-magnitude number at angle w radians; for example, w = π/2 gives about
        /// (0, 1).
        /// </summary>
        public ComplexN(double w)
        {
            real = Math.Cos(w);
            img = Math.Sin(w);
        }
        public ComplexN(double x, double y)
        {
            real = x;
            img = y;
        }
        public static ComplexN operator *(ComplexN c1, ComplexN c2)
        {
            // Computes (a+bi)(c+di) = (ac−bd) + (ad+bc)i; for example, (1+2i)(3+4i) = −5+10i.
            return new ComplexN((c1.real * c2.real - c1.img * c2.img), (c1.real * c2.img + c1.img * c2.real));
        }
        /// <summary>
        /// Scales by a real number, which must be on the left.
        /// </summary>
        public static ComplexN operator *(double x, ComplexN c2)
        {
            return new ComplexN((x * c2.real), (x * c2.img));
        }
        public static ComplexN operator +(ComplexN c1, ComplexN c2)
        {
            return new ComplexN((c1.real + c2.real), (c1.img + c2.img));
        }
        public static ComplexN operator -(ComplexN c1, ComplexN c2)
        {
            return new ComplexN((c1.real - c2.real), (c1.img - c2.img));
        }
        public static double mag(ComplexN complexN)
        {
            // For example, (3, 4) gives 5.
            return Math.Sqrt(complexN.real * complexN.real + complexN.img * complexN.img);
        }

    }
    public class freqRealImg
    {
        public double freq = 0;
        public ComplexN amp = new ComplexN();
        public freqRealImg()
        { }
        public freqRealImg(double f, ComplexN a)
        {
            freq = f;
            // Stores the passed reference, so later changes to that object show here.
            amp = a;
        }
    }
}
