// Stand-in for the feature data objects API's "PROPERTY IN (values)" condition.
using System.Collections.Generic;

namespace OSGeo.FDO.Filter
{
    public class InCondition : SearchCondition
    {
        public InCondition(Expression.Identifier propertyName, IList<Expression.Expression> values)
        {
            PropertyName = propertyName;
            Values = values;
        }

        public Expression.Identifier PropertyName { get; set; }

        public IList<Expression.Expression> Values { get; }

        public override string ToString()
        {
            return PropertyName + " IN (" + string.Join(", ", Values) + ")";
        }
    }
}
