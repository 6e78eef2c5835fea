/*
 * Rewrites a layer's spatial filter so its polygon is converted between the map's coordinate
 * system and the coordinate system of the layer's feature data. TransformFilter checks that the
 * layer asks for this and has both a map CS and a filter. EvaluateLayerCoordinateSystem then
 * gathers the feature class WKT (read through FDO spatial contexts) and any supplemental override
 * code. TransformGemetryFilter builds a transformation, converts each exterior-ring vertex and
 * writes the filter text back. On failure the layer's filter is cleared, the flag is switched off
 * and a message goes to the document manager. Coordinate system objects are cached by their text
 * and released in Dispose.
 */
using System;
using System.Collections.Generic;

using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.CoordinateSystem.Factory;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Commands.SpatialContext;
using OSGeo.FDO.Common;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Runtime;
using OSGeo.FDO.Schema;
using JetBrains.Annotations;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal class FilterCoordSysTransformer : IDisposable
    {
        /// <summary>
        /// Used only to write the warning and error text produced by
        /// HandleTransformGeometryFilterError.
        /// </summary>
        private readonly IDocumentManager documentManager;

        /// <summary>
        /// Created once in the constructor and used both to obtain csSys and to create each
        /// transformation.
        /// </summary>
        private CoordinateSystemFactory csfactory;
        private ICoordinateSystems csSys;
        /// <summary>
        /// Maps a feature source resource id string to the WKT read for it. A null WKT is stored as
        /// well, so a failed read is not retried for that source.
        /// </summary>
        private Dictionary<string, string> topobaseDocumentCoordinateSystemWkt = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by the code or WKT string itself, with both kinds sharing one dictionary; every
        /// entry is disposed and removed in Dispose.
        /// </summary>
        private Dictionary<string, ICoordinateSystem> coordSysCache = new Dictionary<string, ICoordinateSystem>();


        /// <summary>
        /// Throws ArgumentNullException for a null document manager and creates the coordinate
        /// system factory and collection that later lookups depend on.
        /// </summary>
        public FilterCoordSysTransformer([NotNull]IDocumentManager documentManager)
        {
            if (ReferenceEquals(null, documentManager))
                throw new ArgumentNullException("documentManager");
            this.documentManager = documentManager;
            csfactory = new CoordinateSystemFactory();
            csSys = csfactory.CoordinateSystems();
        }

        /// <summary>
        /// Disposes each cached coordinate system before the csSys collection that created them,
        /// then empties the cache.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, ICoordinateSystem> kvp in coordSysCache)
            {
                if (kvp.Value != null)
                    kvp.Value.Dispose();
            }
            coordSysCache.Clear();
            if (csSys != null)
                csSys.Dispose();
        }

        /// <summary>
        /// Throws on a null layer or resource id; every other unusable case returns without
        /// touching the layer's filter.
        /// </summary>
        public void TransformFilter(IDisplayModelMapLayer layer, MgResourceIdentifier featureSourceResourceId)
        {
            if (ReferenceEquals(null, layer))
                throw new ArgumentNullException("layer");
            if (null == featureSourceResourceId)
                throw new ArgumentNullException("featureSourceResourceId");

            // Leaves the filter unchanged when the layer has not opted in, the map definition has
            // no coordinate system, or there is no filter. The cast throws InvalidCastException if
            // the map definition is not a DisplayModelMapType.
            if (!layer.TransformCoordSysInFilter || 
                String.IsNullOrEmpty(((DisplayModelMapType)layer.DisplayModelMap.Definition).CoordinateSystem) ||
                String.IsNullOrEmpty(layer.Filter))
            {
                return;
            }
            
            LayerCS layerCS = EvaluateLayerCoordinateSystem(layer, featureSourceResourceId);
            // With neither a WKT nor an override there is no source CS, so the filter is kept as
            // is rather than cleared.
            if (null == layerCS.CoordinateSystem
                && null == layerCS.CoordinateSystemOverride)
            {
                // CS information is missing for this layer.
                return;
            }

            TransformGemetryFilter(layer, layerCS);
        }

        /// <summary>
        /// CoordinateSystem holds WKT read from the feature class's spatial context, while
        /// CoordinateSystemOverride holds a code from the feature source's supplemental info;
        /// either may be null.
        /// </summary>
        public struct LayerCS
        {
            public string CoordinateSystem;
            public string CoordinateSystemOverride;
        }

        /// <summary>
        /// Returns an empty LayerCS when the feature source connection test fails; otherwise it
        /// fills in the WKT and then any override.
        /// </summary>
        private LayerCS EvaluateLayerCoordinateSystem(IDisplayModelMapLayer layer, MgResourceIdentifier featureSourceResourceId)
        {
            LayerCS result = new LayerCS();
            AcMapFeatureService featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
            if (false == featureService.TestConnection(featureSourceResourceId))
            {
                return result;
            }

            // For these layers the WKT is cached per feature source only, not per feature class,
            // so a later layer on the same source reuses the first layer's result.
            if (layer.MayBeIndustryModelLayer)
            {
                string coordSys = null;
                if (false == topobaseDocumentCoordinateSystemWkt.TryGetValue(featureSourceResourceId.ToString(), out coordSys))
                {
                    result.CoordinateSystem = ReadFeatureClassCoordinateSystem(layer, featureService, featureSourceResourceId);
                    topobaseDocumentCoordinateSystemWkt.Add(featureSourceResourceId.ToString(), result.CoordinateSystem);
                }
                else
                {
                    result.CoordinateSystem = coordSys;
                }
            }
            else
            {
                result.CoordinateSystem = ReadFeatureClassCoordinateSystem(layer, featureService, featureSourceResourceId);
            }

            // Get the override CS, if any.
            SpatialContextType[] supplementalCs = layer.FeatureSource.SupplementalSpatialContextInfo;
            // Only the first supplemental spatial context is consulted, and an empty code there
            // leaves the override null.
            if (supplementalCs != null
                    && supplementalCs.Length > 0)
            {
                string coordinateSystem = supplementalCs[0].CoordinateSystem;
                if (!String.IsNullOrEmpty(coordinateSystem))
                {
                    result.CoordinateSystemOverride = coordinateSystem;
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the source CS, builds the transformation and rewrites the filter's polygon. Any
        /// CoordinateSystemException raised along the way clears the filter through the error
        /// handler.
        /// </summary>
        private void TransformGemetryFilter(IDisplayModelMapLayer layer, LayerCS layerCS)
        {
            ICoordinateSystem csSrc = null;
            ICoordinateSystem csDest = null;
            try
            {
                // Order of precedence:
                // 1. Check for supplemental feature source CS override.
                //      If present, use that as the filter CS.
                // 2. If there is no supplemental CS info, use the feature class's default CS.
                // 3. Use the layer container's (map) CS as the destination CS.
                if (!String.IsNullOrEmpty(layerCS.CoordinateSystem))
                {
                    csSrc = CoordSysFromCache(layerCS.CoordinateSystem, CodeOrWkt.Wkt);
                }
                // Evaluated after the WKT branch, so a non-empty override replaces the WKT-based
                // system; the WKT object has still been created and cached by then.
                if (!String.IsNullOrEmpty(layerCS.CoordinateSystemOverride))
                {
                    csSrc = CoordSysFromCache(layerCS.CoordinateSystemOverride, CodeOrWkt.Code);
                }
                // The map's coordinate system is always parsed as a code, never as WKT.
                csDest = CoordSysFromCache(((DisplayModelMapType)layer.DisplayModelMap.Definition).CoordinateSystem, CodeOrWkt.Code);

                // If either system could not be created, the method returns silently and the
                // filter is kept.
                if (null == csDest || null == csSrc)
                {
                    return;
                }

                // Create a transformation.
                using (ITransformation transformation = csfactory.Transformations().Create(csDest, csSrc))
                {
                    // An unsupported pair of systems is reported with the feature class and both
                    // system names, and the layer's filter is cleared.
                    if (null == transformation)
                    {
                        HandleTransformGeometryFilterError(layer, Resources.WarningTransformationNotSupported, layer.FeatureClassName, csDest.Name, csSrc.Name);
                        return;
                    }
                    // When the two systems need no transformation, the filter text is left exactly
                    // as it was.
                    if (!transformation.IsTransformationNeeded)
                    {
                        return;
                    }

                    // Declared outside the try so the finally block can dispose whichever objects
                    // were actually created before an early return.
                    Filter filter = null;
                    FgfGeometryFactory gf = null;
                    IGeometry geometry = null;
                    DirectPositionCollection vertices = null;
                    ILinearRing ring = null;
                    IPolygon polygon = null;
                    try
                    {
                        filter = Filter.Parse(layer.Filter);
                        // Only a filter that parses to a single SpatialCondition is rewritten; any
                        // other filter type passes through unchanged.
                        if (filter is SpatialCondition)
                        {
                            SpatialCondition spatialCondition = (SpatialCondition)filter;
                            // A spatial condition whose geometry is not a literal GeometryValue is
                            // left untouched.
                            GeometryValue geometryValue = spatialCondition.Geometry as GeometryValue;
                            if (null == geometryValue)
                                return;
                            byte[] fgf = geometryValue.Geometry;
                            gf = new FgfGeometryFactory();
                            geometry = gf.CreateGeometryFromFgf(fgf);
                            // Only polygon geometries are converted; points, lines and other types
                            // return with the filter unchanged.
                            IPolygon poly = geometry as IPolygon;
                            if (poly == null)
                            {
                                return;
                            }

                            vertices = new DirectPositionCollection();
                            // Converts each exterior-ring position by X and Y only, so the result
                            // is 2D. For example, a closed square ring with 5 positions yields 5
                            // converted positions in the same order.
                            for (int i = 0; i < poly.ExteriorRing.Positions.Count; i++)
                            {
                                IDirectPosition dp = poly.ExteriorRing.Positions[i];
                                try
                                {
                                    Coordinate convertedCoord = transformation.Transform(new Coordinate(dp.X, dp.Y));
                                    vertices.Add(gf.CreatePositionXY(convertedCoord.Easting, convertedCoord.Northing));
                                }
                                catch (InvalidConversionException ex)
                                {
                                    HandleTransformGeometryFilterError(layer, Resources.ExceptionFailedToCoordSysTranformFilterCoordinate,
                                                                layer.FeatureClassName, csDest.Name, csSrc.Name, dp.X, dp.Y, ex.Message);
                                    return;
                                }
                            }

                            ring = gf.CreateLinearRing(vertices);
                            // The rebuilt polygon gets null interior rings, so only the converted
                            // exterior ring appears in the new filter.
                            polygon = gf.CreatePolygon(ring, null);

                            byte[] newfgf = gf.GetFgf(polygon);
                            // Writing the new FGF into the GeometryValue changes the parsed filter
                            // object, and its ToString then becomes the layer's new filter text.
                            geometryValue.Geometry = newfgf;
                            layer.Filter = filter.ToString();
                        }
                    }
                    finally
                    {
                        if (polygon != null)
                            polygon.Dispose();
                        if (ring != null)
                            ring.Dispose();
                        if (null != vertices)
                            vertices.Dispose();
                        if (transformation != null)
                            transformation.Dispose();
                        if (geometry != null)
                            geometry.Dispose();
                        if (null != gf)
                            gf.Dispose();
                        if (null != filter)
                            filter.Dispose();
                    }
                }
            }
            catch (CoordinateSystemException ex)
            {
                // Covers exceptions from creating either coordinate system or the transformation;
                // the filter is cleared and the exception message is reported.
                HandleTransformGeometryFilterError(layer, Resources.ExceptionFailedToCoordSysTransformFilter, ex.Message);
            }
        }

        /// <summary>
        /// Turning off TransformCoordSysInFilter makes later TransformFilter calls for this layer
        /// return at the first check. The args fill the placeholders of the resource format string,
        /// and the message is written with a newline on each side.
        /// </summary>
        private void HandleTransformGeometryFilterError(IDisplayModelMapLayer layer, [NotNull]string errorMessage, [NotNull]params object[] args)
        {
            layer.TransformCoordSysInFilter = false;
            layer.Filter = ""; // If we cannot transform the filter, we cannot use it. Thus, set it to an empty string.
            documentManager.WriteMessage("\n" + String.Format(errorMessage, args) + "\n");
        }

        /// <summary>
        /// Selects whether CoordSysFromCache parses its string with CreateFromCode or with
        /// CreateFromWKT.
        /// </summary>
        private enum CodeOrWkt
        {
            Code = 1,
            Wkt = 2
        }

        /// <summary>
        /// Looks the string up first and creates the system only on a miss; the created object is
        /// cached, so later calls with the same text return that same instance. The kind is not
        /// part of the key.
        /// </summary>
        private ICoordinateSystem CoordSysFromCache(string codeOrWkt, CodeOrWkt isCodeOrWkt)
        {
            ICoordinateSystem cs;
            if (!coordSysCache.TryGetValue(codeOrWkt, out cs))
            {
                if (isCodeOrWkt == CodeOrWkt.Wkt)
                {
                    cs = csSys.CreateFromWKT(codeOrWkt);
                }
                else
                {
                    cs = csSys.CreateFromCode(codeOrWkt);
                }

                coordSysCache.Add(codeOrWkt, cs);
            }
            return cs;
        }

        /// <summary>
        /// Opens the feature source's FDO connection and describes the layer's schema-qualified
        /// class. It then follows the class's geometry property to its spatial context name and
        /// returns that context's WKT, or null when any step finds nothing.
        /// </summary>
        private string ReadFeatureClassCoordinateSystem(IDisplayModelMapLayer layer, AcMapFeatureService featureService, MgResourceIdentifier featureSourceResourceId)
        {
            // Get FDO connection to read the feature class.
            IConnection connection = featureService.GetFdoConnection(featureSourceResourceId);
            // A connection that is not open yields null, and the caller then records no WKT for
            // this layer.
            if (ConnectionState.Open != connection.ConnectionState)
            {
                return null;
            }

            IDescribeSchema describeCommand = null;
            FeatureSchemaCollection schemas = null;
            IGetSpatialContexts spatialContextsCommand = null;
            ISpatialContextReader spatialContextReader = null;
            try
            {
                describeCommand = (IDescribeSchema)connection.CreateCommand(CommandType.DescribeSchema);

                // Set a filter
                StringCollection classNames = new StringCollection();
                // The describe filter uses the form "SchemaName:FeatureClassName".
                StringElement se = new StringElement(layer.SchemaName + ":" + layer.FeatureClassName);
                classNames.Add(se);
                describeCommand.ClassNames = classNames;
                classNames.Dispose();
                se.Dispose();
                classNames.Dispose();

                schemas = describeCommand.Execute();
                foreach (FeatureSchema featureSchema in schemas)
                {
                    foreach (ClassDefinition def in featureSchema.Classes)
                    {
                        FeatureClass featureClass = def as FeatureClass;
                        // Classes are matched by name alone. The first match that has a geometry
                        // property with a spatial context association decides the result.
                        if (null == featureClass || featureClass.Name != layer.FeatureClassName)
                        {
                            continue;
                        }

                        // Get spatial context info
                        GeometricPropertyDefinition geometricPropertyDefinition = featureClass.GeometryProperty;
                        if (null == geometricPropertyDefinition)
                        {
                            continue;
                        }
                        string spatialContextName = geometricPropertyDefinition.SpatialContextAssociation;
                        if (String.IsNullOrEmpty(spatialContextName))
                        {
                            continue;
                        }

                        // Reads all spatial contexts on the connection and stops at the one whose
                        // name equals the geometry's association.
                        spatialContextsCommand = (IGetSpatialContexts)connection.CreateCommand(CommandType.GetSpatialContexts);
                        spatialContextReader = spatialContextsCommand.Execute();
                        while (spatialContextReader.ReadNext())
                        {
                            string contextName = spatialContextReader.GetName();
                            if (contextName == spatialContextName)
                            {
                                String coordinateSystemWkt = spatialContextReader.GetCoordinateSystemWkt();
                                // An empty WKT is returned as null. Returning here still runs the
                                // finally block that disposes the reader, commands and schemas.
                                if (!String.IsNullOrEmpty(coordinateSystemWkt))
                                    return coordinateSystemWkt;
                                else
                                    return null;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (spatialContextReader != null)
                    spatialContextReader.Dispose();
                if (null != spatialContextsCommand)
                    spatialContextsCommand.Dispose();
                if (null != schemas)
                    schemas.Dispose();
                if (null != describeCommand)
                    describeCommand.Dispose();
            }

            // Reached when no matching class or spatial context was found.
            return null;
        }
    }
}
