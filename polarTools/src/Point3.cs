namespace polarTools
{
    /// <summary>
    /// Homogeneous 3D point (X, Y, Z, W), transformed as a row vector by Matrix3.
    /// </summary>
    public class Point3
    {
        public float X = 0;
        public float Y = 0;
        public float Z = 0;
        public float W = 1;
        public Point3()
        { }
        public Point3(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
        public static Point3 operator *(Point3 p, Matrix3 m)
        {
            // (X, Y, Z, W) times the 4x4 matrix; translations sit in row 3.
            float[] v = { p.X, p.Y, p.Z, p.W };
            float[] r = new float[4];
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 4; i++)
                {
                    r[j] += v[i] * m.M[i, j];
                }
            }
            return new Point3(r[0], r[1], r[2], r[3]);
        }
    }
}
