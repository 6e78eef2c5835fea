// Stand-in for the feature data objects API's "PROPERTY NULL" condition.
namespace OSGeo.FDO.Filter
{
    public class NullCondition : SearchCondition
    {
        public NullCondition(Expression.Identifier propertyName)
        {
            PropertyName = propertyName;
        }

        public Expression.Identifier PropertyName { get; set; }

        public override string ToString()
        {
            return PropertyName + " NULL";
        }
    }
}
