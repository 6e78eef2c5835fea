using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Map.IM.RibbonItems.Properties;

namespace Autodesk.Map.IM.RibbonItems.OpenDisplayModel
{
    /// <summary>
    /// Asks for the display model file on the command line of the drawing (for scripts, FILEDIA 0). A name with
    /// spaces is given in double quotes.
    /// </summary>
    internal class OpenDisplayModelCli : IOpenDisplayModelCommand
    {
        private readonly Document document;

        public OpenDisplayModelCli(Document document)
        {
            this.document = document;
        }

        public string FullPathName { get; private set; }

        public string FileName { get; private set; }

        public bool AskForDisplayModelFile()
        {
            PromptResult result = document.Editor.GetString(Resources.EnterDisplayModelFileName);
            if (result.Status != PromptStatus.OK || string.IsNullOrEmpty(result.StringResult))
            {
                return false;
            }

            string path = Path.GetFullPath(result.StringResult);
            if (!File.Exists(path))
            {
                document.Editor.WriteMessage("\n" + string.Format(Resources.DisplayModelFileNotFound, path));
                return false;
            }

            FullPathName = path;
            FileName = Path.GetFileName(path);
            return true;
        }
    }
}
