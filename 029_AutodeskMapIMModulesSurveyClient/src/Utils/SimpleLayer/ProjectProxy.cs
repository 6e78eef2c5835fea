using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The name of a project while the rename dialog edits it: the project keeps its name until Save.
    /// </summary>
    public class ProjectProxy : ValidationBaseNotify
    {
        private readonly SurveyProject target;

        private string name;

        public ProjectProxy(SurveyProject target)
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

        /// <summary>Gives the project the edited name and stores it.</summary>
        public void Save()
        {
            target.Name = name;
            target.Save();
        }
    }
}
