// Stand-in for the CAD host's task dialog: the session's settings of hidden dialogs; shown on the console host's command line, which asks for the button when there are several.
using System;
using System.Collections.Generic;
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

        /// <summary>The details under the expander; the console host writes them after the content.</summary>
        public string ExpandedText { get; set; }

        public string ExpandedControlText { get; set; }

        public string CollapsedControlText { get; set; }

        public TaskDialogIcon MainIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        /// <summary>The dialog's own buttons; the number typed at the prompt (or the button's text) chooses one.</summary>
        public IList<TaskDialogButton> Buttons { get; } = new List<TaskDialogButton>();

        public bool AllowDialogCancellation { get; set; }

        public bool EnableHyperlinks { get; set; }

        public bool UseCommandLinks { get; set; }

        public int Width { get; set; }

        public int WidthInXP { get; set; }

        /// <summary>
        /// Writes the dialog's texts and returns the button chosen, as the dialog-result number (OK 1, Cancel 2, Yes 6,
        /// No 7, Close 8): the only button, or the one typed at the prompt; end of input cancels.
        /// </summary>
        public int Show() => Show(IntPtr.Zero);

        public int Show(IntPtr owner)
        {
            global::CadHost.Host.Out.Write("\n" + WindowTitle + ": " + MainInstruction + (string.IsNullOrEmpty(ContentText) ? string.Empty : "\n" + ContentText)
                + (string.IsNullOrEmpty(ExpandedText) ? string.Empty : "\n" + ExpandedText));
            TaskDialogCommonButtons[] buttons = Enum.GetValues(typeof(TaskDialogCommonButtons)).Cast<TaskDialogCommonButtons>()
                .Where(b => b != TaskDialogCommonButtons.None && CommonButtons.HasFlag(b)).ToArray();
            if (buttons.Length + Buttons.Count <= 1) return Buttons.Count == 1 ? Buttons[0].Id : Result(buttons.Length == 0 ? TaskDialogCommonButtons.Ok : buttons[0]);
            while (true)
            {
                string answer = global::CadHost.Host.Prompt("[" + string.Join("/", Buttons.Select(b => b.Id + " " + b.Text).Concat(buttons.Select(b => b.ToString()))) + "]");
                if (answer == null) return Result(TaskDialogCommonButtons.Cancel);
                foreach (TaskDialogButton button in Buttons)
                    if (answer.Trim() == button.Id.ToString() || string.Equals(answer.Trim(), button.Text, StringComparison.OrdinalIgnoreCase)) return button.Id;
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
