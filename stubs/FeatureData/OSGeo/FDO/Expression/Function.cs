// Stand-in for the feature data objects API's function call in an expression.
using System.Collections.Generic;

namespace OSGeo.FDO.Expression
{
    public class Function : Expression
    {
        public Function(string name, IList<Expression> arguments)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; set; }

        public IList<Expression> Arguments { get; }

        public override string ToString()
        {
            return Name + "(" + string.Join(", ", Arguments) + ")";
        }
    }
}
