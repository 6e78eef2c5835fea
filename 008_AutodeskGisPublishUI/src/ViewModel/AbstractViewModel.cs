using System;
using System.ComponentModel;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    /// <summary>
    /// Base of the view models: reports property changes to bindings and releases what it holds.
    /// </summary>
    public abstract class AbstractViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract void Dispose();

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
