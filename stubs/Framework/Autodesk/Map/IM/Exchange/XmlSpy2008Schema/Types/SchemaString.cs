// Stand-in for the schema runtime's string value: holds the text of an XML value.
namespace Autodesk.Map.IM.Exchange.XmlSpy2008Schema.Types
{
    public class SchemaString
    {
        public SchemaString()
        {
        }

        public SchemaString(string newValue)
        {
            Value = newValue;
        }

        public SchemaString(SchemaString newValue)
        {
            Value = newValue?.Value;
        }

        public string Value { get; set; }

        public override string ToString() => Value;
    }
}
