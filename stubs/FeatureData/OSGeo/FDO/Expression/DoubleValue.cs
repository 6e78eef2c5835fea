// Stand-in for the feature data objects API's number literal.
using System.Globalization;

namespace OSGeo.FDO.Expression
{
    public class DoubleValue : DataValue
    {
        public DoubleValue(double value)
        {
            Double = value;
        }

        public double Double { get; set; }

        public override string ToString()
        {
            return Double.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
