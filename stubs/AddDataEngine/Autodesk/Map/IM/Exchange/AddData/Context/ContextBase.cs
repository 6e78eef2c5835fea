// Stand-in for the add-data engine's base of view contexts: tells bound views which property changed.
using System.ComponentModel;

namespace Autodesk.Map.IM.Exchange.AddData.Context
{
    public class ContextBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
