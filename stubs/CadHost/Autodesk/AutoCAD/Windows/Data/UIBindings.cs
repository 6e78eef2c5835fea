// Stand-in for the CAD host's data bindings for user interfaces: its system variables.
namespace Autodesk.AutoCAD.Windows.Data
{
    public class UIBindings
    {
        internal UIBindings() { }

        public SystemVariableCollection SystemVariables { get; } = new SystemVariableCollection();

        public CollectionBindings Collections { get; } = new CollectionBindings();

        /// <summary>The bindings of the host's collections: the selection.</summary>
        public class CollectionBindings
        {
            internal CollectionBindings() { }

            public SelectionBinding Selection { get; } = new SelectionBinding();
        }

        /// <summary>The binding of the selection: whether a selection goes on adding to the last one.</summary>
        public class SelectionBinding
        {
            internal SelectionBinding() { }

            public bool IsContinuing { get; set; }
        }
    }
}
