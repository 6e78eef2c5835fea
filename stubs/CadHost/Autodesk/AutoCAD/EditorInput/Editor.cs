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
            return new ViewTableRecord { CenterPoint = new Point2d(center.X, center.Y), Height = height, Width = height * screen.X / screen.Y, ViewTwist = viewTwist, ViewDirection = viewDirection };
        }

        private double viewTwist;
        private Vector3d viewDirection = Vector3d.ZAxis;

        /// <summary>
        /// The viewport being worked in: null in model space (TILEMODE on), the active viewport of the current
        /// paper space layout (CVPORT: 1 is the paper space viewport) otherwise.
        /// </summary>
        public ObjectId CurrentViewportObjectId
        {
            get
            {
                Database database = Document.Database;
                if (database.TileMode)
                    return ObjectId.Null;
                var layout = (Layout)LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout).GetObject(OpenMode.ForRead);
                ObjectIdCollection viewports = layout.GetViewports();
                int number = Convert.ToInt32(ApplicationServices.Core.Application.GetSystemVariable("CVPORT"), CultureInfo.InvariantCulture);
                return number >= 1 && number <= viewports.Count ? viewports[number - 1] : ObjectId.Null;
            }
        }

        /// <summary>Leaves a floating viewport: the paper space viewport (CVPORT 1) becomes the active one.</summary>
        public void SwitchToPaperSpace()
        {
            ApplicationServices.Core.Application.SetSystemVariable("CVPORT", 1);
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
            foreach (ObjectId id in selectedObjects ?? new ObjectId[0])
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
            PromptSelectionResult result = ReadSelection(options);
            PromptedForSelection?.Invoke(this, new PromptSelectionResultEventArgs(result));
            return result;
        }

        /// <summary>Raised after the user has answered a selection prompt.</summary>
        public event PromptSelectionResultEventHandler PromptedForSelection;

        private PromptSelectionResult ReadSelection(PromptSelectionOptions options)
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
        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));

        /// <summary>
        /// Reads a point typed as x,y or x,y,z, or a word naming one of the keywords (Keyword, with its global name); an empty
        /// answer gives None where allowed; end of input cancels.
        /// </summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(options.Message, true);
                if (line == null) return new PromptPointResult(PromptStatus.Cancel, default(Point3d));
                if (line.Length == 0 && options.AllowNone) return new PromptPointResult(PromptStatus.None, default(Point3d));
                Point3d point;
                if (TryParsePoint(line, out point)) return new PromptPointResult(PromptStatus.OK, point);
                string keyword = line.Length == 0 ? null : options.Keywords.Find(line);
                if (keyword != null) return new PromptPointResult(PromptStatus.Keyword, default(Point3d), keyword);
                WriteMessage("\nInvalid point.");
            }
        }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        private static bool TryParsePoint(string line, out Point3d point)
        {
            string[] parts = line.Split(',');
            double[] values = new double[3];
            bool valid = parts.Length == 2 || parts.Length == 3;
            for (int i = 0; valid && i < parts.Length; i++)
                valid = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            point = new Point3d(values[0], values[1], values[2]);
            return valid;
        }

        /// <summary>
        /// Reads word answers until one is a number (converted by <paramref name="fromNumber"/>) or, where
        /// <paramref name="fromPoint"/> is given, a point it turns into a number. An empty answer gives the default where set,
        /// else None where allowed; end of input cancels.
        /// </summary>
        private PromptDoubleResult GetNumber(PromptDoubleOptions options, Func<double, double> fromNumber, Func<Point3d, double> fromPoint)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(options.Message, true);
                if (line == null) return new PromptDoubleResult(PromptStatus.Cancel, 0.0);
                if (line.Length == 0 && options.UseDefaultValue) return new PromptDoubleResult(PromptStatus.OK, options.DefaultValue);
                if (line.Length == 0 && options.AllowNone) return new PromptDoubleResult(PromptStatus.None, 0.0);
                double value;
                Point3d point;
                if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return new PromptDoubleResult(PromptStatus.OK, fromNumber(value));
                if (fromPoint != null && TryParsePoint(line, out point))
                    return new PromptDoubleResult(PromptStatus.OK, fromPoint(point));
                WriteMessage("\nRequires numeric value.");
            }
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options) => GetNumber(options, v => v, null);

        /// <summary>A distance typed as a number, or a point whose distance from the base point (else the origin) counts.</summary>
        public PromptDoubleResult GetDistance(PromptDistanceOptions options)
        {
            return GetNumber(options, v => v, p => (p - (options.UseBasePoint ? options.BasePoint : Point3d.Origin)).Length);
        }

        /// <summary>An angle typed in degrees, or a point whose direction from the base point counts; the result (and the default) in radians.</summary>
        public PromptDoubleResult GetAngle(PromptAngleOptions options)
        {
            return GetNumber(options, degrees => degrees * Math.PI / 180.0, p => Math.Atan2(p.Y - options.BasePoint.Y, p.X - options.BasePoint.X));
        }

        /// <summary>A point of the jig's sample: the jig updates what it drags for a point answer; the answer is the result.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            SamplerStatus status = jig.Sampler(prompts);
            PromptPointResult answer = prompts.LastResult;
            var entityJig = jig as EntityJig;
            if (status == SamplerStatus.OK && entityJig != null && answer != null && answer.Status == PromptStatus.OK)
                entityJig.Update();
            return answer ?? new PromptResult(PromptStatus.Cancel, null);
        }

        /// <summary>The console host draws nothing.</summary>
        public void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted)
        {
        }

        /// <summary>Moves the console host's one view (VIEWCTR, VIEWSIZE), keeps its twist and direction and raises the document's ViewChanged.</summary>
        public void SetCurrentView(ViewTableRecord view)
        {
            ApplicationServices.Core.Application.SetSystemVariable("VIEWCTR", new Point3d(view.CenterPoint.X, view.CenterPoint.Y, 0.0));
            ApplicationServices.Core.Application.SetSystemVariable("VIEWSIZE", view.Height);
            // The twist and direction are kept with the editor; the document is told of the new view.
            viewTwist = view.ViewTwist;
            viewDirection = view.ViewDirection;
            Document.OnViewChanged();
        }

        /// <summary>The opposite corner of a window from the base point, read as a point.</summary>
        public PromptPointResult GetCorner(PromptCornerOptions options)
        {
            return GetPoint(options);
        }

        /// <summary>The next answer: the rest of the line where spaces are allowed, else the next word; end of input cancels.</summary>
        public PromptResult GetString(PromptStringOptions options)
        {
            string line = global::CadHost.Host.Prompt(options.Message, !options.AllowSpaces);
            return line == null ? new PromptResult(PromptStatus.Cancel, null) : new PromptResult(PromptStatus.OK, line);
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
        /// global name is returned), or is taken as it is when arbitrary input is allowed. An empty answer gives the default
        /// keyword, else None where allowed; end of input cancels.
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
                    if (options.Keywords.Default != null) return new PromptResult(PromptStatus.OK, options.Keywords.Default);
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
