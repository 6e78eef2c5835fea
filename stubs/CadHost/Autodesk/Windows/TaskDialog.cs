// Stand-in for the CAD host's task dialog: the session's settings of hidden dialogs; a dialog shows its main instruction on the console.
using Autodesk.Internal.Windows;

namespace Autodesk.Windows
{
    public class TaskDialog
    {
        public static HideableDialogSettingsDictionary HideableDialogSettingsDictionary { get; } = new HideableDialogSettingsDictionary();

        /// <summary>The dialog of that id in the definition file; the console host keeps no layout of it.</summary>
        public static TaskDialog CreateFromFile(System.Uri fileUri, string id, object dataContext)
        {
            return new TaskDialog();
        }

        public string MainInstruction { get; set; }

        public void Show()
        {
            global::CadHost.Host.Out.Write("\n" + MainInstruction);
        }
    }
}
