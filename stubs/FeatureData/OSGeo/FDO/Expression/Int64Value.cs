// Stand-in for the feature data objects API's 64-bit integer literal.
namespace OSGeo.FDO.Expression
{
    public class Int64Value : DataValue
    {
        public Int64Value(long value)
        {
            Int64 = value;
        }

        public long Int64 { get; set; }

        public override string ToString() => Int64.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
