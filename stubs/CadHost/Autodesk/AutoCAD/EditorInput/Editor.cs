// Stand-in for the CAD host's command line editor of a document: messages go to the host's output, prompts read the next input lines; the pick-first set.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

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

        /// <summary>True while no command runs.</summary>
        public bool IsQuiescent => string.IsNullOrEmpty(Document.CommandInProgress);

        /// <summary>Not raised: the console host has no pointing device.</summary>
        public event PointMonitorEventHandler PointMonitor;

        /// <summary>The console host draws nothing, so there is nothing to regenerate.</summary>
        public void Regen()
        {
        }

        /// <summary>The user coordinate system (to world coordinates); the world system until set.</summary>
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        /// <summary>The console host's one view, from VIEWCTR, VIEWSIZE (its height) and the SCREENSIZE proportions.</summary>
        public ViewTableRecord GetCurrentView()
        {
            var center = (Point3d)ApplicationServices.Core.Application.GetSystemVariable("VIEWCTR");
            var height = Convert.ToDouble(ApplicationServices.Core.Application.GetSystemVariable("VIEWSIZE"), CultureInfo.InvariantCulture);
            var screen = (Point2d)ApplicationServices.Core.Application.GetSystemVariable("SCREENSIZE");
            return new ViewTableRecord { CenterPoint = new Point2d(center.X, center.Y), Height = height, Width = height * screen.X / screen.Y };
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
            string line = global::CadHost.Host.Prompt(options == null || string.IsNullOrEmpty(options.MessageForAdding) ? "Select objects:" : options.MessageForAdding);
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

        /// <summary>Lets a modeless window's code prompt on the command line until the scope is disposed.</summary>
        public EditorUserInteraction StartUserInteraction(System.Windows.Window window)
        {
            return new EditorUserInteraction();
        }

        /// <summary>Reads word answers until one is a number (invariant culture); end of input cancels.</summary>
        public PromptDoubleResult GetDouble(string message)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(message, true);
                if (line == null) return new PromptDoubleResult(PromptStatus.Cancel, 0.0);
                double value;
                if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return new PromptDoubleResult(PromptStatus.OK, value);
                WriteMessage("\nRequires numeric value.");
            }
        }

        /// <summary>Reads a point typed as x,y or x,y,z; an empty answer gives None where allowed; end of input cancels.</summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(options.Message, true);
                if (line == null) return new PromptPointResult(PromptStatus.Cancel, default(Point3d));
                if (line.Length == 0 && options.AllowNone) return new PromptPointResult(PromptStatus.None, default(Point3d));
                string[] parts = line.Split(',');
                double[] values = new double[3];
                bool valid = parts.Length == 2 || parts.Length == 3;
                for (int i = 0; valid && i < parts.Length; i++)
                    valid = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
                if (valid) return new PromptPointResult(PromptStatus.OK, new Point3d(values[0], values[1], values[2]));
                WriteMessage("\nInvalid point.");
            }
        }

        /// <summary>The opposite corner of a window from the base point, read as a point.</summary>
        public PromptPointResult GetCorner(string message, Point3d basePoint)
        {
            return GetPoint(new PromptPointOptions(message));
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            global::CadHost.Host.Out.Write(parameter == null || parameter.Length == 0 ? message : string.Format(message, parameter));
        }

        /// <summary>The next word answer (a space ends it unless quoted); end of input cancels.</summary>
        public PromptResult GetString(string message)
        {
            string line = global::CadHost.Host.Prompt(message, true);
            return line == null ? new PromptResult(PromptStatus.Cancel, null) : new PromptResult(PromptStatus.OK, line);
        }

        /// <summary>
        /// Reads word answers until one names a keyword (global or local, any case; a leading '_' names a global one; the
        /// global name is returned), or is taken as it is when arbitrary input is allowed. An empty answer gives None
        /// where allowed; end of input cancels.
        /// </summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(options.Message, true);
                if (line == null) return new PromptResult(PromptStatus.Cancel, null);
                line = line.Trim();
                if (line.Length == 0)
                {
                    if (options.AllowNone) return new PromptResult(PromptStatus.None, string.Empty);
                    continue;
                }
                bool global = line.StartsWith("_");
                foreach (Keyword keyword in options.Keywords)
                {
                    if (string.Equals(global ? line.Substring(1) : line, keyword.GlobalName, StringComparison.OrdinalIgnoreCase)
                        || !global && string.Equals(line, keyword.LocalName, StringComparison.OrdinalIgnoreCase))
                        return new PromptResult(PromptStatus.OK, keyword.GlobalName);
                }
                if (options.AllowArbitraryInput) return new PromptResult(PromptStatus.OK, line);
                WriteMessage("\nInvalid option keyword.");
            }
        }
    }
}
