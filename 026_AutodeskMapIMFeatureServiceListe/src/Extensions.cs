/*
 * Converts between map features from the Mg/AcMap feature service and the Feature objects of a
 * TBConnection document, in both directions. On the read path, GetTopobaseFeature turns an
 * AcMapFeature's identity and properties into a Feature. Its GEOM geometry is decoded from AGF,
 * converted with the Mg2Theta converter, and repaired against the SDO tolerance (vertex cleanup,
 * ring orientation, holes). On the write path, ResetValuesFromTopobaseFeature and TrySetValue copy
 * only modified attributes back into the Mg property collection, and geometry is encoded to AGF
 * with the feature class's dimensionality. The other helpers find the feature class, registered
 * document or flat table behind a map feature, resource identifier, feature source definition or
 * view, and translate cloning event arguments between both sides, carrying the Handled and Cancel
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using log4net;
using OSGeo.MapGuide;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.PlaneGeometry;
using Autodesk.Map.IM.Tools;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.SpatialService;
using Autodesk.Map.IM.SpaceGeometry;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.Exception;
using JetBrains.Annotations;
using Attribute = Autodesk.Map.IM.Data.Attribute;
using Autodesk.Map.IM.Tools.Extensions;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.Map.IM.FeatureServiceListener.Properties;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Holds no mutable state; apart from the constants, the methods use only their arguments and
    /// the services they look up.
    /// </summary>
    public static class Extensions
    {
        #region Constants

        /// <summary>
        /// Name the first identity property must have for the FID to be read or written; it is
        /// compared ignoring case, and properties with this name are skipped when copying values
        /// into a Feature.
        /// </summary>
        private const string FidColumnName = "FID";
        /// <summary>
        /// Property name used to look up geometry on both the read and the write path; a geometry
        /// property stored under any other name is not found.
        /// </summary>
        private const string GeomColumnName = "GEOM";
        /// <summary>
        /// Buffer size of 1 MiB (1024 × 1024 bytes) used when draining an MgByteReader into a byte
        /// array.
        /// </summary>
        private const int ReadBlockSize = 1048576;
        /// <summary>
        /// MIME type attached to byte readers built for Blob properties; Clob readers get null
        /// instead.
        /// </summary>
        private const string BlobMimeType = "application/octet-stream";

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Wraps GetMatchingFeatureClass and turns an IndustryModelException from the lookup into
        /// false with a null class. Other exceptions, such as the ArgumentNullException for null
        /// inputs, still propagate.
        /// </summary>
        public static bool TryGetMatchingFeatureClass([NotNull] this AcMapFeature source,
            [NotNull] TBConnection connection, out FeatureClass featureClass)
        {
            try
            {
                featureClass = source.GetMatchingFeatureClass(connection);
                return true;
            }
            catch (IndustryModelException)
            {
                featureClass = null;
                return false;
            }
        }

        /// <summary>
        /// Only a null args is rejected here; the feature taken from the event goes through the
        /// AcMapFeature overload, including its exception handling.
        /// </summary>
        public static bool TryGetMatchingFeatureClass([NotNull] this AcMapFeatureEventArgs args,
            [NotNull] TBConnection connection, out FeatureClass featureClass)
        {
            if (null == args)
            {
                throw new ArgumentNullException("args");
            }

            AcMapFeature acMapFeature = args.GetFeature();
            return acMapFeature.TryGetMatchingFeatureClass(connection, out featureClass);
        }

        /// <summary>
        /// Unlike the AcMapFeature overload, this one catches nothing from the lookup; it reports
        /// failure only when the lookup returns null.
        /// </summary>
        public static bool TryGetMatchingFeatureClass([NotNull] this MgClassDefinition classDef,
            [NotNull] TBConnection connection, out FeatureClass featureClass)
        {
            if (ReferenceEquals(null, classDef))
            {
                throw new ArgumentNullException("classDef");
            }

            featureClass = classDef.GetMatchingFeatureClass(connection);
            return !ReferenceEquals(null, featureClass);
        }

        /// <summary>
        /// Reads the FID from the first identity property, which must be named FID and be Int64 or
        /// Int32. A null value or an empty identity collection yields 0; any other name or type
        /// throws FeatureServiceException.
        /// </summary>
        public static long GetTopobaseFeatureFID([NotNull] this AcMapFeature source)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            long featureFID;
            AcMapIdentityCollection identityCollection = source.GetIdentity();
            // Zero stands for "no FID" here, so callers cannot tell a feature without identity
            // from one whose FID is null.
            if (identityCollection.Count == 0)
            {
                return 0;
            }

            // Only the first identity property is examined; further identity properties play no
            // part.
            MgProperty identityProperty = identityCollection.First();
            string identityName = identityProperty.GetName();
            if (!String.Equals(identityName, FidColumnName, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new FeatureServiceException("Could not fetch the fid from the map feature.");
            }

            // Int64 is tried before Int32; an Int32 value widens to long, e.g. 42 becomes 42L.
            MgInt64Property identityPropertyAsInt64 = identityProperty as MgInt64Property;
            if (null != identityPropertyAsInt64)
            {
                featureFID = identityPropertyAsInt64.IsNull() ? 0 : identityPropertyAsInt64.GetValue();
            }
            else
            {
                MgInt32Property identityPropertyAsInt32 = identityProperty as MgInt32Property;
                if (null != identityPropertyAsInt32)
                {
                    featureFID = identityPropertyAsInt32.IsNull() ? 0 : identityPropertyAsInt32.GetValue();
                }
                else
                {
                    throw new FeatureServiceException(String.Format(
                        "The map feature identity has not a valid data type ({0}).", identityProperty.GetType()));
                }
            }

            return featureFID;
        }

        /// <summary>
        /// Builds a Feature keyed by the map feature's FID and copies each property into the
        /// attribute of the same name. Each attribute reached is then marked unmodified, so the
        /// Feature starts clean and only later edits count for ResetValuesFromTopobaseFeature.
        /// Throws FeatureServiceException when the geometry cannot be decoded.
        /// </summary>
        [NotNull]
        internal static Feature GetTopobaseFeature([NotNull] this AcMapFeature source,
            [NotNull] FeatureClass featureClass, [NotNull] Document activeTbDocument)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            if (null == featureClass)
            {
                throw new ArgumentNullException("featureClass");
            }

            long featureFID = source.GetTopobaseFeatureFID();
            // The FID is read first because the Feature is created with it; a non-FID identity
            // throws here and aborts the whole conversion.
            Feature feature = new Feature(featureClass, featureFID);
            MgPropertyCollection properties = source.GetProperties();
            foreach (MgProperty property in properties)
            {
                // Ignore fid property
                if (
                    String.Equals(property.Name, FidColumnName,
                                  StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                // It's a flat table and the edited feature is a view, in case the view exists in doc as well as the flat table.
                // Because the FIDs are equal for both the AcMapFeature will return BOTH properties - so we should ignore NULL properties.
                var nullable = property as MgNullableProperty;
                if ((null != nullable) && (nullable).IsNull())
                    continue;

                // By name a column of the underlying table or view
                string propertyName = property.GetName();
                // Properties with no attribute of that name in the feature class are dropped
                // without notice.
                Attribute attribute = feature.Attributes[propertyName];
                if (null == attribute)
                {
                    continue;
                }

                Geometry geometry;
                // Type tags with no case below leave the attribute value unchanged.
                switch (property.GetPropertyType())
                {
                    // Geometry - Set value according geometry type
                    case MgPropertyType.Geometry:
                        // The property value itself is not used. TryGetGeometry looks up the GEOM
                        // property again by name and repairs it with the class's SDO tolerance, so
                        // a geometry property under another name ends in the exception below.
                        if (source.TryGetGeometry(featureClass.SDOTolerance, activeTbDocument, out geometry))
                        {
                            feature.Geometry = geometry;
                        }
                        else
                        {
                            throw new FeatureServiceException("The geometry of the feature cannot be edited.");
                        }
                        break;
                    // Simple properties - Set value
                    case MgPropertyType.Single:
                        var asSingle = (MgSingleProperty) property;
                        attribute.Value = asSingle.Value;
                        break;
                    case MgPropertyType.Int32:
                        var asInt32 = (MgInt32Property) property;
                        attribute.Value = asInt32.Value;
                        break;
                    case MgPropertyType.Int64:
                        var asInt64 = (MgInt64Property) property;
                        attribute.Value = asInt64.Value;
                        break;
                    case MgPropertyType.Int16:
                        var asInt16 = (MgInt16Property) property;
                        attribute.Value = asInt16.Value;
                        break;
                    case MgPropertyType.Double:
                        var asDouble = (MgDoubleProperty) property;
                        attribute.Value = asDouble.Value;
                        break;
                    case MgPropertyType.String:
                        var asString = (MgStringProperty) property;
                        attribute.Value = asString.Value;
                        break;
                    case MgPropertyType.Boolean:
                        var asBoolean = (MgBooleanProperty) property;
                        attribute.Value = asBoolean.Value;
                        break;
                    case MgPropertyType.DateTime:
                        var asDateTime = (MgDateTimeProperty) property;
                        // The MgDateTime is turned into a System.DateTime through GetDateTime,
                        // which keeps microsecond precision.
                        attribute.Value = asDateTime.Value.GetDateTime();
                        break;
                    case MgPropertyType.Byte:
                        var asByte = (MgByteProperty) property;
                        attribute.Value = asByte.Value;
                        break;
                    // Decimal values arrive as a double-valued property and are converted to
                    // decimal, e.g. 1.5 becomes 1.5m.
                    case MgPropertyType.Decimal:
                        var asDecimal = (MgDoubleProperty) property;
                        attribute.Value = Convert.ToDecimal(asDecimal.Value);
                        break;
                    case MgPropertyType.Blob:
                        var asBlob = (MgBlobProperty) property;
                        byte[] result;
                        // A null blob returns true with a null array, so the attribute becomes
                        // null; a short read returns false and leaves the attribute as it was.
                        if (asBlob.TryGetByteArray(out result))
                            attribute.Value = result;
                        break;
                    case MgPropertyType.Clob:
                        var asClob = (MgClobProperty) property;
                        byte[] clobData;
                        if (asClob.TryGetByteArray(out clobData))
                            attribute.Value = clobData;
                        break;
                    case MgPropertyType.Null:
                        break;
                }
                // Reset after every property reached, geometry included, so the values copied from
                // the map are not mistaken for user edits.
                attribute.Modified = false;
            }
            return feature;
        }

        /// <summary>
        /// Builds the value to the whole second, then adds the microseconds as ticks, one
        /// microsecond being ten ticks. For example, 12:00:05 with 250 microseconds becomes
        /// 12:00:05 plus 2,500 ticks. The result has unspecified DateTimeKind.
        /// </summary>
        public static DateTime GetDateTime([NotNull] this MgDateTime mgDateTime)
        {
            var dateTimeOut =
                new System.DateTime(mgDateTime.GetYear(), mgDateTime.GetMonth(), mgDateTime.GetDay(), mgDateTime.GetHour(),
                              mgDateTime.GetMinute(), mgDateTime.GetSecond()).Ticks + mgDateTime.GetMicrosecond()*10;
            return new System.DateTime(dateTimeOut);
        }

        /// <summary>
        /// Inverse of GetDateTime: the ticks within the current second, divided by ten, become
        /// microseconds. For example, a sub-second remainder of 1,234,567 ticks gives 123,456
        /// microseconds, and the last tick digit is dropped.
        /// </summary>
        public static MgDateTime GetMgDateTime([NotNull] this DateTime dateTime)
        {
            int microseconds = ((int)(dateTime.Ticks % 10000000)) / 10;
            return new MgDateTime((short)dateTime.Year, (short)dateTime.Month, (short)dateTime.Day, (short)dateTime.Hour, (short)dateTime.Minute, (short)dateTime.Second, microseconds);
        }

        /// <summary>
        /// Decodes the GEOM property from AGF, converts it with the Mg2Theta converter and repairs
        /// it with FixGeometry, turning outer rings counterclockwise. Returns false when there is
        /// no GEOM property, when it is not a geometry, when conversion yields no Geometry, or when
        /// anything throws. Returns true with a null geometry when the reader produces no geometry.
        /// </summary>
        public static bool TryGetGeometry([NotNull] this AcMapFeature source, double spatialTolerance,
            [NotNull] Document activeTbDocument, [CanBeNull] out Geometry geometry)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            MgPropertyCollection properties = source.GetProperties();

            // Try to find the geometry property
            int indexOfGeometryProperty = properties.IndexOf(GeomColumnName);
            if (-1 == indexOfGeometryProperty)
            {
                geometry = null;
                return false;
            }

            // Check whetherfound geometry property is indeed a geometry property
            MgProperty property = properties.GetItem(indexOfGeometryProperty);
            var propertyType = property.GetPropertyType();
            if (MgPropertyType.Geometry != propertyType)
            {
                geometry = null;
                return false;
            }

            // Extract and convert geometry
            var geometryProperty = (MgGeometryProperty) property;

            var agfReaderWriter = new MgAgfReaderWriter();
            // The reader/writer and the decoded geometry are each wrapped with x => x.Dispose() in
            // using blocks, scoping their release to these blocks whichever way they are left.
            using (var disposableAgfReaderWriter = new CustomDisposable<MgAgfReaderWriter>(agfReaderWriter,
                                                                                            x => x.Dispose()))
            {
                try
                {
                    // GetValue gives a byte reader over the stored AGF bytes, which Read consumes
                    // into an MgGeometry.
                    MgByteReader byteReader = geometryProperty.GetValue();
                    MgGeometry propertyGeometry = agfReaderWriter.Read(byteReader);

                    using (new CustomDisposable<MgGeometry>(propertyGeometry, x => x.Dispose()))
                    {
                        if (!ReferenceEquals(null, propertyGeometry))
                        {
                            var converter = GeometryConverterFactory.Instance.CreateConverter(
                                GeometryConverterFactory.
                                    ConverterType.
                                    Mg2Theta);

                            // The as cast gives null when the converter returns some other type,
                            // and that is reported as failure.
                            geometry = converter.ConvertFrom(propertyGeometry) as Geometry;
                            if (ReferenceEquals(null, geometry))
                            {
                                return false;
                            }
                            // Passing true makes outer rings counterclockwise and holes clockwise;
                            // the repair's own flag (whether anything changed) is ignored.
                            geometry.FixGeometry(spatialTolerance, true, activeTbDocument);
                        }
                        else
                        {
                            geometry = null;
                        }
                        return true;
                    }
                }
                catch
                {
                    // Any exception during decoding, conversion or repair, including a missing
                    // spatial service in FixHoles, is reported as false with no geometry.
                    geometry = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Dispatches repair by geometry type. A LineString, including a Polygon, which
        /// FixLineString tests for, is fixed directly. A MultiPolygon is fixed polygon by polygon.
        /// Any other geometry is left as it is and gives false. The result is true when anything
        /// changed.
        /// </summary>
        private static bool FixGeometry([NotNull] this Geometry tbGeometry, double spatialTolerance, bool toCcw, [NotNull] Document activeTbDocument)
        {
            if (null == tbGeometry)
            {
                throw new ArgumentNullException("tbGeometry");
            }

            var lineString = tbGeometry as LineString;
            if (null != lineString)
            {
                return lineString.FixLineString(spatialTolerance, toCcw, activeTbDocument);
            }

            var multiPolygon = tbGeometry as MultiPolygon;
            if (null != multiPolygon)
            {
                bool result = false;
                foreach (var polygon in multiPolygon)
                {
                    // The compound |= evaluates the call every time, so every polygon is fixed
                    // even after an earlier one reported a change.
                    result |= FixGeometry(polygon, spatialTolerance, toCcw, activeTbDocument);
                }
                return result;
            }

            return false;
        }

        /// <summary>
        /// Cleans arcs and vertices first. Only for a Polygon does it then fix ring orientation and
        /// holes, so hole repair works on an outer ring that is already cleaned. Returns true when
        /// any step changed the geometry.
        /// </summary>
        private static bool FixLineString([NotNull] this LineString lineString, double spatialTolerance, bool toCcw, [NotNull] Document activeTbDocument)
        {
            if (null == lineString)
            {
                throw new ArgumentNullException("lineString");
            }

            if (null == activeTbDocument)
            {
                throw new ArgumentNullException("activeTbDocument");
            }

            // Clean up arcs and vertices (not clean up geo unit, before SDO tolerance saved to SDE, store as DCS: Drawing Coordinate System, the FDO and SDE work on DCS, 
            // must only clean DCS, server side want to get SDO geometry, perform cleanup when data was save to sde) 
            bool result = lineString.CleanUpArcsAndVertices(spatialTolerance);

            var polygon = lineString as Polygon;
            if (null == polygon)
            {
                return result;
            }

            // Fix vertex order
            result |= polygon.FixVertexOrder(toCcw);

            // Fix holes
            bool holesFixed = polygon.FixHoles(spatialTolerance, activeTbDocument);
            result |= holesFixed;
            return result;
        }

        /// <summary>
        /// Lines with arcs are cleaned as 2D lines and all others as 3D lines, with a tolerance
        /// built from the SDO tolerance. When the cleaned line differs from the input, the input's
        /// points are replaced in place and true is returned; otherwise the input is left alone.
        /// </summary>
        private static bool CleanUpArcsAndVertices([NotNull] this LineString lineString, double spatialTolerance)
        {
            var tolerance = Tolerance.CreateFromSDOTolerance(spatialTolerance);
            LineString cleanedUp;
            if (lineString.HasArcs)
            {
                var exactLine = lineString.ToLine2D();
                Line2D cleanedUpLine = exactLine.GetCleanedUp(tolerance);
                cleanedUp = cleanedUpLine.ToLineString();
            }
            else
            {
                var exactLine = lineString.ToLine3D();
                Line3D cleanedUpLine = exactLine.GetCleanedUp(tolerance);
                cleanedUp = cleanedUpLine.ToLineString();
            }
            // The result is written into the caller's object rather than returned, because the
            // method only reports a flag and callers keep working with the original instance.
            if (!cleanedUp.Equals(lineString))
            {
                lineString.Clear();
                lineString.AddRange(cleanedUp);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reverses a ring when its orientation differs from the requested one, and recurses into
        /// holes with the opposite request. With toCcw true, a clockwise ring gives (!true) ^ true
        /// = true and is reversed; a counterclockwise ring gives (!false) ^ true = false and is
        /// kept.
        /// </summary>
        private static bool FixVertexOrder([NotNull] this Polygon polygon, bool toCcw)
        {
            if (null == polygon)
            {
                throw new ArgumentNullException("polygon");
            }

            // In MapGuide, outer polygon is counterclockwise, holes are clockwise
            bool anythingDone = false;
            // The ! binds before ^, so this reads (not clockwise) XOR toCcw, and it is true
            // exactly when the current orientation differs from the requested one.
            if (!polygon.IsClockwise ^ toCcw)
            {
                polygon.Reverse();
                anythingDone = true;
            }

            for (int i = 0; i < polygon.HolesCount; i++)
            {
                var hole = polygon.GetHoleAt(i);
                // Holes are asked for the opposite orientation, e.g. clockwise when the outer ring
                // is made counterclockwise.
                anythingDone |= hole.FixVertexOrder(!toCcw);
            }
            return anythingDone;
        }

        /// <summary>
        /// Rebuilds the polygon by subtracting each cleaned hole from a hole-free copy through the
        /// document's ISpatialService, then copies the outer ring and holes of the result back into
        /// the original. Returns false without touching the polygon when there are no holes or a
        /// subtraction fails. Throws FeatureServiceException when the spatial service is missing.
        /// </summary>
        private static bool FixHoles([NotNull] this Polygon polygon, double spatialTolerance,
            [NotNull] Document activeTbDocument)
        {
            if (null == polygon)
            {
                throw new ArgumentNullException("polygon");
            }

            if (null == activeTbDocument)
            {
                throw new ArgumentNullException("activeTbDocument");
            }

            if (polygon.HolesCount < 1)
            {
                return false;
            }

            // The document is used only for this service lookup, which is why FixLineString and
            // TryGetGeometry must carry it down to here.
            ISpatialService spatialService = activeTbDocument.Application.Services.GetService(typeof(ISpatialService)) as ISpatialService;
            if (null == spatialService)
            {
                throw new FeatureServiceException(Resources.Exception_FailedToRetrieveSpatialService);
            }

            // Fix holes - order should not be changed
            // clone polygon, and remove all holes to prepare updating holes
            var resultPolygon = new Polygon(polygon);
            resultPolygon.ClearHoles();

            for (int i = 0; i < polygon.HolesCount; i++)
            {
                var holePolygon = polygon.GetHoleAt(i);
                // Each hole is cleaned with the same tolerance before it is subtracted; whether
                // the cleanup changed it is ignored.
                holePolygon.CleanUpArcsAndVertices(spatialTolerance);
                // The differences build on each other: each pass subtracts the next hole from the
                // previous result. A failed subtraction, or a result that is not a Polygon and so
                // fails the cast, returns false before the original polygon is modified.
                try
                {
                    // remove hole from original polygon to avoid on-hole case
                    resultPolygon = (Polygon)spatialService.DifferencePolygon(resultPolygon, holePolygon);
                }
                catch
                {
                    return false;
                }

            }

            // This check runs only when the number of holes survived the subtractions. A null
            // difference then aborts with false, while any exception here is swallowed and the
            // update goes ahead.
            try
            {
                // only preform intersect case
                if (resultPolygon.HolesCount == polygon.HolesCount)
                {
                    var intersectPolygon = (Polygon)spatialService.DifferencePolygon(resultPolygon, polygon);
                    if (ReferenceEquals(null, intersectPolygon))
                    {
                        return false;
                    }
                }
            }
            catch
            {
            }

            // Found polygon is cloned, and update it with updated holes
            polygon.ClearHoles();
            // The polygon is emptied and refilled in place because this method can only return a
            // flag; the caller's object is what carries the repaired shape.
            polygon.Clear();
            polygon.AddRange(resultPolygon);
            for (int i = 0; i < resultPolygon.HolesCount; i++)
            {
                polygon.AddHoleUnsafe(resultPolygon.GetHoleAt(i));
            }

            return true;
        }

        /// <summary>
        /// A null blob counts as success with a null array, which keeps "no value" apart from a
        /// failed read (false).
        /// </summary>
        private static bool TryGetByteArray([NotNull] this MgBlobProperty source, [CanBeNull] out byte[] bytes)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            if (source.IsNull())
            {
                bytes = null;
                return true;
            }
            return source.Value.TryGetByteArray(out bytes);
        }

        /// <summary>
        /// Same contract as the Blob overload: a null value gives true and null bytes.
        /// </summary>
        private static bool TryGetByteArray([NotNull] this MgClobProperty source, [CanBeNull] out byte[] bytes)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            if (source.IsNull())
            {
                bytes = null;
                return true;
            }
            return source.Value.TryGetByteArray(out bytes);
        }

        /// <summary>
        /// Allocates the full length up front, rewinds when the reader allows it so that earlier
        /// reads do not shorten the data, then copies block by block. For example, a length of
        /// 2,500,000 takes reads of 1,048,576, 1,048,576 and 402,848 bytes.
        /// </summary>
        private static bool TryGetByteArray([NotNull] this MgByteReader source, [CanBeNull] out byte[] bytes)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            long length = source.GetLength();
            bytes = new byte[length];
            if (source.IsRewindable())
            {
                source.Rewind();
            }

            var block = new byte[ReadBlockSize];
            for (long countRead = 0; countRead < length; )
            {
                // The requested count is never more than the bytes still missing, so the last copy
                // stays within the array; the int cast cannot overflow because the minimum is at
                // most ReadBlockSize.
                int read = source.Read(block, (int)Math.Min(ReadBlockSize, length - countRead));
                if (read <= 0)
                {
                    // A read of zero or fewer bytes before the full length has arrived ends with
                    // false; bytes then holds a partly filled array.
                    return false;
                }
                Array.Copy(block, 0, bytes, countRead, read);
                countRead += read;
            }
            return true;
        }

        /// <summary>
        /// Reset Values from structural view record if updated 
        /// </summary>
        public static void ResetValuesFromTopobaseFeature([NotNull] this AcMapFeature target, [NotNull] Feature feature)
        {
            if (ReferenceEquals(null, target))
            {
                throw new ArgumentNullException("target");
            }

            if (null == feature)
            {
                throw new ArgumentNullException("feature");
            }

            // Dimensionality only matters for geometry attributes. Attribute tables keep 2D; other
            // classes take it from the SDO dimensions of the matching feature class.
            MgPropertyCollection propertyCollection = target.GetProperties();
            Dimensionality dimensionality = Dimensionality._2D;
            if (!feature.FeatureClass.IsAttributeTable)
            {
                // Get AcMapFeature geometry
                dimensionality = target.GetGeometryDimensionality(feature);
            }

            foreach (Attribute tbAttribute in feature.Attributes)
            {
                // Modified only
                if (!tbAttribute.Modified)
                {
                    continue;
                }

                // Match attribute names and types, and set value accordingly on structural view clone feature
                MgProperty mgProperty;
                // The success flag is discarded, so an attribute with no same-named property, or
                // with a value of the wrong type, is skipped without notice.
                propertyCollection.TrySetValue(target, tbAttribute, dimensionality, out mgProperty);
            }
        }

        /// <summary>
        /// Looks up the named attribute on the Feature, derives dimensionality from the map
        /// feature's matching class and delegates to the collection overload. Returns false when
        /// the feature is null or has no such attribute.
        /// </summary>
        public static bool TrySetValue([CanBeNull] this AcMapFeature mapFeature,
            [CanBeNull] string attributeName, [CanBeNull] Feature feature,
            out MgProperty mgProperty)
        {
            if (ReferenceEquals(null, feature))
            {
                mgProperty = null;
                return false;
            }

            Attribute sourceAttribute;
            if (!feature.Attributes.TryGet(attributeName, out sourceAttribute))
            {
                mgProperty = null;
                return false;
            }

            var propertyCollection = mapFeature.GetProperties();
            var dimensionality = mapFeature.GetGeometryDimensionality(feature);
            return TrySetValue(propertyCollection, mapFeature, sourceAttribute, dimensionality, out mgProperty);
        }

        /// <summary>
        /// Writes one attribute into the Mg property of the same name. Returns false when that
        /// property is missing, or when the value's exact runtime type does not match the property
        /// type, e.g. an int value for an Int16 property. Returns true when the value was written,
        /// was already equal, was nulled, or has a type with no case here.
        /// </summary>
        public static bool TrySetValue([CanBeNull] this MgPropertyCollection properties,
            [CanBeNull] AcMapFeature mapFeature, Attribute sourceAttribute, Dimensionality dimensionality,
            out MgProperty mgProperty)
        {
            if (ReferenceEquals(null, properties) || ReferenceEquals(null, sourceAttribute))
            {
                mgProperty = null;
                return false;
            }

            int propertyIndex = properties.IndexOf(sourceAttribute.Name);
            if (-1 == propertyIndex)
            {
                mgProperty = null;
                return false;
            }

            mgProperty = properties.GetItem(propertyIndex);
            if (ReferenceEquals(null, mgProperty))
            {
                return false;
            }

            var mgPropertyType = mgProperty.GetPropertyType();

            // Proccess null;
            if (mgProperty is MgNullableProperty)
            {
                var nullabelProperty = (MgNullableProperty)mgProperty;
                // A DB-null attribute ends here: it nulls a property that still holds a value and
                // leaves an already null one as it is. Non-null attributes fall through to the
                // typed cases.
                if (sourceAttribute.IsDBNull && !nullabelProperty.IsNull())
                {
                    nullabelProperty.SetNull(true);
                    return true;
                }
                if (sourceAttribute.IsDBNull && nullabelProperty.IsNull())
                {
                    return true;
                }
            }

            object sourceValue = sourceAttribute.Value;
            switch (mgPropertyType)
            {
                case MgPropertyType.Int16:
                    {
                        var asInt16 = (MgInt16Property)mgProperty;
                        // The check is on the exact type, not on convertibility, so the Convert
                        // call below never has to narrow a wider value.
                        if (sourceValue.GetType() != typeof(short))
                        {
                            return false;
                        }

                        var asShort = Convert.ToInt16(sourceValue);
                        if (!asInt16.IsNull())
                        {
                            if (asInt16.Value.Equals(asShort))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        // A null property is replaced at the same index by a new property carrying
                        // the value, rather than being set in place; the other typed cases below
                        // follow the same pattern.
                        if (asInt16.IsNull())
                        {
                            asInt16 = new MgInt16Property(sourceAttribute.Name, asShort);
                            properties.SetItem(propertyIndex, asInt16);
                        }
                        else
                        {
                            asInt16.SetValue(asShort);
                        }
                    }
                    break;

                case MgPropertyType.String:
                    {
                        var asString = (MgStringProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(string))
                        {
                            return false;
                        }

                        var asStringValue = Convert.ToString(sourceValue);
                        // String Equals is ordinal and case-sensitive, so a change in letter case
                        // alone is still written.
                        if (!asString.IsNull() && asString.Value.Equals(asStringValue))
                        {
                            // No need to set value
                            return true;
                        }

                        if (asString.IsNull())
                        {
                            asString = new MgStringProperty(sourceAttribute.Name, asStringValue);
                            properties.SetItem(propertyIndex, asString);
                        }
                        else
                        {
                            asString.SetValue(asStringValue);
                        }
                    }
                    break;

                case MgPropertyType.Int32:
                    {
                        var asInt32 = ((MgInt32Property)mgProperty);

                        if (sourceValue.GetType() != typeof(int))
                        {
                            return false;
                        }

                        var asInt = Convert.ToInt32(sourceValue);
                        if (!asInt32.IsNull())
                        {
                            if (asInt32.Value.Equals(asInt))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asInt32.IsNull())
                        {
                            asInt32 = new MgInt32Property(sourceAttribute.Name, asInt);
                            properties.SetItem(propertyIndex, asInt32);
                        }
                        else
                        {
                            asInt32.SetValue(asInt);
                        }
                    }
                    break;

                case MgPropertyType.Int64:
                    {
                        var asInt64 = (MgInt64Property)mgProperty;

                        if (sourceValue.GetType() != typeof(long))
                        {
                            return false;
                        }

                        var asLong = Convert.ToInt64(sourceValue);
                        if (!asInt64.IsNull())
                        {
                            if (asInt64.Value.Equals(asLong))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asInt64.IsNull())
                        {
                            asInt64 = new MgInt64Property(sourceAttribute.Name, asLong);
                            properties.SetItem(propertyIndex, asInt64);
                        }
                        else
                        {
                            asInt64.SetValue(asLong);
                        }
                    }
                    break;

                case MgPropertyType.Double:
                    {
                        var asDouble = (MgDoubleProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(double))
                        {
                            return false;
                        }

                        var asDoubleValue = Convert.ToDouble(sourceValue);
                        if (!asDouble.IsNull())
                        {
                            var asValue = asDouble.Value;
                            // Double equality is exact; for example, a stored 0.3 compared with
                            // 0.1 + 0.2 counts as different and is rewritten.
                            if (asValue.Equals(asDoubleValue))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asDouble.IsNull())
                        {
                            asDouble = new MgDoubleProperty(sourceAttribute.Name, asDoubleValue);
                            properties.SetItem(propertyIndex, asDouble);
                        }
                        else
                        {
                            asDouble.SetValue(asDoubleValue);
                        }
                    }
                    break;

                case MgPropertyType.Geometry:
                    // Geometry goes through TrySetGeometry on the map feature, which finds the
                    // GEOM property itself, and its result is returned. A value whose type is not
                    // a strict subclass of Geometry falls through to true without any change.
                    if (null != sourceValue && sourceValue.GetType().IsSubclassOf(typeof(Geometry)))
                    {
                        MgGeometryProperty geometryProperty;
                        return mapFeature.TrySetGeometry((Geometry)sourceValue, dimensionality, out geometryProperty);
                    }
                    break;

                case MgPropertyType.Decimal:
                    {
                        var asDecimal = (MgDoubleProperty)mgProperty;
                        // Decimal properties are double-valued here: decimal or double input is
                        // converted to double, e.g. 2.5m becomes 2.5.
                        if (sourceValue.GetType() != typeof(decimal) && sourceValue.GetType() != typeof(double))
                        {
                            return false;
                        }

                        var asDecimalValue = Convert.ToDouble(sourceValue);
                        if (!asDecimal.IsNull())
                        {
                            if (asDecimal.Value.Equals(asDecimalValue))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asDecimal.IsNull())
                        {
                            asDecimal = new MgDoubleProperty(sourceAttribute.Name, asDecimalValue);
                            properties.SetItem(propertyIndex, asDecimal);
                        }
                        else
                        {
                            asDecimal.SetValue(asDecimalValue);
                        }
                    }
                    break;

                case MgPropertyType.Single:
                    {
                        var asSingle = (MgSingleProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(float))
                        {
                            return false;
                        }

                        var asSingleValue = Convert.ToSingle(sourceValue);
                        if (!asSingle.IsNull())
                        {
                            if (asSingle.Value.Equals(asSingleValue))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asSingle.IsNull())
                        {
                            asSingle = new MgSingleProperty(sourceAttribute.Name, asSingleValue);
                            properties.SetItem(propertyIndex, asSingle);
                        }
                        else
                        {
                            asSingle.SetValue(asSingleValue);
                        }
                    }
                    break;

                case MgPropertyType.Boolean:
                    {
                        var asBool = (MgBooleanProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(bool))
                        {
                            return false;
                        }

                        var asBoolValue = Convert.ToBoolean(sourceValue);
                        if (!asBool.IsNull())
                        {
                            if (asBool.Value.Equals(asBoolValue))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asBool.IsNull())
                        {
                            asBool = new MgBooleanProperty(sourceAttribute.Name, asBoolValue);
                            properties.SetItem(propertyIndex, asBool);
                        }
                        else
                        {
                            asBool.SetValue(asBoolValue);
                        }
                    }
                    break;

                case MgPropertyType.Byte:
                    {
                        var asByte = (MgByteProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(byte))
                        {
                            return false;
                        }

                        var asByteValue = Convert.ToByte(sourceValue);
                        if (!asByte.IsNull())
                        {
                            if (asByte.Value.Equals(asByteValue))
                            {
                                // No need to set value
                                return true;
                            }
                        }

                        if (asByte.IsNull())
                        {
                            asByte = new MgByteProperty(sourceAttribute.Name, asByteValue);
                            properties.SetItem(propertyIndex, asByte);
                        }
                        else
                        {
                            asByte.SetValue(asByteValue);
                        }
                    }
                    break;

                case MgPropertyType.DateTime:
                    {
                        var asDateTime = (MgDateTimeProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(System.DateTime))
                        {
                            return false;
                        }

                        // The value goes through GetMgDateTime first, so ticks below a microsecond
                        // are dropped before comparing and storing.
                        var asDateTimeValue = Convert.ToDateTime(sourceValue).GetMgDateTime();
                        if (!asDateTime.IsNull() && asDateTime.Value.Equals(asDateTimeValue))
                        {
                            // No need to set value
                            return true;
                        }

                        if (asDateTime.IsNull())
                        {
                            asDateTime = new MgDateTimeProperty(sourceAttribute.Name, asDateTimeValue);
                            properties.SetItem(propertyIndex, asDateTime);
                        }
                        else
                        {
                            asDateTime.SetValue(asDateTimeValue);
                        }
                    }
                    break;

                case MgPropertyType.Blob:
                    {
                        var asBlob = (MgBlobProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(byte[]))
                        {
                            return false;
                        }

                        var asByteArray = (byte[])sourceValue;
                        if (!asBlob.IsNull() && asBlob.Value.Equals(asByteArray))
                        {
                            // No need to set value
                            return true;
                        }
                        // The byte reader covers the whole array and is tagged with the
                        // octet-stream MIME type.
                        var asByteReader = new MgByteReader(asByteArray, asByteArray.Length,
                                                            BlobMimeType);
                        if (asBlob.IsNull())
                        {
                            asBlob = new MgBlobProperty(sourceAttribute.Name, asByteReader);
                            properties.SetItem(propertyIndex, asBlob);
                        }
                        else
                        {
                            asBlob.SetValue(asByteReader);
                        }
                    }
                    break;

                case MgPropertyType.Clob:
                    {
                        var asClob = (MgClobProperty)mgProperty;
                        if (sourceValue.GetType() != typeof(byte[]))
                        {
                            return false;
                        }

                        var asByteArray = (byte[])sourceValue;
                        if (!asClob.IsNull() && (asClob).Value.Equals(asByteArray))
                        {
                            // No need to set value
                            return true;
                        }
                        // Clob readers are built without a MIME type.
                        var asByteReader = new MgByteReader(asByteArray, asByteArray.Length, null);

                        if (asClob.IsNull())
                        {
                            asClob = new MgClobProperty(sourceAttribute.Name, asByteReader);
                            properties.SetItem(propertyIndex, asClob);
                        }
                        else
                        {
                            asClob.SetValue(asByteReader);
                        }
                    }

                    break;

                case MgPropertyType.Null:
                    break;
            }
            // Also reached for property types with no case, so true does not guarantee that a
            // value was stored.
            return true;
        }

        /// <summary>
        /// Mirror of GetTopobaseFeatureFID: writes fid into the first identity property when it is
        /// named FID. Returns fid on success and 0 when the feature has no identity. A wrong name
        /// or type throws FeatureServiceException.
        /// </summary>
        public static long SetTopobaseFeatureFID([NotNull] this AcMapFeature source, long fid)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            AcMapIdentityCollection identityCollection = source.GetIdentity();
            if (identityCollection.Count == 0)
            {
                return 0;
            }

            MgProperty identityProperty = identityCollection.First();
            string identityName = identityProperty.GetName();
            if (!String.Equals(identityName, FidColumnName, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new FeatureServiceException("Could not fetch the fid from the map feature.");
            }

            MgInt64Property identityPropertyAsInt64 = identityProperty as MgInt64Property;
            if (null != identityPropertyAsInt64)
            {
                identityPropertyAsInt64.SetValue(fid);
            }
            else
            {
                MgInt32Property identityPropertyAsInt32 = identityProperty as MgInt32Property;
                if (null != identityPropertyAsInt32)
                {
                    // Convert.ToInt32 throws OverflowException for a fid outside the int range,
                    // e.g. 3,000,000,000.
                    identityPropertyAsInt32.SetValue(Convert.ToInt32(fid));
                }
                else
                {
                    throw new FeatureServiceException(String.Format(
                        "The map feature identity has not a valid data type ({0}).", identityProperty.GetType()));
                }
            }

            return fid;
        }

        /// <summary>
        /// Converts the geometry to an MgGeometry with the given dimensionality, encodes it as AGF
        /// and stores the resulting reader in the GEOM property. Returns false only when GEOM is
        /// missing or is not a geometry property; conversion errors propagate.
        /// </summary>
        public static bool TrySetGeometry([NotNull] this AcMapFeature target, [NotNull] Geometry geometry,
            Dimensionality dimensionality, out MgGeometryProperty geometryProperty)
        {
            if (null == target)
            {
                throw new ArgumentNullException("target");
            }

            if (null == geometry)
            {
                throw new ArgumentNullException("geometry");
            }

            // Try get geometry
            MgPropertyCollection propertyCollection = target.GetProperties();
            int indexOfGeometryProperty = propertyCollection.IndexOf(GeomColumnName);
            if (-1 == indexOfGeometryProperty)
            {
                geometryProperty = null;
                return false;
            }

            MgProperty property = propertyCollection.GetItem(indexOfGeometryProperty);
            var propertyType = property.GetPropertyType();
            if (MgPropertyType.Geometry != propertyType)
            {
                geometryProperty = null;
                return false;
            }

            geometryProperty = (MgGeometryProperty)property;

            var converter = GeometryConverterFactory.Instance.CreateConverter(
                GeometryConverterFactory.ConverterType.Mg2Theta);
            // Conversion runs before the try block, so a failure here leaves GEOM unchanged and
            // there is nothing yet to dispose.
            var resultMgGeometry = (MgGeometry)converter.ConvertTo(geometry, typeof(MgGeometry), dimensionality);

            var agfReaderWriter = new MgAgfReaderWriter();
            try
            {
                MgByteReader byteReader = agfReaderWriter.Write(resultMgGeometry);
                geometryProperty.SetValue(byteReader);
                return true;
            }
            finally
            {
                // The writer and the converted geometry are disposed once the encoded reader has
                // been handed to the property, and also when encoding throws.
                agfReaderWriter.Dispose();
                resultMgGeometry.Dispose();
            }
        }

        /// <summary>
        /// Resolves through the feature's class definition; the class-definition overload decides
        /// how the name is matched.
        /// </summary>
        [NotNull]
        public static FeatureClass GetMatchingFeatureClass([NotNull] this AcMapFeature source,
            [NotNull] TBConnection connection)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            if (null == connection)
            {
                throw new ArgumentNullException("connection");
            }
            return source.GetClassDefinition().GetMatchingFeatureClass(connection);
        }

        /// <summary>
        /// Uses the part of the class name after the last '$' or ':' as the feature class name,
        /// e.g. "Schema:Parcel" gives "Parcel" and "a$b:c" gives "c". A name with neither character
        /// is used whole, since LastIndexOfAny returns -1 and Substring(0) keeps everything.
        /// </summary>
        public static FeatureClass GetMatchingFeatureClass([NotNull] this MgClassDefinition classDef,
            [NotNull] TBConnection connection)
        {
            if (ReferenceEquals(null, classDef))
            {
                throw new ArgumentNullException("classDef");
            }

            if (ReferenceEquals(null, connection))
            {
                throw new ArgumentNullException("connection");
            }

            var wholeName = classDef.GetName();
            int i = wholeName.LastIndexOfAny(new[] { '$', ':' });
            var postfix = wholeName.Substring(i + 1);

            return connection.FeatureClasses.Get(postfix);
        }

        /// <summary>
        /// Event-args form of the lookup; unlike TryGetMatchingFeatureClass, it lets lookup
        /// exceptions through.
        /// </summary>
        [NotNull]
        public static FeatureClass GetMatchingFeatureClass([NotNull] this AcMapFeatureEventArgs args,
            [NotNull] TBConnection connection)
        {
            if (null == args)
            {
                throw new ArgumentNullException("args");
            }
            AcMapFeature feature = args.GetFeature();
            return feature.GetMatchingFeatureClass(connection);
        }

        /// <summary>
        /// Maps the given FIDs of a view without its own table onto the feature classes that hold
        /// them. The view's name must resolve to a database view in the schema. Afterwards, classes
        /// whose table is a synonym of a view, or whose own table does not exist, are removed.
        /// Returns true only if at least one class remains; fcsToFids can be non-null even when
        /// false is returned.
        /// </summary>
        public static bool TryGetFeatureClassesFromView([NotNull] this FeatureClass view, [NotNull] ICollection<long> fids,
            out IDictionary<FeatureClass, ICollection<long>> fcsToFids)
        {
            if (null == view)
            {
                throw new ArgumentNullException("view");
            }

            if (null == fids)
            {
                throw new ArgumentNullException("fids");
            }

            // After the null check this only catches an empty collection; a view that has a table
            // of its own is not resolved here.
            if (fids.IsNullOrEmpty() || !view.TableDoesNotExist)
            {
                fcsToFids = null;
                return false;
            }

            bool hasValue = false;
            fcsToFids = null;
            TBConnection connection = view.Connection;
            if (ReferenceEquals(null, connection))
            {
                return false;
            }

            ISchemaInfo schemaInfo = connection.GetSchemaInfo();
            ITable table;
            // Only a name that resolves to a database view is treated as a source of FIDs; a null
            // FeatureClasses leaves the result false.
            if (schemaInfo.TryGetTable(view.Name, out table) && table.IsView)
            {
                // This is a DAP tables filled with MG features
                FeatureClasses featureClasses = connection.FeatureClasses;
                if (null != featureClasses)
                {
                    fcsToFids = featureClasses.GetFeatureClassesWithFIDs(fids);
                    hasValue = fcsToFids.Count > 0;
                }
            }

            if (hasValue)
            {
                // check if the feature exist in its flat table as well - if so ignore the view
                List<FeatureClass> fcs = fcsToFids.Keys.ToList();
                // Iterates over a copy of the keys because entries are removed from the dictionary
                // inside the loop.
                foreach (FeatureClass f in fcs)
                {
                    ITable curTable;
                    // Classes whose name is not found in the schema are kept.
                    if (!schemaInfo.TryGetTable(f.Name, out curTable)) continue;
                    if (curTable.IsSynonym)
                    {
                        ITable curTableTarget = curTable.SynonymTarget;
                        if (curTableTarget.IsView)
                        {
                            fcsToFids.Remove(f);
                        }
                    }
                    else if (f.TableDoesNotExist)
                    {
                        fcsToFids.Remove(f);
                    }
                }
                hasValue = fcsToFids.Count > 0;
            }
            return hasValue;
        }

        /// <summary>
        /// Get the feature class of the flat table associated with this data view  
        /// </summary>
        /// <param name="featureClasse"> the feature class of the table of the view </param>
        public static bool TryGetFeatureClassesFromView([NotNull] this FeatureClass view,
            [CanBeNull] out FeatureClass featureClasse)
        {
            if (ReferenceEquals(null, view))
            {
                throw new ArgumentNullException("view");
            }

            featureClasse = null;
            // Only views without a table of their own are resolved; any other feature class
            // returns false with a null result.
            if (!view.TableDoesNotExist)
            {
                return false;
            }

            TBConnection connection = view.Connection;
            if (ReferenceEquals(null, connection))
            {
                return false;
            }

            ISchemaInfo schemaInfo = connection.GetSchemaInfo();
            ITable table;

            // In case the original view is a Transient View, it's target may still be view,
            // we will get the final target that is a in-mem table

            string parent = view.Name;
            // The loop ends when the lookup fails, when the table found has the same name as the
            // previous step (the table is then cleared, giving false), or when the table found is
            // not a view.
            do
            {
                if (!schemaInfo.TryGetTable(view.Name, out table))
                {
                    break;
                }

                if (string.Equals(table.Name, parent, StringComparison.InvariantCultureIgnoreCase))
                {
                    table = null;
                    break;
                }
                parent = table.Name;
            }
            while (table.IsView);

            if (ReferenceEquals(null, table))
            {
                featureClasse = null;
                return false;
            }
            // This is a DAP tables filled with MG features
            featureClasse = connection.FeatureClasses[table.Name];
            // The indexer can return null when no feature class has that table name, which gives
            // false.
            return !ReferenceEquals(null, featureClasse);
        }

        /// <summary>
        /// Resolves the event's resource identifier to feature source content;
        /// TryGetContentResourceContent does the matching against registered documents.
        /// </summary>
        public static bool TryGetTopobaseFeatureSourceDefinition([NotNull] this AcMapFeatureEventArgs args,
            IEnumerable<Document> registeredDocuments, out string sourceDefinition)
        {
            if (ReferenceEquals(null, args))
            {
                throw new ArgumentNullException("args");
            }
            MgResourceIdentifier featureSourceId = args.GetResourceIdentifier();
            return featureSourceId.TryGetContentResourceContent(registeredDocuments, out sourceDefinition);
        }


        /// <summary>
        /// Returns the first registered document whose own feature source, mapped to its global
        /// resource identifier by the resource service, has the same string form as
        /// featureSourceId. The comparison is exact and ordinal; with no match, document is null
        /// and the result is false.
        /// </summary>
        public static bool TryGetTopobaseDocument(this MgResourceIdentifier featureSourceId, IEnumerable<Document> registredDocuments, out Document document)
        {
            var acMapResourceService = (AcMapResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
            var featureSourceString = featureSourceId.ToString();
            foreach (var tbDoc in registredDocuments)
            {
                // Each document's feature source identifier is rebuilt and made global on every
                // call; nothing is cached.
                var fsId = tbDoc.Connection.FeatureSource;
                var id = new MgResourceIdentifier(fsId);
                var gId = acMapResourceService.GetGlobalResourceId(id);

                if (gId != null && gId.ToString() == featureSourceString)
                {
                    document = tbDoc;
                    return true;
                }
            }

            document = null;
            return false;
        }

        /// <summary>
        /// Adapter that takes the cloning event's resource identifier and swaps the argument order.
        /// </summary>
        public static bool TryGetTopobaseDocument(this IEnumerable<Document> registredDocuments, AcMapCloningEventArgs args, out Document document)
        {
            return (TryGetTopobaseDocument(args.ResourceIdentifier, registredDocuments, out document));
        }



        /// <summary>
        /// Has two routes. When no transient resource with the prefixed name exists, the identifier
        /// is parsed as a FeatureSourceEntry and its parameters are matched against each document's
        /// FDO connection parameters. Otherwise, the stored resource content of the original
        /// identifier is read and returned as a string.
        /// </summary>
        public static bool TryGetContentResourceContent(this MgResourceIdentifier featureSourceId, IEnumerable<Document> registeredDocuments, out string sourceDefinition)
        {
            var acMapResourceService = (AcMapResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
            if (ReferenceEquals(null, acMapResourceService))
            {
                throw new ResourceServiceNotFoundException();
            }

            MgByteReader sourceConnectionByteReader = null;
            try
            {
                var transientResourceId = new MgResourceIdentifier(featureSourceId.ToString());
                // The transient identifier differs from featureSourceId only by its prefixed name
                // and serves only the existence check.
                transientResourceId.SetName("$topobase_global_fs_id$" + transientResourceId.Name);
                if (!acMapResourceService.ResourceExists(transientResourceId))
                {
                    var definition = new FeatureSourceEntry(featureSourceId.ToString());
                    foreach (Document targetDocument in registeredDocuments)
                    {
                        // Compare all parameter values
                        bool parameterValuesAreEqual = true;
                        // A document matches only if every parameter of the definition exists in
                        // its connection parameters with a value equal when case is ignored; one
                        // missing or differing parameter rejects it. A definition with no
                        // parameters matches the first document.
                        foreach (NameValuePairType targetParameterValue in definition.FeatureSourceType.Parameter)
                        {
                            string value;
                            if (targetDocument.Connection.FdoConnectionParameters.TryGetValue(targetParameterValue.Name, out value))
                            {
                                if (string.Compare(targetParameterValue.Value, value, true) != 0)
                                {
                                    parameterValuesAreEqual = false;
                                    break;
                                }
                            }
                            else
                            {
                                parameterValuesAreEqual = false;
                                break;
                            }
                        }
                        if (parameterValuesAreEqual)
                        {
                            sourceDefinition = definition.ToString();
                            return true;
                        }
                    }

                    // No registered document matched, which includes the case of an empty document
                    // list.
                    sourceDefinition = null;
                    return false;
                }

                // The content is read from featureSourceId, not from the transient identifier
                // checked above.
                sourceConnectionByteReader = acMapResourceService.GetResourceContent(featureSourceId);
                sourceDefinition = sourceConnectionByteReader.ToString();
                return true;
            }
            finally
            {
                // The reader is set only on the second route, so it is disposed only then,
                // including when ToString throws.
                if (!ReferenceEquals(null, sourceConnectionByteReader))
                {
                    sourceConnectionByteReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Matches the event's resource identifier by global resource identifier through
        /// TryGetTopobaseDocument; no definition is parsed.
        /// </summary>
        public static bool TryGetTopobaseDocumentFromFeatureSourceDefinition(
            [NotNull] this IEnumerable<Document> documents, [NotNull] AcMapFeatureEventArgs args, out Document document)
        {
            if (null == args)
            {
                throw new ArgumentNullException("args");
            }

            var featureSourceId = args.GetResourceIdentifier();
            return featureSourceId.TryGetTopobaseDocument(documents, out document);
        }

        /// <summary>
        /// Check if a FDO source ID string represents a TOPOBASE feature source
        /// </summary>
        /// <param name="featureSourceId"> FDO source ID string </param>
        public static bool TryGetTopobaseDocumentFromFeatureSourceDefinition(
            [NotNull] this IEnumerable<Document> documents, [NotNull] MgResourceIdentifier featureSourceId, out Document document)
        {
            // This overload also matches by global resource identifier through
            // TryGetTopobaseDocument; only a null identifier is rejected up front.
            if (ReferenceEquals(null, featureSourceId))
            {
                throw new ArgumentNullException("featureSourceId");
            }

            return TryGetTopobaseDocument(featureSourceId, documents, out document);
        }

        /// <summary>
        /// Parses the definition text as XML and delegates. Malformed XML yields false rather than
        /// an exception, while a null or empty string throws ArgumentNullException.
        /// </summary>
        public static bool TryGetTopobaseDocumentFromFeatureSourceDefinition([NotNull] this IEnumerable<Document> documents, [NotNull] string featureSourceDefinition, out Document document)
        {
            if (documents == null)
            {
                throw new ArgumentNullException("documents");
            }

            if (string.IsNullOrEmpty(featureSourceDefinition))
            {
                throw new ArgumentNullException("featureSourceDefinition");
            }

            XmlDocument featureSourceXmlDocument;
            try
            {
                featureSourceXmlDocument = new XmlDocument();
                featureSourceXmlDocument.LoadXml(featureSourceDefinition);
            }
            catch (System.Exception)
            {
                document = null;
                return false;
            }

            return documents.TryGetTopobaseDocumentFromFeatureSourceDefinition(featureSourceXmlDocument, out document);
        }

        /// <summary>
        /// Matches a feature source definition to a document by provider and connection target. The
        /// first Parameter named DataStore or File (ignoring case) supplies the value. The first
        /// document whose FDO provider name equals the Provider text ignoring case, and whose full
        /// connection string contains that value, is returned. Missing FeatureSource, Provider,
        /// Parameter, Name or Value nodes give false.
        /// </summary>
        public static bool TryGetTopobaseDocumentFromFeatureSourceDefinition(
            [NotNull] this IEnumerable<Document> documents, [NotNull] XmlDocument featureSourceDefinition, out Document document)
        {
            if (documents == null)
            {
                throw new ArgumentNullException("documents");
            }

            if (featureSourceDefinition == null)
            {
                throw new ArgumentNullException("featureSourceDefinition");
            }

            if (!documents.Any())
            {
                document = null;
                return false;
            }
            XmlNode featureSourceNode;
            // The //FeatureSource query finds the first such element anywhere in the XML; Provider
            // and Parameter are then read as its direct children.
            if (!featureSourceDefinition.TrySelectSingleNode("//FeatureSource", out featureSourceNode))
            {
                document = null;
                return false;
            }

            XmlNode providerNode;
            if (!featureSourceNode.TrySelectSingleNode("Provider", out providerNode))
            {
                document = null;
                return false;
            }
            string targetProviderName = providerNode.InnerText;

            // Get parameter list node, and all sub child nodes
            XmlNodeList parameterNodeList = featureSourceNode.SelectNodes("Parameter");
            if (parameterNodeList.IsNullOrEmpty())
            {
                document = null;
                return false;
            }

            XmlNode connectionParameterNode = null;
            foreach (XmlNode parameterNode in parameterNodeList)
            {
                XmlNode parameterNameNode;
                // A parameter without a Name node, met before the connection parameter is found,
                // aborts the whole match with false, even if a later parameter would qualify.
                if (!parameterNode.TrySelectSingleNode("Name", out parameterNameNode))
                {
                    document = null;
                    return false;
                }

                if (parameterNameNode.InnerText.Equals("DataStore", System.StringComparison.InvariantCultureIgnoreCase)
                    || parameterNameNode.InnerText.Equals("File", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    XmlNode parameterValueNode;
                    if (!parameterNode.TrySelectSingleNode("Value", out parameterValueNode))
                    {
                        document = null;
                        return false;
                    }
                    connectionParameterNode = parameterValueNode;
                    break;
                }
            }

            if (ReferenceEquals(null, connectionParameterNode))
            {
                document = null;
                return false;
            }

            string targetParameterValue = connectionParameterNode.InnerText;

            document = null;
            foreach (Document tbDocument in documents)
            {
                var connectionIdentifier = tbDocument.Connection.Identifier;
                // The value only has to occur somewhere inside the connection string, with both
                // sides lowercased before the check.
                if (connectionIdentifier.FdoProviderName.Equals(targetProviderName, System.StringComparison.InvariantCultureIgnoreCase)
                    && connectionIdentifier.FullConnectionString.ToLower().Contains(targetParameterValue.ToLower()))
                {
                    document = tbDocument;
                    break;
                }
            }
            return !ReferenceEquals(null, document);
        }

        /// <summary>
        /// Get all feature classes of the input view that are does not exist, 
        /// but the corresponding structural views are exist
        /// </summary>
        public static bool TryGetGeometryFeatureClassesFromView(this FeatureClass featureClass,
            out IList<FeatureClass> geometryFeatureClass)
        {
            // Walks the view's targets breadth-first with a queue. Feature classes that are real
            // tables and not attribute tables are collected. Targets that are views are resolved
            // recursively and the tables of their results are queued. Targets that are not feature
            // classes are skipped. Throws FeatureServiceException when the feature class has no
            // schema table; otherwise returns true, also with an empty list.
            TBConnection tbConnection = featureClass.Connection;
            ISchemaInfo schemaInfo = tbConnection.GetSchemaInfo();
            ITable table;

            if (!schemaInfo.TryGetTable(featureClass.Name, out table))
            {
                throw new FeatureServiceException(string.Format(Resources.ExceptionText_FeatureClassWasNotFoundInDocument, featureClass.Name));
            }

            // Find target with geometry dimensionality
            geometryFeatureClass = new List<FeatureClass>();
            // The queue is seeded with the direct view targets of the feature class's table.
            var viewTargets = new Queue<ITable>(table.ViewTargets);

            while (viewTargets.Count > 0)
            {
                ITable current = viewTargets.Dequeue();
                FeatureClass fc = tbConnection.FeatureClasses[current.Name];
                if (ReferenceEquals(null, fc))
                {
                    // Not a feature class, skip
                }
                else
                {
                    // View Target Exist in FC
                    if (fc.IsTable)
                    {
                        if (!fc.IsAttributeTable)
                        {
                            geometryFeatureClass.Add(fc);
                        }
                    }
                    else
                    {
                        // the target is a view
                        IList<FeatureClass> targetViewFCs;
                        if (TryGetGeometryFeatureClassesFromView(fc, out targetViewFCs))
                        {
                            foreach (FeatureClass viewTargetFC in targetViewFCs)
                            {
                                ITable viewTargetTable;
                                if (schemaInfo.TryGetTable(viewTargetFC.Name, out viewTargetTable)
                                    && !viewTargets.Contains(viewTargetTable))
                                {
                                    viewTargets.Enqueue(viewTargetTable);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Follows a chain of synonyms recursively and returns the first table that is not a
        /// synonym; a table that is not a synonym is returned unchanged.
        /// </summary>
        [NotNull]
        internal static ITable GetTargetIfSynonym([NotNull] this ITable table)
        {
            if (null == table)
            {
                throw new ArgumentNullException("table");
            }

            if (!table.IsSynonym)
            {
                return table;
            }

            return table.SynonymTarget.GetTargetIfSynonym();
        }

        /// <summary>
        /// Defaults to 2D. Only when the map feature resolves to a feature class through the
        /// Feature's connection does that class decide: SDODimensions 2 gives 2D, and any other
        /// value, e.g. 3, gives 3D.
        /// </summary>
        internal static Dimensionality GetGeometryDimensionality([NotNull] this AcMapFeature target,
            [NotNull] Feature feature)
        {
            var dimensionality = Dimensionality._2D;
            FeatureClass fc;
            if (null != target && null != feature && target.TryGetMatchingFeatureClass(feature.FeatureClass.Connection, out fc))
            {
                dimensionality = fc.SDODimensions == 2 ? Dimensionality._2D : Dimensionality._3D;
            }
            return dimensionality;
        }

        /// <summary>
        /// Decides by the resource identifier carried by the cloning event.
        /// </summary>
        public static bool IsTopobaseFeatureSource([NotNull] this AcMapCloningEventArgs args)
        {
            return IsTopobaseFeatureSource(args.ResourceIdentifier);
        }

        /// <summary>
        /// Asks the GWS interface of the active drawing document whether the identifier names a
        /// model-based data store; without an active document the answer is false. The interface
        /// getter is disposed after the single query.
        /// </summary>
        public static bool IsTopobaseFeatureSource([NotNull] this MgResourceIdentifier mgResourceIdentifier)
        {
            Autodesk.AutoCAD.ApplicationServices.Document document = Application.DocumentManager.MdiActiveDocument;
            if (ReferenceEquals(null, document))
            {
                return false;
            }
            using (var gwsInterfaceGetter = new GwsInterfaceGetter(document))
            {
                var resourceId = mgResourceIdentifier.ToString();
                return gwsInterfaceGetter.GwsInterface.IsModelBasedDataStore(resourceId);
            }
        }

        /// <summary>
        /// Update the IM cloned feature using the AC cloned feature. (valid after "FeatureCloned, perform the AcMapFeature and Feature connection")
        /// </summary>
        /// <param name="featureCloneEventArgs"> </param>
        /// <param name="acMapCloningEventArgs"> </param>
        public static void UpdateAcMapCloningEventArgs(this FeatureCloneEventArgs featureCloneEventArgs, AcMapCloningEventArgs acMapCloningEventArgs)
        {
            // update the cloned IM feature with the values of the cloned AC feature (mainly the flat table)
            for (int i = 0; i < acMapCloningEventArgs.FeaturesCloned.Count && i < featureCloneEventArgs.ClonedFeatures.Count; i++)
            {
                // Features are paired by position up to the shorter list; each AC clone receives
                // the modified attributes of the IM clone at the same index.
                var acMapFeature = acMapCloningEventArgs.FeaturesCloned[i];
                var feature = featureCloneEventArgs.ClonedFeatures[i];
                acMapFeature.ResetValuesFromTopobaseFeature(feature);
            }

            // set the cancel back to the core
            var cancelHandledFeatureCloneEventArgs = featureCloneEventArgs as FeatureCloneCancelHandledEventArgs;
            var cancelHandledAcCloningEventArgs = acMapCloningEventArgs as AcMapCloningCancelHandledEventArgs;
            // Flags are copied only when set, so the IM side can raise Handled or Cancel on the AC
            // event but never clear one already set there. For example, Cancel false on the IM
            // side leaves an AC Cancel of true as it is.
            if (cancelHandledFeatureCloneEventArgs != null && cancelHandledAcCloningEventArgs != null)
            {
                if (cancelHandledFeatureCloneEventArgs.Handled)
                {
                    cancelHandledAcCloningEventArgs.Handled = cancelHandledFeatureCloneEventArgs.Handled;
                }
                if (cancelHandledFeatureCloneEventArgs.Cancel)
                {
                    cancelHandledAcCloningEventArgs.Cancel = cancelHandledFeatureCloneEventArgs.Cancel;
                }
            }
        }

        /// <summary>
        /// Builds the IM-side event from a cloning event. The cancel/handle variant is chosen when
        /// the source carries those flags, and their current values are copied. Originals and
        /// clones are then converted with GetTopobaseFeature.
        /// </summary>
        public static FeatureCloneEventArgs ConvertToCloneFeaturesEventArgs([NotNull]this AcMapCloningEventArgs acMapCloningEventArgs, [NotNull]Document document)
        {
            if (acMapCloningEventArgs == null)
                throw new ArgumentNullException("acMapCloningEventArgs");
            if (document == null)
                throw new ArgumentNullException("document");

            FeatureCloneEventArgs eventArgs = null;

            // preform cancel / handle code Cancel in case the AcCloningEventArgs is of type AcMapCloningCancelHandledEventArgs
            var cancelHandledCloneFeatureEventArgs = acMapCloningEventArgs as AcMapCloningCancelHandledEventArgs;
            if (cancelHandledCloneFeatureEventArgs != null)
            {
                eventArgs = new FeatureCloneCancelHandledEventArgs
                                        {
                                            Handled = cancelHandledCloneFeatureEventArgs.Handled,
                                            Cancel = cancelHandledCloneFeatureEventArgs.Cancel
                                        };
            }
            else
            {
                eventArgs = new FeatureCloneEventArgs();
            }

            foreach (var acOriginalFeature in acMapCloningEventArgs.FeaturesOriginal)
            {
                FeatureClass fc;
                // Features with no matching feature class are skipped, so the lists hold only
                // converted features and positions shift after a skipped one;
                // UpdateAcMapCloningEventArgs pairs clones by index.
                if (!acOriginalFeature.TryGetMatchingFeatureClass(document.Connection, out fc)) continue;
                // GetTopobaseFeature throws for a non-FID identity or for geometry that cannot be
                // decoded, and that aborts the whole conversion.
                Feature tbFeature = acOriginalFeature.GetTopobaseFeature(fc, document);
                eventArgs.OriginalFeatures.Add(tbFeature);
            }
            foreach (var acClonedFeature in acMapCloningEventArgs.FeaturesCloned)
            {
                FeatureClass fc;
                if (!acClonedFeature.TryGetMatchingFeatureClass(document.Connection, out fc)) continue;
                Feature tbFeature = acClonedFeature.GetTopobaseFeature(fc, document);
                eventArgs.ClonedFeatures.Add(tbFeature);
            }
            return eventArgs;
        }

        #endregion Public Methods
    }
}
