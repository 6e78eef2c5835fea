using System;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The name of a record while a rename dialog edits it: the record keeps its name until Save,
    /// which gives it the edited name and stores it.
    /// </summary>
    public abstract class NameProxy : ValidationBaseNotify
    {
        private readonly Action<string> store;

        private string name;

        protected NameProxy(string name, Action<string> store)
        {
            this.name = name;
            this.store = store;
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(name) ? "The name is empty." : null; }
        }

        /// <summary>Gives the record the edited name and stores it.</summary>
        public void Save()
        {
            store(name);
        }
    }
}
