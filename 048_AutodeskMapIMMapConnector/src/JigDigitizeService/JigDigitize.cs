/*
 * Implements the map digitize service on AutoCAD: points come from the map editor's point prompt,
 * while lines and polygons are drawn with JigLineStringDigitizer under a document lock. The map
 * interface is looked up from MapGwsInterfaceService on first use and cached. DigitizeLineString
 * and DigitizePolygon share DigitizeLineOrPolygon and differ only in whether the digitized line
 * string is turned into a closed polygon. Prompts ending in a colon and newline are trimmed before
 * being shown.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.MapConnector.MapGeometry;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.MapInterfaceService;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.CoordinateSystem.API;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Autodesk.Map.IM.MapConnector.Properties;

namespace Autodesk.Map.IM.MapConnector.JigDigitizeService
{
    class JigDigitize : IDigitizeService
    {
        private readonly Autodesk.Map.IM.Forms.Application application;
        /// <summary>
        /// Filled on first use of MapInterface and reused afterwards.
        /// </summary>
        private MapGWSInterface mapInterface;
        private bool promptForHeight;

        public JigDigitize(Autodesk.Map.IM.Forms.Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Throws ServiceNotRegisteredException when no MapGwsInterfaceService is registered; if
        /// the service's interface is not a MapGWSInterface, null is returned and the lookup runs
        /// again on the next call.
        /// </summary>
        internal MapGWSInterface MapInterface
        {
            get
            {
                if (mapInterface == null)
                {
                    var mapInterfaceService = application.Services.GetService(typeof (MapGwsInterfaceService)) as MapGwsInterfaceService;
                    if (mapInterfaceService == null)
                        throw new Autodesk.Map.IM.Services.ServiceNotRegisteredException();
                    mapInterface = mapInterfaceService.MapInterface as MapGWSInterface;
                }
                return mapInterface;
            }
        }

        #region IDigitizeService Members

        public bool PromptForHeight
        {
            get { return promptForHeight; }
            set { promptForHeight = value; }
        }

        /// <summary>
        /// Without a document lock the result is Aborted with a null point; otherwise the editor's
        /// status is copied, and only an OK answer yields a point.
        /// </summary>
        public PointResult DigitizePoint(int connectionHandle, string prompt, string featureTableName, int noDimensions)
        {
            Document document;
            Autodesk.Map.IM.Graphic.Point point = null;
            PointResult pointResult = new PointResult();
            using (DocumentLock docLock = MapInterface.GetDocumentLock(out document, true, MapInterface.ValidConnections))
            {
                if (docLock != null)
                {
                    using (IMapEditor editor = MapInterface.MapEditorProvider.GetEditor(MapInterface, MapInterface.Document, null))
                    {
                        MapEditorPointResult pixRes = editor.GetPoint(GetPrompt(prompt));
                        // The editor status is cast by its numeric value into MapPromptStatus.
                        pointResult.MapPromptStatus = (MapPromptStatus)pixRes.Result.Status;
                        if (pointResult.MapPromptStatus == MapPromptStatus.OK)
                        {
                            // The picked point is transformed by the current UCS matrix into world
                            // coordinates before it becomes a map point, keeping its Z.
                            Autodesk.AutoCAD.Geometry.Matrix3d ucs = document.Editor.CurrentUserCoordinateSystem;
                            Autodesk.AutoCAD.Geometry.Point3d pointRes = pixRes.Result.Value.TransformBy(ucs);
                            point = new Autodesk.Map.IM.Graphic.Point(pointRes.X, pointRes.Y, pointRes.Z);
                        }
                    }
                }
                else
                {
                    pointResult.MapPromptStatus = MapPromptStatus.Aborted;
                }
            }
            pointResult.Point = point;
            return pointResult;
        }

        public LineResult DigitizeLineString(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne)
        {
            Geometry geom;

            return new LineResult
            {                
                MapPromptStatus = DigitizeLineOrPolygon(out geom, connectionHandle, prompt, noDimensions, onlyOne, false),
                Line = geom as LineString
            };
        }

        /// <summary>
        /// Passes false for onlyOne and true for isPolygon, so the result holds a Polygon or null.
        /// </summary>
        public PolygonResult DigitizePolygon(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne)
        {
            Geometry geom;

            return new PolygonResult
            {
                MapPromptStatus = DigitizeLineOrPolygon(out geom, connectionHandle, prompt, noDimensions, false, true),
                Polygon = geom as Autodesk.Map.IM.Graphic.Polygon
            };
        }

        /// <summary>
        /// Any feature class is accepted.
        /// </summary>
        public bool CanExecute(FeatureClass featureClass)
        {
            return true;
        }

        #endregion

        #region IMapService Members

        public bool IsCompatible(IService service)
        {
            return false;
        }

        #endregion

        #region IService Members

        public void RegisterRequiredServices()
        {
            
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion

        /// <summary>
        /// Checks run in order: a blocked map interface gives Aborted after a message, an unknown
        /// connection handle gives Failed, a missing document lock gives Aborted, and a non-OK
        /// status from the line digitizer is passed through; geom stays null in each of these
        /// cases.
        /// </summary>
        private MapPromptStatus DigitizeLineOrPolygon(out Geometry geom, int connectionHandle, string prompt, int noDimensions, bool onlyOne, bool isPolygon)
        {
            geom = null;
            if (!MapInterface.IsAccessible)
            {
                MapInterface.ShowIsBlockedMessage();
                return MapPromptStatus.Aborted;
            }
            TBConnection connection = MapInterface.GetTBConnection(connectionHandle);
            if (connection == null)
                return MapPromptStatus.Failed;

            LineString lineString = null;
            Document document;
            using (DocumentLock docLock = MapInterface.GetDocumentLock(out document, true, MapInterface.ValidConnections))
            {
                if (docLock != null)
                {
                    // No transformation is given, so the digitizer is called with null.
                    var jigLineName = new JigLineStringDigitizer(MapInterface);
                    MapPromptLineStringResult lineResult = jigLineName.DigitizeLine(GetPrompt(prompt), noDimensions, null);
                    if (lineResult.Status != MapPromptStatus.OK)
                    {
                        return lineResult.Status;
                    }
                    lineString = lineResult.LineString;
                }
                else
                {
                    return MapPromptStatus.Aborted;
                }
            }
            if (!isPolygon)
            {
                geom = lineString;
                return MapPromptStatus.OK; ;
            }
            
            // The polygon is built from the digitized points and every Z is set to 0, so the ring
            // is flat whatever heights the picks had.
            var polygon = new Polygon(lineString);
            for (int i = 0; i < polygon.Count; i++)
            {
                LinePoint point = polygon[i];
                point.Z = 0;
            }

            // An open ring is reported through a message and returns None, with geom left null.
            if (!polygon.IsClosed)
            {
                MapInterface.WriteMessage(Resources.msgPolygonNotClosed, true);
                return MapPromptStatus.None;
            }

            geom = polygon;
            return MapPromptStatus.OK;
        }

        /// <summary>
        /// Only a prompt ending in a colon plus newline is changed, and TrimEnd then strips every
        /// trailing colon and newline: "Pick point:" followed by a newline becomes "Pick point",
        /// while "Pick point" and null pass through unchanged.
        /// </summary>
        private string GetPrompt(string prompt)
        {
            if (prompt != null && prompt.EndsWith(":\n"))
            {
                return prompt.TrimEnd(new[] {':', '\n'});
            }
            return prompt;
        }
    }
}
