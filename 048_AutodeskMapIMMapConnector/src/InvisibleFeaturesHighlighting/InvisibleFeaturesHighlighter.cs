/*
 * Collects features whose map layers are hidden and draws red transient markers over them. The
 * constructor fills a view tracker with the upper-cased feature class names behind the requested
 * FIDs. AddInvisibleFeaturesToList can then be called any number of times to gather features from
 * classes whose layers are not visible. HighlightInvisibleFeatures turns the gathered list into
 * markers, skipping classes that still have a tracked view outside the gathered class names. Each
 * marker goes both to the caller's collection and to the current TransientManager.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.Graphic;
using IMPoint = Autodesk.Map.IM.Graphic.Point;
using IMPolygon = Autodesk.Map.IM.Graphic.Polygon;
using MPolygon = Autodesk.AutoCAD.DatabaseServices.MPolygon;
using PolyLine = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Circle = Autodesk.AutoCAD.DatabaseServices.Circle;
using Autodesk.AutoCAD.Colors;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.MapConnector.InvisibleFeaturesHighlighting
{
    /// <summary>
    /// Helps to highlight features which are currently not visible. It uses a transient
    /// manager to create those temporary AutoCAD objects. This inherits the fact that the 
    /// highlighted objects should be removed again (the user has to make a gesture). This
    /// happens when the view is refreshed or the TransientManager ClearAll is called. 
    ///</summary>
    /// <remarks> The member names contain a Marker. This is a more general name for this task. The
    /// thought is that markers could also be other transient drawables which do not necessarily
    /// highlight the invisible object, but could be drawn on top of or near invisible features.
    /// </remarks>
    internal class InvisibleFeaturesHighlighter
    {
        /// <summary>
        /// Built once in the constructor and read by HasNoVisibleView; the names it is given are
        /// feature class names in upper case.
        /// </summary>
        private FeatureClassViewRelationTracker featureClassViewTracker;
        /// <summary>
        /// Grows with every AddInvisibleFeaturesToList call and is not cleared here, so repeated
        /// calls keep earlier features and HighlightInvisibleFeatures draws all of them.
        /// </summary>
        private FeatureList possiblyInvisibleFeatures = new FeatureList();

        /// <summary>
        /// The grouped FIDs only feed the view tracker; the features to mark arrive later through
        /// AddInvisibleFeaturesToList.
        /// </summary>
        internal InvisibleFeaturesHighlighter(MapFeatureClassFIDs groupedFidsToHighlight, TBConnection connection)
        {
            featureClassViewTracker = CreateFeatureClassViewTracker(groupedFidsToHighlight, connection);
        }

        /// <summary>
        /// With a known class, its ids are loaded only if its layers are hidden; with a null class,
        /// the connection first splits the ids by feature class and each class is checked on its
        /// own.
        /// </summary>
        internal void AddInvisibleFeaturesToList(TBConnection conneciton, FeatureClass candidateFeatureClass, ICollection<long> candidateFeatureIds, MapGWSInterface mapGws)
        {
            if (candidateFeatureClass != null)
            {
                // A visible class adds nothing, so none of its features can be marked later.
                if (mapGws.IsLayersVisible(candidateFeatureClass))
                    return;
                FeatureList features = candidateFeatureClass.GetFeatures(true, candidateFeatureIds);
                possiblyInvisibleFeatures.AddRange(features);
                return;
            }

            // Null keys in the returned dictionary are skipped below.
            IDictionary<FeatureClass, ICollection<long>> featureClassIdsDictionary = conneciton.FeatureClasses.GetFeatureClassesWithFIDs(candidateFeatureIds);
            foreach (KeyValuePair<FeatureClass, ICollection<long>> keyValuePair in featureClassIdsDictionary)
            {
                FeatureClass key = keyValuePair.Key;
                if (key != null && !mapGws.IsLayersVisible(key))
                {
                    FeatureList features = key.GetFeatures(true, keyValuePair.Value);
                    possiblyInvisibleFeatures.AddRange(features);
                }
            }  
        }

        /// <summary>
        /// The caller receives every created marker in markersCreated, while the same objects are
        /// also handed to the TransientManager.
        /// </summary>
        internal void HighlightInvisibleFeatures(DBObjectCollection markersCreated)
        {
            HashSet<string> featureClassNames = CollectFeatureClassNames(possiblyInvisibleFeatures);
            // Example: gathered features of classes PIPE and VALVE give the set {PIPE, VALVE}; if
            // the tracker lists view V for PIPE and V is not in that set, PIPE is dropped and only
            // VALVE features are marked.
            HashSet<string> toHighlight = ExcludeThoseWithVisibleViews(featureClassNames);
            
            IConverter acadConverter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.ACAD);
            foreach (Feature invisibleFeature in possiblyInvisibleFeatures)
            {
                // Names are upper-cased to match the entries in toHighlight; features without
                // geometry are skipped.
                if (invisibleFeature != null && invisibleFeature.Geometry != null && toHighlight.Contains(invisibleFeature.FeatureClass.Name.ToUpper()))
                {
                    DBObject marker = CreateMarkerObject(acadConverter, invisibleFeature);
                    // Geometry types other than polygon, line string or point yield no marker and
                    // are left out of markersCreated.
                    if (marker == null)
                        continue;
                    markersCreated.Add(marker);
                    AddMarkerToTransientManager(marker);
                }
            }
        }

        /// <summary>
        /// The marker is drawn in Highlight mode, with the empty IntegerCollection passed as the
        /// viewport numbers argument.
        /// </summary>
        private static void AddMarkerToTransientManager(DBObject marker)
        {
            IntegerCollection idsOverrruns = new IntegerCollection();                                                               
            TransientManager tm = TransientManager.CurrentTransientManager;                                                     
            tm.AddTransient(marker, TransientDrawingMode.Highlight, 128, idsOverrruns);                                             
        }

        /// <summary>
        /// Keeps only the names for which HasNoVisibleView is true; the input set serves both as
        /// the names to test and as the names counted as invisible.
        /// </summary>
        private HashSet<string> ExcludeThoseWithVisibleViews(HashSet<string> invisibleFeatureClassViewNames)
        {
            HashSet<string> exceptions = new HashSet<string>();
            foreach (string featureClassName in invisibleFeatureClassViewNames)
            {
                if (HasNoVisibleView(featureClassName, invisibleFeatureClassViewNames))
                    exceptions.Add(featureClassName);
            }
            return exceptions;
        }

        /// <summary>
        /// True when the tracker knows no views for the class, or when every one of its view names
        /// is itself in the invisible set; the first view outside that set returns false.
        /// </summary>
        private bool HasNoVisibleView(string featureClassName, HashSet<string> invisibleFeatureClassViewNames)
        {
            HashSet<string> viewNames = featureClassViewTracker.GetViewNames(featureClassName);
            if (viewNames == null)
                return true;

            foreach (string viewName in viewNames)
            {
                if (!(invisibleFeatureClassViewNames.Contains(viewName)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// All markers are red: polygons become MPolygons with transparency 50, line strings become
        /// Polylines, and points become circles of radius 0.2 centred on the point's X and Y with Z
        /// set to 0.
        /// </summary>
        private static DBObject CreateMarkerObject(IConverter acadConverter, Feature invisibleFeature)
        {
            if (invisibleFeature.Geometry is IMPolygon)
            {
                MPolygon mPolygon = acadConverter.ConvertTo(invisibleFeature.Geometry, typeof(MPolygon)) as MPolygon;
                // Set polygon color to red.
                mPolygon.Color = Color.FromRgb(255, 0, 0);
                mPolygon.Transparency = new Autodesk.AutoCAD.Colors.Transparency((byte)50);
                return mPolygon;
            }
            if (invisibleFeature.Geometry is LineString)
            {
                PolyLine polyLine = acadConverter.ConvertTo(invisibleFeature.Geometry) as PolyLine;
                polyLine.Color = Color.FromRgb(255, 0, 0);
                return polyLine;
            }
            if (invisibleFeature.Geometry is IMPoint)
            {
                IMPoint point = invisibleFeature.Geometry as IMPoint;
                Point3d acad3DPoint = new Point3d(point.X, point.Y, 0);
                Circle circle = new Circle(acad3DPoint, Vector3d.ZAxis, 0.2);
                circle.Color = Color.FromRgb(255, 0, 0);
                return circle;
            }
            return null;
        }

        /// <summary>
        /// Upper-casing makes names that differ only in case collapse into one entry, matching the
        /// lookups in HighlightInvisibleFeatures and the names given to the tracker.
        /// </summary>
        private static HashSet<string> CollectFeatureClassNames(FeatureList featureList)
        {
            HashSet<string> names = new HashSet<string>();
            foreach (Feature fx in featureList)
            {
                names.Add(fx.FeatureClass.Name.ToUpper());
            }
            return names;
        }

        /// <summary>
        /// An entry with a class is tracked by that class's name; an entry with a null key has its
        /// FIDs resolved through the connection, and each class found is tracked instead.
        /// </summary>
        private FeatureClassViewRelationTracker CreateFeatureClassViewTracker(MapFeatureClassFIDs featureClassFIDs, TBConnection connection)
        {
            FeatureClassViewRelationTracker tracker = new FeatureClassViewRelationTracker(connection);
            foreach (KeyValuePair<FeatureClass, ICollection<long>> keyValuePair in featureClassFIDs)
            {
                ICollection<long> fids = keyValuePair.Value;
                if (keyValuePair.Key != null)
                {
                    FeatureClass featureClass = keyValuePair.Key;
                    tracker.TrackByFeatureClassName(featureClass.Name.ToUpper());
                    continue;
                }
                
                IDictionary<FeatureClass, ICollection<long>> featureClassIdsDictionary = connection.FeatureClasses.GetFeatureClassesWithFIDs(fids);
                foreach (KeyValuePair<FeatureClass, ICollection<long>> pair in featureClassIdsDictionary)
                {
                    FeatureClass featureClass = pair.Key;
                    if (featureClass != null)
                        tracker.TrackByFeatureClassName(featureClass.Name.ToUpper());
                } 
            }
            return tracker;
        }
    }
}
