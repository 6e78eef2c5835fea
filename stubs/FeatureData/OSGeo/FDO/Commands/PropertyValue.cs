// Stand-in for the feature data objects API's property value: a property's name and its value.
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Commands
{
    public class PropertyValue
    {
        public PropertyValue(string name, Expression.Expression value)
        {
            Name = new Identifier(name);
            Value = value;
        }

        public Identifier Name { get; }

        public Expression.Expression Value { get; set; }
    }
}
