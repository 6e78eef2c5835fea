using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The values a create or edit operator dialog binds to before they go onto a survey operator.
    /// </summary>
    public class OperatorLayer : ValidationBaseNotify
    {
        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string shortcut;

        public string Shortcut
        {
            get { return shortcut; }
            set
            {
                shortcut = value;
                NotifyPropertyChanged("Shortcut");
            }
        }

        private string remark;

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged("Remark");
            }
        }
    }
}
