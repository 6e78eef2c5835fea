using System.ComponentModel;
using System.Windows.Input;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    internal partial class CalculationProjectSettings
    {
        /// <summary>
        /// While the project has semantic errors, each change of it asks the wizard again whether
        /// the task may run, so the task button follows the errors.
        /// </summary>
        private void OnPropertyChangedValidateSemantic(object sender, PropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
