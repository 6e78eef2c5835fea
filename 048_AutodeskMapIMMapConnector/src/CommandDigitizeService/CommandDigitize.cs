using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using JetBrains.Annotations;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using DisplayPoint = Autodesk.Map.IM.Graphic.Point;
using Geometry = Autodesk.Map.IM.Graphic.Geometry;
using LineString = Autodesk.Map.IM.Graphic.LineString;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;
using FeatureClass = Autodesk.Map.IM.Data.FeatureClass;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace Autodesk.Map.IM.MapConnector.CommandDigitizeService
{
    /// <summary>
    /// Digitizing is delegated to native functions in TBCommands.arx. Each result carries a
    /// MapPromptStatus, and drawn entities are erased once converted.
    /// </summary>
    public class CommandDigitize : IDigitizeService
    {
        /// <summary>
        /// Get the active document
        /// </summary>
        [CanBeNull]
        private Document ActiveDocument
        {
            get
            {
                // May return null when no drawing is open. Callers treat that as Cancel.
                DocumentCollection docMgr = CoreApplication.DocumentManager;
                return docMgr.MdiActiveDocument;
            }
        }

        private readonly string POLYGON2DCOMMAND = "PLINE";
        private readonly string POLYGON3DCOMMAND = "3DPOLY";
        private readonly string LINE2DCOMMAND = "PLINE";
        private readonly string LINE3DCOMMAND = "3DPOLY";

        [DllImport("TBCommands.arx", EntryPoint = "DigitizePoint")]
        private static extern int DigitizePoint(IntPtr prompt, ref Point3d outputPoint);

        [DllImport("TBCommands.arx", EntryPoint = "Digitize")]
        private static extern int Digitize(IntPtr prompt, IntPtr command, ref ObjectId objectID);

        [DllImport("TBCommands.arx", EntryPoint = "ReadLastDbEntity")]
        private static extern ErrorStatus ReadLastDbEntity(ref ObjectId objectID);

        /// <summary>
        /// Let the user digitize one point in the view.
        /// This method call blocks the caller thread until digitize is complete.
        /// </summary>
        /// <param name="connectionHandle">Connection to geodatabase.</param>
        /// <param name="prompt">The prompt to show user.</param>
        /// <param name="featureTableName">The feature table for storing the geometry.</param>
        /// <param name="noDimensions">Number of dimensions, allowed values are either '2' or '3'.</param>
        /// <returns>If the points was indeed successfully digitized.</returns>
        [NotNull]
        public PointResult DigitizePoint(int connectionHandle,
                                         string prompt,
                                         string featureTableName,
                                         int noDimensions)
        {
            var result = new PointResult();

            Document doc = ActiveDocument;
            if (null == doc)
            {
                result.MapPromptStatus = MapPromptStatus.Cancel;
                return result;
            }

            var outputPoint = new Point3d();

            // The native prompt expects a UTF-16 string in unmanaged memory. It is freed in the
            // finally block even if the call throws.
            IntPtr promptPtr = Marshal.StringToHGlobalUni(prompt);

            int retError;
            try
            {
                retError = DigitizePoint(promptPtr, ref outputPoint);
            }
            catch (DllNotFoundException)
            {
                //The native arx has not been registered properly.
                result.MapPromptStatus = MapPromptStatus.NativeArxDlllNotFound;
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(promptPtr);
            }

            // The native return code is taken as the numeric value of a MapPromptStatus member.
            // Enum.Parse accepts an undefined number and yields that raw value, so unknown codes
            // pass through unnamed rather than throwing.
            result.MapPromptStatus = (MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), retError.ToString(CultureInfo.InvariantCulture));

            if (MapPromptStatus.NoPoint == result.MapPromptStatus)
            {
                //no point, we are returned null
                return result;
            }

            if (MapPromptStatus.OK == result.MapPromptStatus)
            {
                Editor ed = doc.Editor;
                // Transforms the picked point by the current UCS matrix so the stored point is in
                // world coordinates rather than in the user's current coordinate system.
                Matrix3d ucs2dcs = ed.CurrentUserCoordinateSystem;
                outputPoint = outputPoint.TransformBy(ucs2dcs);

                var graphicPoint = new DisplayPoint();
                graphicPoint.X = outputPoint.X;
                graphicPoint.Y = outputPoint.Y;
                // For any value other than 3, Z is left at its default, so the point is treated as
                // 2D. noDimensions is not validated here, unlike in the line and polygon methods.
                if (noDimensions == 3)
                {
                    graphicPoint.Z = outputPoint.Z;
                }
                result.Point = graphicPoint;
            }
            return result;
        }

        /// <summary>
        /// Let the user digitize a line string.
        /// </summary>
        /// <param name="connectionHandle">Connection to geodatabase.</param>
        /// <param name="prompt">The prompt to show user.</param>
        /// <param name="featureTableName">The feature table for storing the geometry (not used in this case).</param>
        /// <param name="noDimensions">Number of dimensions, allowed  values are either '2' or '3'.</param>
        /// <param name="onlyOne">Ignored.</param>
        /// <returns>A result containing the geometry and the MapPromptStatus of the operation.</returns>
        /// <exception cref="System.ArgumentException">If the <paramref name="noDimensions">noDimensions</paramref> is anything else than 2 or 3</exception>
        [NotNull]
        public LineResult DigitizeLineString(int connectionHandle,
                                      string prompt,
                                      string featureTableName,
                                      int noDimensions,
                                      bool onlyOne)
        {
            //If wrong, fail here
            if (noDimensions != 2 && noDimensions != 3)
            {
                throw new ArgumentException("noDimensions can only be '2' or '3'", "noDimensions");
            }

            var result = new LineResult();
            var entity = new ObjectId();
            Geometry geom = null;
            // The 2D and 3D converters are currently identical. The dimension choice affects only
            // which drawing command is run.
            ConvertGeometry converter = (3 == noDimensions) ? new ConvertGeometry(Convert3DLine) : new ConvertGeometry(Convert2DLine);

            // PLINE is used for 2D and 3DPOLY for 3D. The same commands serve polygons, so a
            // closed polyline is what separates an area.
            MapPromptStatus mapRetVal = DigitizeFeature(connectionHandle, (noDimensions == 2) ? LINE2DCOMMAND : LINE3DCOMMAND, prompt, ref entity, converter, out geom);
            result.MapPromptStatus = mapRetVal;
            // The as cast leaves Line null when no geometry was produced or it is not a
            // LineString.
            result.Line = geom as LineString;
            return result;
        }

        /// <summary>
        /// Let the user digitize a polygon.
        /// </summary>
        /// <param name="connectionHandle">Connection to geodatabase.</param>
        /// <param name="prompt">The prompt to show the user.</param>
        /// <param name="featureTableName">The feature table for storing the geometry (not used in this case).</param>
        /// <param name="noDimensions">Number of dimensions, allowed  values are either '2' or '3'.</param>
        /// <param name="onlyOne">Ignored.</param>
        /// <returns>A result containing the geometry and the MapPromptStatus of the operation.</returns>
        /// <exception cref="System.ArgumentException">If the <paramref name="noDimensions">noDimensions</paramref> is anything else than 2 or 3</exception>
        [NotNull]
        public PolygonResult DigitizePolygon(int connectionHandle,
                                             string prompt,
                                             string featureTableName,
                                             int noDimensions,
                                             bool onlyOne)
        {
            //If wrong, fail here
            if (noDimensions != 2 && noDimensions != 3)
            {
                throw new ArgumentException("noDimensions can only be '2' or '3'", "noDimensions");
            }

            var result = new PolygonResult();
            var entity = new ObjectId();

            Geometry geom = null;
            ConvertGeometry converter = (3 == noDimensions) ? new ConvertGeometry(Convert3DPolygon) : new ConvertGeometry(Convert2DPolygon);

            MapPromptStatus mapRetVal = DigitizeFeature(connectionHandle, (noDimensions == 2) ? POLYGON2DCOMMAND : POLYGON3DCOMMAND, prompt, ref entity, converter, out geom);
            result.MapPromptStatus = mapRetVal;
            result.Polygon = geom as Polygon;
            return result;
        }

        public bool CanExecute(FeatureClass featureClass)
        {
            // This test will always succeed, because the digitizing does not happen agains a known feature class.
            return true;
        }

        public bool IsCompatible(Services.IService service)
        {
            return false;
        }


        public void RegisterRequiredServices()
        {
        }

        #region Conversion

        private delegate Geometry ConvertGeometry(DBObject obj);

        private Geometry Convert2DPolygon(DBObject obj)
        {
            //Convert 2D points to 2DPolygon
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.MgConverter);
            // Polygons request the Polygon target type explicitly. Lines use the converter's
            // default output, which the caller casts to LineString, so any other type results in a
            // null Line.
            return converter.ConvertFrom(obj, typeof(Polygon));
        }

        private Geometry Convert3DPolygon(DBObject obj)
        {
            //Convert 3D points to 3DPolygon
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.MgConverter);
            return converter.ConvertFrom(obj, typeof(Polygon));
        }

        private Geometry Convert2DLine(DBObject obj)
        {
            //Convert 2D points to 2DLine
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.MgConverter);
            return converter.ConvertFrom(obj);
        }

        private Geometry Convert3DLine(DBObject obj)
        {
            //Convert 3D points to 3DLine
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.MgConverter);
            return converter.ConvertFrom(obj);
        }

        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// Shared flow for lines and polygons. It remembers the last entity, runs the drawing
        /// command through the native call, then, under a document lock, converts the new entity
        /// and erases it. Returns Cancel when there is no active document.
        /// </summary>
        private MapPromptStatus DigitizeFeature(int connectionHandle, string command, string prompt, ref ObjectId id, ConvertGeometry converter, out Geometry geom)
        {
            geom = null;

            Document doc = ActiveDocument;
            if (null == doc)
            {
                return MapPromptStatus.Cancel;
            }

            // Records the drawing's last entity before the user draws. If the native call leaves
            // the drawing unchanged, the id it returns can equal this one, and that object was
            // already in the drawing, so it is not erased.
            var prevObject = new ObjectId();
            try
            {
                ReadLastDbEntity(ref prevObject);
            }
            catch (DllNotFoundException)
            {
                //The native arx has not been registered properly.
                return MapPromptStatus.NativeArxDlllNotFound;
            }

            var hptr_msg = IntPtr.Zero;
            var cmdStr = IntPtr.Zero;
            MapPromptStatus retVal;
            try
            {
                // Both strings are allocated inside the try so the finally block frees whichever
                // ones were allocated. The IntPtr.Zero checks skip any allocation that did not
                // happen.
                hptr_msg = Marshal.StringToHGlobalUni(prompt);
                cmdStr = Marshal.StringToHGlobalUni(command);
                int retError = Digitize(hptr_msg, cmdStr, ref id);
                retVal = (MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), retError.ToString(CultureInfo.InvariantCulture));

                // NoPoint returns early. The finally block still releases both strings before the
                // method exits.
                if (MapPromptStatus.NoPoint == retVal)
                {
                    return retVal;
                }

            }
            finally
            {
                if (!hptr_msg.Equals(IntPtr.Zero))
                {
                    Marshal.FreeHGlobal(hptr_msg);
                }
                if (!cmdStr.Equals(IntPtr.Zero))
                {
                    Marshal.FreeHGlobal(cmdStr);
                }
            }

            // The user may switch drawings while the blocking native call runs. In that case the
            // result is reported as Cancel without touching the database.
            if (!doc.IsActive)
            {
                return MapPromptStatus.Cancel;
            }
            // Lock the document we are going to use
            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                if (null != docLock)
                {
                    // A Failed status still opens the object so the temporary entity is erased,
                    // but no geometry is converted. Only OK yields a geometry.
                    if ((MapPromptStatus.OK == retVal) || (MapPromptStatus.Failed == retVal))
                    {
                        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                        {
                            DBObject obj = tr.GetObject(id, OpenMode.ForWrite);
                            if (null != obj)
                            {
                                //Convert feature to geometry
                                if (MapPromptStatus.OK == retVal)
                                {
                                    geom = converter(obj);
                                    // A converter that cannot build the geometry returns null.
                                    // This reports Cancel rather than OK with no geometry, while
                                    // the temporary object is still erased and committed.
                                    if (null == geom)
                                    {
                                        retVal = MapPromptStatus.Cancel;
                                    }
                                }

                                //Delete the digitized object
                                if (!prevObject.Equals(id))
                                {
                                    obj.Erase();
                                }

                                //commit transaction
                                tr.Commit();
                            }
                            else
                            {
                                retVal = MapPromptStatus.Cancel;
                            }
                        }
                    }
                }
                else
                {
                    retVal = MapPromptStatus.NoPoint;
                }
            }

            return retVal;
        }

    }
}
