// Stand-in for the feature data objects API's text literal.
namespace OSGeo.FDO.Expression
{
    public class StringValue : DataValue
    {
        public StringValue(string value)
        {
            String = value;
        }

        public string String { get; set; }

        public override string ToString()
        {
            return "'" + String.Replace("'", "''") + "'";
        }
    }
}
