using System;

namespace polarTools
{
    /// <summary>
    /// 4x4 transform applied to row vectors (Point3 * Matrix3); new Matrix3() is the identity.
    /// </summary>
    public class Matrix3
    {
        public float[,] M = new float[4, 4];
        public Matrix3()
        {
            for (int i = 0; i < 4; i++) M[i, i] = 1;
        }
        /// <summary>
        /// The point at radius r, polar angle theta from the +Z pole and azimuth phi from +X,
        /// both in degrees.
        /// </summary>
        public Point3 Spherical(float r, float theta, float phi)
        {
            double t = theta * Math.PI / 180;
            double p = phi * Math.PI / 180;
            return new Point3((float)(r * Math.Sin(t) * Math.Cos(p)), (float)(r * Math.Sin(t) * Math.Sin(p)),
                (float)(r * Math.Cos(t)), 1);
        }
    }
}
