using System.Drawing;
using System.Drawing.Drawing2D;

namespace polarTools
{
    public class LineStyle
    {
        public Color lineColor = Color.Black;
        public float lineThickness = 1;
        public DashStyle lineDashStyle = DashStyle.Solid;
        public bool lineIsVisible = true;
    }
}
