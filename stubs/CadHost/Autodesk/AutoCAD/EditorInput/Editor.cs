// Stand-in for the CAD host's editor: messages go to standard output, prompts read the document's next input line.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private SelectionSet impliedSelection;

        internal Editor(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        /// <summary>True while no command is running; the stand-in runs commands to the end before the next line.</summary>
        public bool IsQuiescent => true;

        /// <summary>Number of regenerations asked for.</summary>
        public int RegenCount { get; private set; }

        public event PointMonitorEventHandler PointMonitor;

        public void WriteMessage(string message)
        {
            Console.Write(message);
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(string.Format(CultureInfo.InvariantCulture, message, parameter));
        }

        public void Regen()
        {
            RegenCount++;
        }

        /// <summary>The pick-first set: Error with no value when nothing is selected.</summary>
        public PromptSelectionResult SelectImplied()
        {
            return impliedSelection == null || impliedSelection.Count == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, impliedSelection);
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            List<SelectedObject> objects = new List<SelectedObject>();
            foreach (ObjectId id in selectedObjects)
                objects.Add(new SelectedObject(id, null));
            impliedSelection = new SelectionSet(objects);
            Document.OnImpliedSelectionChanged();
        }

        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            return GetSelection(options, null);
        }

        /// <summary>
        /// Reads one line of entity handles (hexadecimal, separated by blanks or commas). End of input
        /// cancels; a line naming no object of this drawing gives Error with no value. The filter is
        /// not applied: the stand-in's entities carry no DXF class names.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            WriteMessage("\n" + (options == null || string.IsNullOrEmpty(options.MessageForAdding) ? "Select objects:" : options.MessageForAdding) + " ");
            string line = Document.ReadLine();
            if (line == null)
                return new PromptSelectionResult(PromptStatus.Cancel, null);

            List<SelectedObject> objects = new List<SelectedObject>();
            foreach (string token in line.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long handle;
                if (!long.TryParse(token, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out handle))
                    continue;
                ObjectId id = Document.Database.GetObjectId(false, new Handle(handle), 0);
                if (id.IsNull)
                    continue;
                objects.Add(new SelectedObject(id, null));
                if (options != null && options.SingleOnly)
                    break;
            }
            if (objects.Count == 0)
                return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(objects));
        }
    }
}
