using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The name of a calculation project while the rename dialog edits it: the calculation project keeps its name until Save.
    /// </summary>
    public class CalculationProjectProxy : ValidationBaseNotify
    {
        private readonly SurveyCalculationProject target;

        private string name;

        public CalculationProjectProxy(SurveyCalculationProject target)
        {
            this.target = target;
            name = target.Name;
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

        /// <summary>Gives the calculation project the edited name and stores it.</summary>
        public void Save()
        {
            target.Name = name;
            target.Save();
        }
    }
}
