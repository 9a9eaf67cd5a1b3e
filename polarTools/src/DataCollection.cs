using System.Collections;

namespace polarTools
{
    public class DataCollection
    {
        // Holds DataSeries items; DrawChart casts each one.
        public ArrayList DataSeriesList = new ArrayList();
    }
}
