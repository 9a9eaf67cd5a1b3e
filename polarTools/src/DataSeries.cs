namespace polarTools
{
    /// <summary>
    /// One named curve or balloon. The frequency graph reads 3 rows x N frequencies (level,
    /// wrapped phase, unwrapped phase); the polar views read [polar-angle index, azimuth index].
    /// </summary>
    public class DataSeries
    {
        public string seriesName = "";
        public bool seriesIsVisible = true;
        public LineStyle seriesLineStyle = new LineStyle();
        public Point3[,] seriesPointArray;
    }
}
