// Stand-in for the framework's map of a document: connected while a drawn map layer shows its database; keeps the extent it was zoomed to (the host's view moves there), the features selected in it and the points clicked in it, asks the user yes/no questions, and holds its redraw during draw bursts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.Forms
{
    public class DocumentMap
    {
        private RegeneratingFeaturesEventArgs changed;

        /// <summary>The database the map shows.</summary>
        internal TBConnection Connection { get; set; }

        /// <summary>The number of draw bursts open: while above zero the map holds its redraw.</summary>
        public int DrawBurstCount { get; private set; }

        /// <summary>Raised when the last draw burst has ended, before the features changed during the bursts are redrawn.</summary>
        public event EventHandler<RegeneratingFeaturesEventArgs> RegeneratingFeatures;

        /// <summary>Holds the map's redraw until the returned burst is disposed.</summary>
        public MapDrawBurst InitiateDrawBurst()
        {
            return new MapDrawBurst(this);
        }

        internal void BeginDrawBurst()
        {
            if (DrawBurstCount++ > 0 || Connection == null)
                return;
            changed = new RegeneratingFeaturesEventArgs(Connection);
            Connection.FeatureInserted += Changed;
            Connection.FeatureUpdated += Changed;
            Connection.FeatureDeleted += Deleted;
        }

        internal void EndDrawBurst()
        {
            if (--DrawBurstCount > 0 || changed == null)
                return;
            Connection.FeatureInserted -= Changed;
            Connection.FeatureUpdated -= Changed;
            Connection.FeatureDeleted -= Deleted;
            RegeneratingFeaturesEventArgs args = changed;
            changed = null;
            RegeneratingFeatures?.Invoke(this, args);
        }

        private void Changed(object sender, IM.Events.FeatureEventArgs e)
        {
            if (e.FeatureClass != null)
                changed.FeatureMapForRegeneration.PutValue(e.FeatureClass.ID, e.FID);
        }

        private void Deleted(object sender, IM.Events.FidEventArgs e)
        {
            if (e.FeatureClass != null)
                changed.FeatureMapForRegeneration.PutValue(e.FeatureClass.ID, e.FID);
        }

        /// <summary>Writes the message to the host's command line through the command adapter.</summary>
        public void WriteMessage(string message)
        {
            Services.ServiceRegistry.GlobalServices.GetService<CommandRegistry.API.ICommandAdapter>()?.WriteMessage(message);
        }

        /// <summary>The extent the map was last zoomed to; null before the first zoom.</summary>
        public BoundingCube View { get; private set; }

        /// <summary>The extent of the graphics drawn in the map; null while nothing is drawn.</summary>
        public Geometry DrawingExtrems { get; set; }

        private bool connected;

        /// <summary>Whether a map shows the document: set so, or a layer of an open drawing's map is drawn from the document's database.</summary>
        public bool Connected
        {
            get { return connected || (Connection?.Database != null && OSGeo.MapGuide.MgLayerBase.IsDrawnFrom(Connection.Database)); }
            set { connected = value; }
        }

        /// <summary>Highlighting is left to the map, which is not rebuilt here.</summary>
        public void HighlightFeatures(long[] fids, Utilities.DisplayManager.HighlightModes mode, bool zoom)
        {
        }

        public void UnhighlightFeatures()
        {
        }

        /// <summary>Shows the box around the features' geometries; features without geometry leave the view as it is.</summary>
        public void ZoomGoTo(Map.MapLogic.MapFeatureClassFIDs features)
        {
            List<BoundingCube> bounds = features.Select(p => p.FeatureClass?.GetFeature(p.FID)?.Geometry?.Bounds).Where(b => b != null).ToList();
            if (bounds.Count > 0)
                Show(new BoundingCube(bounds.Min(b => b.MinX), bounds.Min(b => b.MinY), bounds.Max(b => b.MaxX), bounds.Max(b => b.MaxY)));
        }

        /// <summary>Keeps the box as the view and moves the host's view of the active drawing to it, as ZOOM Window does; a box without height keeps the view's height.</summary>
        private void Show(BoundingCube box)
        {
            View = box;
            global::Autodesk.AutoCAD.EditorInput.Editor editor = global::Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
            if (editor == null)
                return;
            global::Autodesk.AutoCAD.DatabaseServices.ViewTableRecord view = editor.GetCurrentView();
            view.CenterPoint = new global::Autodesk.AutoCAD.Geometry.Point2d((box.MinX + box.MaxX) / 2, (box.MinY + box.MaxY) / 2);
            if (box.MaxY > box.MinY)
                view.Height = box.MaxY - box.MinY;
            editor.SetCurrentView(view);
        }

        /// <summary>The features selected in the map.</summary>
        public FeatureList Selection { get; } = new FeatureList();

        /// <summary>The points the user clicks in the map, taken in turn by the picks; the host's map hands them in.</summary>
        public Queue<Point> Picks { get; } = new Queue<Point>();

        /// <summary>Lets the user work in the map while the form waits; disposing the result ends it.</summary>
        public IDisposable StartDrawingEditorInteraction(System.Windows.Forms.Form form)
        {
            return new Interaction();
        }

        /// <summary>The rectangle between the next two clicked corners; null when fewer are clicked.</summary>
        public Polygon GetRectangle(string firstPrompt, string secondPrompt)
        {
            if (Picks.Count < 2)
            {
                Picks.Clear();
                return null;
            }
            Point a = Picks.Dequeue(), b = Picks.Dequeue();
            double minX = Math.Min(a.X, b.X), minY = Math.Min(a.Y, b.Y), maxX = Math.Max(a.X, b.X), maxY = Math.Max(a.Y, b.Y);
            return new Polygon(new[] { new LinePoint(minX, minY), new LinePoint(maxX, minY), new LinePoint(maxX, maxY), new LinePoint(minX, maxY), new LinePoint(minX, minY) });
        }

        /// <summary>The polygon through all clicked points, closed; null when fewer than three are clicked.</summary>
        public Polygon GetPolygon(string prompt)
        {
            List<LinePoint> points = Picks.Select(p => new LinePoint(p.X, p.Y)).ToList();
            Picks.Clear();
            if (points.Count < 3)
                return null;
            points.Add(new LinePoint(points[0].X, points[0].Y));
            return new Polygon(points);
        }

        /// <summary>As <see cref="GetGeometricRelatedFeatures(FeatureClass)"/>; the map marks the found features in the given colour and hatch.</summary>
        public FeatureList GetGeometricRelatedFeatures(FeatureClass featureClass, int colorIndex, string patternName, double patternScale, double patternSpace)
        {
            return GetGeometricRelatedFeatures(featureClass);
        }

        /// <summary>Shows the box between the two corners.</summary>
        public void ZoomGoTo(Point corner1, Point corner2)
        {
            Show(new BoundingCube(corner1.X, corner1.Y, corner2.X, corner2.Y));
        }

        public bool GetYesNo(string question)
        {
            return MessageBox.Show(question, Config.ProductInfo.CurrentProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>Whether a map shows the document; when not, the user is told so if <paramref name="showMessage"/> is set.</summary>
        public bool IsConnected(bool showMessage)
        {
            if (!Connected && showMessage)
                MessageBox.Show("No map shows this document.", Config.ProductInfo.CurrentProductName);
            return Connected;
        }

        /// <summary>Highlighting and zooming are left to the map, which is not rebuilt here.</summary>
        public void HighlightFeatures(ICollection<long> fids, bool zoom)
        {
        }

        /// <summary>The features selected in the map.</summary>
        public FeatureList GetFeatures()
        {
            var features = new FeatureList();
            features.AddRange(Selection);
            return features;
        }

        /// <summary>The features of the class that share a point with a feature selected in the map; each once.</summary>
        public FeatureList GetGeometricRelatedFeatures(FeatureClass featureClass)
        {
            var features = new FeatureList();
            foreach (Feature selected in Selection.Where(f => f.Geometry != null))
                features.AddRange(featureClass.GetFeatures(Condition.AnyInteract(new QField("GEOM"), selected.Geometry))
                    .Where(f => !features.Any(known => known.FID == f.FID)));
            return features;
        }

        private sealed class Interaction : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
