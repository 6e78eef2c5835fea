using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.CoordinateSystem.Factory;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.InvisibleFeaturesHighlighting;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.MapGeometry;
using Autodesk.Map.IM.MapConnector.Properties;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = Autodesk.Map.IM.Graphic.Point;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// The framework's map interface in the CAD host: the active drawing and its GWS interface (one per drawing, kept in
    /// the drawing's user data), the connections of the application's open documents (by handle), prompts, native
    /// entities and the marking of hidden features. The map is blocked while its graphics are generated.
    /// </summary>
    public class MapGWSInterface : MapInterface, IDisposable
    {
        /// <summary>The key of a drawing's GWS interface in its user data, the one <see cref="GwsInterfaceGetter"/> reads.</summary>
        public static readonly string GwsInterfaceGuid = GwsUtils.Instance.GetGwsClassGuid(typeof(GwsInterface.GwsInterface));

        private readonly Forms.Application application;
        private readonly List<TBConnection> connections = new List<TBConnection>();
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly Thread thread = Thread.CurrentThread;
        private AcadDocumentDatas documentDatas = new AcadDocumentDatas();
        private IGraphicsGenerator watchedGenerator;
        private bool generating;

        public MapGWSInterface(Forms.Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            var factory = new CoordinateSystemFactory();
            CoordinateSystems = factory.CoordinateSystems();
            Transformations = factory.Transformations();
            MapEditorProvider = new AcadEditorProvider();
            // Each drawing gets its GWS interface when it becomes active (the active one now), and loses it when it closes.
            CoreApplication.DocumentManager.DocumentActivated += DrawingActivated;
            CoreApplication.DocumentManager.DocumentToBeDestroyed += DrawingToBeDestroyed;
            if (Document != null)
            {
                documentDatas.ForDocument(Document);
            }
        }

        private void DrawingActivated(object sender, DocumentCollectionEventArgs e)
        {
            documentDatas.ForDocument(e.Document);
        }

        private void DrawingToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            int index = documentDatas.IndexOf(e.Document);
            if (index >= 0)
            {
                documentDatas.RemoveAt(index);
            }
        }

        public IMapEditorProvider MapEditorProvider { get; }

        public override ICoordinateSystems CoordinateSystems { get; }

        public ITransformations Transformations { get; }

        /// <summary>The active drawing; null when none is open.</summary>
        public Document Document => CoreApplication.DocumentManager.MdiActiveDocument;

        /// <summary>The GWS interface of the working drawing, made on first use; null when no drawing is open.</summary>
        public GwsInterface.GwsInterface NativeInterface => documentDatas.GetGWSInterface();

        /// <summary>The application's graphics generator, or null.</summary>
        public IGraphicsGenerator GraphicsGenerator
        {
            get
            {
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                if (!ReferenceEquals(generator, watchedGenerator))
                {
                    Unwatch();
                    if (generator != null)
                    {
                        generator.Generating += GeneratorGenerating;
                        generator.Generated += GeneratorGenerated;
                    }
                    watchedGenerator = generator;
                }
                return generator;
            }
        }

        /// <summary>The connections of the application's open documents.</summary>
        public TBConnection[] ValidConnections => application.Documents.Select(d => d.Connection).Where(c => c != null && c.IsOpen).ToArray();

        /// <summary>False while the graphics generator generates.</summary>
        public bool IsAccessible => GraphicsGenerator == null || !generating;

        public override ImplementedMask ImplementedMembers => ImplementedMask.SetFocus;

        public override bool ConnectedToServer => false;

        /// <summary>The console host runs its commands on one thread.</summary>
        public override bool MultithreadingSupport => false;

        /// <summary>The console host has no window focus to move: the drawing takes the next input anyway.</summary>
        public override void SetFocus()
        {
        }

        public void ShowIsBlockedMessage()
        {
            WriteMessage(Resources.msgMapIsBlocked, true);
        }

        /// <summary>Writes on the active drawing's command line (on a new line when <paramref name="newLine"/> is set).</summary>
        public void WriteMessage(string message, bool newLine = false)
        {
            MarshalCall(() =>
            {
                Document document = Document;
                if (document != null)
                {
                    document.Editor.WriteMessage((newLine ? "\n" : string.Empty) + message);
                }
            });
        }

        /// <summary>Runs the action on the thread that made the map interface.</summary>
        public void MarshalCall(Action action)
        {
            if (context == null || Thread.CurrentThread == thread)
            {
                action();
            }
            else
            {
                context.Send(_ => action(), null);
            }
        }

        public override int GetConnectionHandle(TBConnection connection)
        {
            if (connection == null || !ValidConnections.Contains(connection))
            {
                return -1;
            }
            if (!connections.Contains(connection))
            {
                connections.Add(connection);
            }
            return connections.IndexOf(connection);
        }

        /// <summary>The connection of the handle while its document is open, else null.</summary>
        public TBConnection GetTBConnection(int connectionHandle)
        {
            if (connectionHandle < 0 || connectionHandle >= connections.Count)
            {
                return null;
            }
            TBConnection connection = connections[connectionHandle];
            return ValidConnections.Contains(connection) ? connection : null;
        }

        /// <summary>
        /// Locks the active drawing for work on the connections' data; null (and no drawing) when no drawing is open or no
        /// connection is given.
        /// </summary>
        public DocumentLock GetDocumentLock(out Document document, bool setFocus, TBConnection[] forConnections)
        {
            document = Document;
            if (document == null || forConnections == null || forConnections.Length == 0)
            {
                document = null;
                return null;
            }
            if (setFocus)
            {
                SetFocus();
            }
            return document.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false);
        }

        /// <summary>The coordinate system of the active drawing's map; null when it has none.</summary>
        public ICoordinateSystem DrawingCoordinateSystem
        {
            get
            {
                AcMapMap map = AcMapMap.GetCurrentMap();
                return map == null || string.IsNullOrEmpty(map.CoordinateSystem) ? null : CoordinateSystems.CreateFromCode(map.CoordinateSystem);
            }
        }

        /// <summary>Whether coordinates can be converted to and from the drawing: it must have a coordinate system.</summary>
        public bool ValidateCsConversion(bool writeMessages)
        {
            InvalidConfig errors = DrawingCoordinateSystem == null ? InvalidConfig.CoordinateSystemMissing : InvalidConfig.None;
            if (writeMessages)
            {
                foreach (string message in LocalizeCsConfigurationErrors(errors).Values)
                {
                    WriteMessage(message, true);
                }
            }
            return errors == InvalidConfig.None;
        }

        /// <summary>
        /// For a feature class that is a view of the connection: the feature class of a table the view reads that holds
        /// the feature. False for a class that is no view.
        /// </summary>
        public bool GetFeatureClassFromView(int connectionHandle, FeatureClass featureClass, long fid, out FeatureClass tableFeatureClass)
        {
            tableFeatureClass = null;
            TBConnection connection = GetTBConnection(connectionHandle);
            ITable view;
            if (connection == null || !connection.GetSchemaInfo().TryGetTable(featureClass.Name, out view) || !view.IsView)
            {
                return false;
            }
            foreach (ITable table in view.ViewTargets)
            {
                FeatureClass target = connection.FeatureClasses[table.Name];
                if (target != null && !table.IsView && target.GetFeature(fid) != null)
                {
                    tableFeatureClass = target;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The vertex of the feature's geometry nearest to the pick point and the segment nearest to it (a point feature
        /// has vertex 0 and no segment); -1 where there is none.
        /// </summary>
        public MapPromptStatus CalculatePointIndexes(Feature feature, GwsFeatureInfo featureInfo, out int pointIndex, out int segmentIndex)
        {
            pointIndex = -1;
            segmentIndex = -1;
            Point3d? pick = featureInfo.AutoCadInfo.PickPoint;
            if (pick == null)
            {
                return MapPromptStatus.Success;
            }
            if (feature.Geometry is Point)
            {
                pointIndex = 0;
                return MapPromptStatus.Success;
            }
            var line = feature.Geometry as LineString;
            if (line == null || line.Count == 0)
            {
                return MapPromptStatus.Success;
            }
            double x = pick.Value.X, y = pick.Value.Y, best = double.MaxValue, bestSegment = double.MaxValue;
            for (int i = 0; i < line.Count; i++)
            {
                double distance = Math.Sqrt((line[i].X - x) * (line[i].X - x) + (line[i].Y - y) * (line[i].Y - y));
                if (distance < best)
                {
                    best = distance;
                    pointIndex = i;
                }
                if (i + 1 < line.Count)
                {
                    double segment = SegmentDistance(line[i], line[i + 1], x, y);
                    if (segment < bestSegment)
                    {
                        bestSegment = segment;
                        segmentIndex = i;
                    }
                }
            }
            return MapPromptStatus.Success;
        }

        private static double SegmentDistance(LinePoint a, LinePoint b, double x, double y)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / length));
            double px = a.X + t * dx - x, py = a.Y + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }

        /// <summary>Whether a visible layer of the active drawing's map shows the feature class (its class name after the schema).</summary>
        public bool IsLayersVisible(FeatureClass featureClass)
        {
            AcMapMap map = AcMapMap.GetCurrentMap();
            if (map == null)
            {
                return false;
            }
            foreach (AcMapLayer layer in map.GetLayers())
            {
                string className = layer.FeatureClassName ?? string.Empty;
                className = className.Substring(className.IndexOf(':') + 1);
                if (layer.Visible && string.Equals(className, featureClass.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks the features of the connection that no visible layer shows, with transient markers; returns the markers.
        /// </summary>
        public DBObjectCollection HighlightInvisibleFeatures(int connectionHandle, MapFeatureClassFIDs features)
        {
            var markers = new DBObjectCollection();
            TBConnection connection = GetTBConnection(connectionHandle);
            if (connection == null)
            {
                return markers;
            }
            var highlighter = new InvisibleFeaturesHighlighter(features, connection);
            foreach (KeyValuePair<FeatureClass, ICollection<long>> group in features)
            {
                highlighter.AddInvisibleFeaturesToList(connection, group.Key, group.Value, this);
            }
            highlighter.HighlightInvisibleFeatures(markers);
            return markers;
        }

        /// <summary>The spatial relation that selections of the feature class test in the drawing (Oracle connections only).</summary>
        public void SetSpatialMask(int connectionHandle, string featureClassName, SpatialMaskBits spatialMask)
        {
            TBConnection connection = GetTBConnection(connectionHandle);
            bool useSdoRelate = connection != null && connection.Identifier is Data.Provider.ConnectionIdentifier.Oracle;
            NativeInterface.SpatialMask.SetSpatialOperation(featureClassName, SpatialMaskConverter.Convert(useSdoRelate, spatialMask));
        }

        public override MapPromptPointResult GetPoint(int connectionHandle, string prompt)
        {
            using (IMapEditor editor = MapEditorProvider.GetEditor(this, Document, null))
            {
                MapEditorPointResult result = editor.GetPoint(prompt);
                if (result.Result.Status != AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return new MapPromptPointResult(ToPromptStatus(result.Result.Status), null);
                }
                return new MapPromptPointResult(MapPromptResult.PromptStatus.Ok, new Point(result.Transformed.X, result.Transformed.Y, result.Transformed.Z));
            }
        }

        public override Polygon GetRectangle(int connectionHandle, string firstCornerPrompt, string secondCornerPrompt)
        {
            using (IMapEditor editor = MapEditorProvider.GetEditor(this, Document, null))
            {
                MapEditorPointResult first = editor.GetPoint(firstCornerPrompt);
                if (first.Result.Status != AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return null;
                }
                MapEditorPointResult second = editor.GetCorner(secondCornerPrompt, first.Transformed);
                if (second.Result.Status != AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return null;
                }
                Point3d a = first.Transformed, b = second.Transformed;
                return new Polygon(new[]
                {
                    new LinePoint(a.X, a.Y), new LinePoint(b.X, a.Y), new LinePoint(b.X, b.Y), new LinePoint(a.X, b.Y), new LinePoint(a.X, a.Y)
                });
            }
        }

        /// <summary>A polygon digitized by the application's digitize service.</summary>
        public override Polygon GetPolygon(int connectionHandle, string prompt)
        {
            IDigitizeService digitizeService = application.Services.GetService<IDigitizeService>();
            return digitizeService == null ? null : digitizeService.DigitizePolygon(connectionHandle, prompt, null, 2, false).Polygon;
        }

        /// <summary>The entities the user selects in the active drawing (null when the selection gives none).</summary>
        public override NativeEntity[] GetNativeEntities(ICoordinateSystem coordinateSystem, MapSubjectAreaChooseFilter filter, bool onlyOne)
        {
            Document document = Document;
            if (document == null)
            {
                return null;
            }
            using (NativeEntityHandler handler = NativeEntityHandler.CreateHandler(this, document, coordinateSystem))
            {
                return handler == null ? null : handler.GetNativeEntities(ValidConnections, 2, onlyOne);
            }
        }

        /// <summary>Draws the rings of the ordinates as polylines, hatched when a pattern is named; returns the entities' ids.</summary>
        public long[] DrawNativeEntityPolygon(double[] ordinates, short[] interpretations, int color, string patternName, double patternScale, double patternSpace)
        {
            using (NativeEntityHandler handler = NativeEntityHandler.CreateHandler(this, Document, null))
            {
                return handler.DrawNativeEntityPolygon(ordinates, interpretations, color, patternName, patternScale, patternSpace);
            }
        }

        public void EraseNativeEntities(long[] entityIds)
        {
            using (NativeEntityHandler handler = NativeEntityHandler.CreateHandler(this, Document, null))
            {
                handler.EraseNativeEntities(entityIds);
            }
        }

        /// <summary>Not offered (see <see cref="ImplementedMembers"/>): the console host has no modeless windows.</summary>
        public override IDisposable StartDrawingEditorInteraction(System.Windows.Forms.Form form)
        {
            throw new NotSupportedException("The map does not start drawing interactions from forms.");
        }

        private static MapPromptResult.PromptStatus ToPromptStatus(AutoCAD.EditorInput.PromptStatus status)
        {
            return status == AutoCAD.EditorInput.PromptStatus.Cancel || status == AutoCAD.EditorInput.PromptStatus.None
                ? MapPromptResult.PromptStatus.Cancel : MapPromptResult.PromptStatus.Error;
        }

        private void GeneratorGenerating(object sender, GraphicsGeneratorEventArgs e)
        {
            generating = true;
        }

        private void GeneratorGenerated(object sender, GraphicsGeneratorEventArgs e)
        {
            generating = false;
        }

        private void Unwatch()
        {
            if (watchedGenerator != null)
            {
                watchedGenerator.Generating -= GeneratorGenerating;
                watchedGenerator.Generated -= GeneratorGenerated;
                watchedGenerator = null;
            }
        }

        public void Dispose()
        {
            Unwatch();
            CoreApplication.DocumentManager.DocumentActivated -= DrawingActivated;
            CoreApplication.DocumentManager.DocumentToBeDestroyed -= DrawingToBeDestroyed;
            if (documentDatas != null)
            {
                documentDatas.Dispose();
                documentDatas = null;
            }
        }
    }
}
