// Stand-in for the framework's wizard data object: the state the pages of one wizard share.
using System.ComponentModel;
using System.Windows;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard
{
    public class WizardDataObject : DependencyObject, INotifyPropertyChanged
    {
        public WizardDataObject(Autodesk.Map.IM.Forms.Document document)
        {
            Document = document;
        }

        public Autodesk.Map.IM.Forms.Document Document { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
