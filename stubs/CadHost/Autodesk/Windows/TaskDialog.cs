// Stand-in for the CAD host's task dialog: the session's settings of hidden dialogs; shown on the console host's command line, which asks for the button when there are several.
using System;
using System.Linq;
using Autodesk.Internal.Windows;

namespace Autodesk.Windows
{
    public class TaskDialog
    {
        public static HideableDialogSettingsDictionary HideableDialogSettingsDictionary { get; } = new HideableDialogSettingsDictionary();

        /// <summary>The dialog of that id in the definition file; the console host keeps no layout of it.</summary>
        public static TaskDialog CreateFromFile(Uri fileUri, string id, object dataContext)
        {
            return new TaskDialog();
        }

        public string WindowTitle { get; set; }

        public string MainInstruction { get; set; }

        public string ContentText { get; set; }

        public TaskDialogIcon MainIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        /// <summary>
        /// Writes the dialog's texts and returns the button chosen, as the dialog-result number (OK 1, Cancel 2, Yes 6,
        /// No 7, Close 8): the only button, or the one typed at the prompt; end of input cancels.
        /// </summary>
        public int Show() => Show(IntPtr.Zero);

        public int Show(IntPtr owner)
        {
            global::CadHost.Host.Out.Write("\n" + WindowTitle + ": " + MainInstruction + (string.IsNullOrEmpty(ContentText) ? string.Empty : "\n" + ContentText));
            TaskDialogCommonButtons[] buttons = Enum.GetValues(typeof(TaskDialogCommonButtons)).Cast<TaskDialogCommonButtons>()
                .Where(b => b != TaskDialogCommonButtons.None && CommonButtons.HasFlag(b)).ToArray();
            if (buttons.Length <= 1) return Result(buttons.Length == 0 ? TaskDialogCommonButtons.Ok : buttons[0]);
            while (true)
            {
                string answer = global::CadHost.Host.Prompt("[" + string.Join("/", buttons) + "]");
                if (answer == null) return Result(TaskDialogCommonButtons.Cancel);
                foreach (TaskDialogCommonButtons button in buttons)
                    if (string.Equals(answer.Trim(), button.ToString(), StringComparison.OrdinalIgnoreCase)) return Result(button);
            }
        }

        static int Result(TaskDialogCommonButtons button)
        {
            switch (button)
            {
                case TaskDialogCommonButtons.Yes: return 6;
                case TaskDialogCommonButtons.No: return 7;
                case TaskDialogCommonButtons.Cancel: return 2;
                case TaskDialogCommonButtons.Close: return 8;
                default: return 1;
            }
        }
    }
}
