// Stand-in for the CAD host's bindable system variables, one object per variable name.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Windows.Data
{
    public class SystemVariableCollection
    {
        readonly Dictionary<string, SystemVariable> variables = new Dictionary<string, SystemVariable>(StringComparer.OrdinalIgnoreCase);

        internal SystemVariableCollection() { }

        public SystemVariable this[string name]
        {
            get
            {
                SystemVariable variable;
                if (!variables.TryGetValue(name, out variable)) variables[name] = variable = new SystemVariable(name);
                return variable;
            }
        }
    }
}
