using System;

namespace polarTools
{
    public class colorMap
    {
        /// <summary>
        /// 64 rows of (alpha, red, green, blue): dark blue at row 0 through cyan, green and
        /// yellow to dark red at row 63.
        /// </summary>
        public int[,] Jet()
        {
            int[,] cmap = new int[64, 4];
            for (int i = 0; i < 64; i++)
            {
                float t = 4.0f * i / 63;
                cmap[i, 0] = 255;
                // Each channel is a trapezoid of height 1 peaking at t = 3 (red), 2 (green), 1 (blue).
                for (int c = 1; c <= 3; c++)
                {
                    float v = Math.Min(1, Math.Max(0, 1.5f - Math.Abs(t - (4 - c))));
                    cmap[i, c] = (int)Math.Round(255 * v);
                }
            }
            return cmap;
        }
    }
}
