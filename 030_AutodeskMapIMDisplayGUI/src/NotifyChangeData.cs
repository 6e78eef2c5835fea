namespace Autodesk.Map.IM.Display.GUI
{
    using System.ComponentModel;

    /// <summary>
    /// Base of the data the dialog's controls bind to: reports a changed property to the bindings.
    /// </summary>
    public abstract class NotifyChangeData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
