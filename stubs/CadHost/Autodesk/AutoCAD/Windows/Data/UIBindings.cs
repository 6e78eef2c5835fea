// Stand-in for the CAD host's data bindings for user interfaces: its system variables.
namespace Autodesk.AutoCAD.Windows.Data
{
    public class UIBindings
    {
        internal UIBindings() { }

        public SystemVariableCollection SystemVariables { get; } = new SystemVariableCollection();
    }
}
