// Stand-in for the framework's location definition of a document: a named location, telling its listeners when it is updated.
using System;

namespace Autodesk.Map.IM.Data.Doc
{
    public class LocationDef
    {
        private string name;

        public LocationDef(string name)
        {
            this.name = name;
        }

        /// <summary>Raised after the definition changed.</summary>
        public event EventHandler Updated;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                Updated?.Invoke(this, EventArgs.Empty);
            }
        }

        public override string ToString() => Name;
    }
}
