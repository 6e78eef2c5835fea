using System.Collections;
using System.ComponentModel;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// A value chosen from a list of allowed values, e.g. the document picked for a placeholder;
    /// bindings are told when the choice changes.
    /// </summary>
    internal class ObservableValue<T> : INotifyPropertyChanged
    {
        private T observedValue;

        internal ObservableValue(T observedValue, IEnumerable values)
        {
            this.observedValue = observedValue;
            Values = values;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The chosen value.</summary>
        public T ObservedValue
        {
            get { return observedValue; }
            set
            {
                observedValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ObservedValue"));
            }
        }

        /// <summary>The values to choose from.</summary>
        public IEnumerable Values { get; }
    }
}
