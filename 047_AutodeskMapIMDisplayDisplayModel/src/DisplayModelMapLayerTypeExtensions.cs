/*
 * Gives DisplayModelMapLayerType a copy method and a property-by-property equality check through
 * extension methods. Clone builds a new outer object plus a fresh OrderedMapLayerType and copies
 * values into both. ComparePropertyValues reads those same properties, except ApplicationData, on
 * two instances and combines the results into one boolean.
 */
using System;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Our generated mapLayerType Mapfile class does not implment an IClonable interface, so we create
    /// this neat little extension static class instead.
    /// </summary>
    public static class DisplayModelMapLayerTypeExtensions
    {
        /// <summary>
        /// Each value is copied by plain assignment, so any reference-type value ends up shared by
        /// the source and the clone. Only the MapLayer container is a newly created object.
        /// </summary>
        public static DisplayModelMapLayerType Clone(this DisplayModelMapLayerType mapLayerType)
        {
            var mapLayer = mapLayerType;
            DisplayModelMapLayerType newMapLayerType = new DisplayModelMapLayerType
            {
                ApplicationData = mapLayer.ApplicationData,
                BlockDefinitionDWG = mapLayer.BlockDefinitionDWG,
                ConfineToViewport = mapLayer.ConfineToViewport,
                FeatureSourceResourceId = mapLayer.FeatureSourceResourceId,
                LoadOnOpenWorkspace = mapLayer.LoadOnOpenWorkspace,
                MapLayer = new OrderedMapLayerType()
            };

            // If the source has no MapLayer, the clone still gets an empty OrderedMapLayerType
            // holding default values, not null.
            if (mapLayer.MapLayer != null)
            {
                newMapLayerType.MapLayer.ExpandInLegend = mapLayer.MapLayer.ExpandInLegend;
                newMapLayerType.MapLayer.Group = mapLayer.MapLayer.Group;
                newMapLayerType.MapLayer.LegendLabel = mapLayer.MapLayer.LegendLabel;
                newMapLayerType.MapLayer.Name = mapLayer.MapLayer.Name;
                newMapLayerType.MapLayer.ResourceId = mapLayer.MapLayer.ResourceId;
                newMapLayerType.MapLayer.Selectable = mapLayer.MapLayer.Selectable;
                newMapLayerType.MapLayer.ShowInLegend = mapLayer.MapLayer.ShowInLegend;
                newMapLayerType.MapLayer.Visible = mapLayer.MapLayer.Visible;
                newMapLayerType.MapLayer.Order = mapLayer.MapLayer.Order;
            }

            return newMapLayerType;
        }

        /// <summary>
        /// Both arguments and both MapLayer values must be non-null, because MapLayer members are
        /// read without a null check. Each pair of values is compared with ==, so for reference
        /// types the result depends on how that type defines ==.
        /// </summary>
        public static Boolean ComparePropertyValues(
            this DisplayModelMapLayerType mapLayerType,
            DisplayModelMapLayerType mapLayerTypeToCompare)
        {
            // Starts true, and each &= step can only turn it false. For example, if only Name
            // differs, the Name step gives true & false = false, and the later true steps cannot
            // restore it. Because & does not short-circuit, every comparison still runs.
            Boolean propertiesAreEqual = true;

            // Test the group level properties:
            propertiesAreEqual &= (mapLayerType.BlockDefinitionDWG == mapLayerTypeToCompare.BlockDefinitionDWG);
            propertiesAreEqual &= (mapLayerType.ConfineToViewport == mapLayerTypeToCompare.ConfineToViewport);
            propertiesAreEqual &= (mapLayerType.FeatureSourceResourceId == mapLayerTypeToCompare.FeatureSourceResourceId);
            propertiesAreEqual &= (mapLayerType.LoadOnOpenWorkspace == mapLayerTypeToCompare.LoadOnOpenWorkspace);

            // Now test the mapLayer sub properties
            propertiesAreEqual &= (mapLayerType.MapLayer.ExpandInLegend == mapLayerTypeToCompare.MapLayer.ExpandInLegend);
            propertiesAreEqual &= (mapLayerType.MapLayer.Group == mapLayerTypeToCompare.MapLayer.Group);
            propertiesAreEqual &= (mapLayerType.MapLayer.LegendLabel == mapLayerTypeToCompare.MapLayer.LegendLabel);
            propertiesAreEqual &= (mapLayerType.MapLayer.Name == mapLayerTypeToCompare.MapLayer.Name);
            propertiesAreEqual &= (mapLayerType.MapLayer.ResourceId == mapLayerTypeToCompare.MapLayer.ResourceId);
            propertiesAreEqual &= (mapLayerType.MapLayer.Selectable == mapLayerTypeToCompare.MapLayer.Selectable);
            propertiesAreEqual &= (mapLayerType.MapLayer.ShowInLegend == mapLayerTypeToCompare.MapLayer.ShowInLegend);
            propertiesAreEqual &= (mapLayerType.MapLayer.Visible == mapLayerTypeToCompare.MapLayer.Visible);
            propertiesAreEqual &= (mapLayerType.MapLayer.Order == mapLayerTypeToCompare.MapLayer.Order);

            return propertiesAreEqual;
        }
    }
}
