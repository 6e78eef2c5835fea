// Stand-in for the CAD host's bindable system variable: reads and writes the host's variable and tells when its value changes.
using System;
using System.ComponentModel;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Windows.Data
{
    public class SystemVariable : INotifyPropertyChanged
    {
        internal SystemVariable(string name)
        {
            Name = name;
            CoreApplication.SystemVariableChanged += changed =>
            {
                if (string.Equals(changed, Name, StringComparison.OrdinalIgnoreCase))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public object Value
        {
            get { return CoreApplication.GetSystemVariable(Name); }
            set { CoreApplication.SetSystemVariable(Name, value); }
        }

        /// <summary>The type of the value the variable holds.</summary>
        public Type ValueType => Value?.GetType() ?? typeof(object);
    }
}
