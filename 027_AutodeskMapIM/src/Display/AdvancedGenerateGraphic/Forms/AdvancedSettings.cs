/*
 * Builds the set of spatial operations a feature source can be filtered with, for the advanced
 * graphic generation settings. The single static method asks the Map feature service for the FDO
 * connection behind the given connection's feature source and reads its filter capabilities. It
 * then maps each reported operation to one or more operations to offer. Results go into a set, so
 * an operation reached from several reported ones appears once.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide; 
using OSGeo.FDO.Connections;
using OSGeo.FDO.Filter;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{

    /// <summary>
    /// Object which contains the user selected advanced settings
    /// for the AdvancedGenerateGraphic Plugin
    /// </summary>
    internal class AdvancedSettings
    {

        /// <summary>
        /// Gets the supported spatial operations based on the connection
        /// </summary>
        /// <param name="connection">Connection by which we connect to the data</param>
        /// <returns>List of spatial operations</returns>
        internal static ICollection<SpatialOperations> LoadSpatialOperations(Connection connection)
        {
            // The explicit cast throws InvalidCastException if the factory returns a service of
            // another type.
            AcMapFeatureService service = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
            // The connection's FeatureSource string identifies the resource whose FDO connection
            // is fetched.
            IConnection fdoConnection = service.GetFdoConnection(new MgResourceIdentifier(connection.FeatureSource));
            SpatialOperations[] spatialOperations = fdoConnection.FilterCapabilities.SpatialOperations; 
            // Collecting into a set means overlaps collapse: a provider reporting Within and
            // Touches yields Within, Touches, Overlaps, Intersects and Disjoint, each once.
            Autodesk.Map.IM.Collections.Generic.HashSet<SpatialOperations> ret = new Autodesk.Map.IM.Collections.Generic.HashSet<SpatialOperations>();
            // An empty capability array gives an empty set, and AdvancedSettingsGlobalForm then
            // shows only its own EnvelopeIntersects button.
            foreach (SpatialOperations spatialOperation in spatialOperations)
            {
                switch(spatialOperation)
                {
                    // EnvelopeIntersects itself is not added here; the settings form adds it
                    // separately as its preselected default.
                    case SpatialOperations.SpatialOperations_EnvelopeIntersects :
                        ret.Put(SpatialOperations.SpatialOperations_CoveredBy);
                        ret.Put(SpatialOperations.SpatialOperations_Disjoint);
                        break;
                    // Several reported operations also add operations other than themselves, and
                    // those added ones are not checked against the provider's list.
                    case SpatialOperations.SpatialOperations_Inside:
                        ret.Put(SpatialOperations.SpatialOperations_Inside);
                        ret.Put(SpatialOperations.SpatialOperations_CoveredBy);
                        ret.Put(SpatialOperations.SpatialOperations_Crosses);
                        break;
                    case SpatialOperations.SpatialOperations_CoveredBy:
                        ret.Put(SpatialOperations.SpatialOperations_CoveredBy);
                        break;
                    case SpatialOperations.SpatialOperations_Within:
                        ret.Put(SpatialOperations.SpatialOperations_Within);
                        ret.Put(SpatialOperations.SpatialOperations_Touches);
                        ret.Put(SpatialOperations.SpatialOperations_Overlaps);
                        ret.Put(SpatialOperations.SpatialOperations_Intersects);
                        ret.Put(SpatialOperations.SpatialOperations_Disjoint);
                        break;
                    case SpatialOperations.SpatialOperations_Touches:
                        ret.Put(SpatialOperations.SpatialOperations_Touches);
                        ret.Put(SpatialOperations.SpatialOperations_Intersects);
                        ret.Put(SpatialOperations.SpatialOperations_Disjoint);
                        break;
                    case SpatialOperations.SpatialOperations_Overlaps:
                        ret.Put(SpatialOperations.SpatialOperations_Overlaps);
                        ret.Put(SpatialOperations.SpatialOperations_Intersects);
                        ret.Put(SpatialOperations.SpatialOperations_Crosses);
                        break;
                    case SpatialOperations.SpatialOperations_Intersects:
                        ret.Put(SpatialOperations.SpatialOperations_Intersects);
                        break;
                    case SpatialOperations.SpatialOperations_Equals:
                        ret.Put(SpatialOperations.SpatialOperations_Equals);
                        ret.Put(SpatialOperations.SpatialOperations_Disjoint);
                        ret.Put(SpatialOperations.SpatialOperations_Crosses);
                        break;
                    case SpatialOperations.SpatialOperations_Disjoint:
                        ret.Put(SpatialOperations.SpatialOperations_Disjoint);
                        break;
                    case SpatialOperations.SpatialOperations_Crosses:
                        ret.Put(SpatialOperations.SpatialOperations_Crosses);
                        break;
                    case SpatialOperations.SpatialOperations_Contains:
                        ret.Put(SpatialOperations.SpatialOperations_Contains);
                        break;
                    // Any operation without its own case is passed through unchanged.
                    default:
                        ret.Put(spatialOperation);
                        break;
                }
            }
            // AdvancedSettingsGlobalForm creates one radio button per element of this collection.
            return ret; 
        }

    }

}
