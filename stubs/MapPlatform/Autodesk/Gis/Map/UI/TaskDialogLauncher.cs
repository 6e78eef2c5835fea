// Stand-in for the map platform's add/replace task dialogs: asks through the host's task dialog what to do with a name that is taken.
using Autodesk.Windows;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// The answer is 5 (replace the existing item), 6 (add under the proposed name) or 2 (cancel); with the
    /// option offered, 16 is added when the answer is to stand for the remaining items as well.
    /// </summary>
    public static class TaskDialogLauncher
    {
        public static int LaunchReferencedLayerAddReplaceTaskDialog(string title, string resourceId, string hintName, bool showOption)
        {
            return Launch(title, "The map already holds a layer that references " + resourceId + ".", hintName, showOption);
        }

        public static int LaunchLayerAddReplaceTaskDialog(string title, string layerName, string hintName, bool showOption)
        {
            return Launch(title, "The map already holds a layer named " + layerName + ".", hintName, showOption);
        }

        public static int LaunchMapAddReplaceTaskDialog(string title, string mapName, string hintName, bool showOption)
        {
            return Launch(title, "The display model already holds a map named " + mapName + ".", hintName, showOption);
        }

        private static int Launch(string title, string instruction, string hintName, bool showOption)
        {
            var dialog = new TaskDialog
            {
                WindowTitle = title,
                MainInstruction = instruction,
                CommonButtons = TaskDialogCommonButtons.Cancel,
                AllowDialogCancellation = true
            };
            dialog.Buttons.Add(new TaskDialogButton(5, "Replace"));
            dialog.Buttons.Add(new TaskDialogButton(6, "Add as " + hintName));
            if (showOption)
            {
                dialog.Buttons.Add(new TaskDialogButton(5 | 16, "Replace all"));
                dialog.Buttons.Add(new TaskDialogButton(6 | 16, "Add all under new names"));
            }

            return dialog.Show();
        }
    }
}
