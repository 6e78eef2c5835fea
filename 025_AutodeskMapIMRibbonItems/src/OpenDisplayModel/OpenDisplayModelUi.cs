using System.IO;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.RibbonItems.Properties;

namespace Autodesk.Map.IM.RibbonItems.OpenDisplayModel
{
    /// <summary>
    /// Asks for the display model file with the open file dialog, starting in the folder the user opened from last
    /// (else the repository), and keeps the chosen file's folder for the next time.
    /// </summary>
    internal class OpenDisplayModelUi : IOpenDisplayModelCommand
    {
        private readonly RibbonDisplayModelUIService uiServices;

        public OpenDisplayModelUi(RibbonDisplayModelUIService uiServices)
        {
            this.uiServices = uiServices;
        }

        public string FullPathName { get; private set; }

        public string FileName { get; private set; }

        public bool AskForDisplayModelFile()
        {
            ISettings settings = uiServices.ActiveApplication.Services.GetService<ISettings>();
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = Resources.OpenDisplayModelFile,
                Filter = Constants.DMFileFilter,
                InitialDirectory = string.IsNullOrEmpty(settings.LastOpenedRepository) ? uiServices.RepositoryPath : settings.LastOpenedRepository,
                CheckFileExists = true
            };
            bool? result = dialog.ShowDialog();
            if (result != true)
            {
                return false;
            }

            FullPathName = dialog.FileName;
            FileName = Path.GetFileName(dialog.FileName);
            settings.WriteLastOpenedRepositoryPath(Path.GetDirectoryName(dialog.FileName));
            return true;
        }
    }
}
