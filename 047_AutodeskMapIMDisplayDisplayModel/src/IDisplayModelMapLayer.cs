using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A layer of a display model map: its layer definition (style, feature class, filter), its
    /// entry in the map and the feature source it reads from.
    /// </summary>
    public interface IDisplayModelMapLayer : IDisplayModelTreeNode, IDisplayModelItem, ISavable, ICloneable, IDisplayModelXmlItem
    {
        IDisplayModelMap DisplayModelMap { get; set; }

        LayerDefinition Definition { get; set; }

        DisplayModelMapLayerType DisplayModelMapLayerType { get; set; }

        FeatureSourceType FeatureSource { get; set; }

        IBlockDefinitionDwg BlockDefinitionDwg { get; set; }

        VectorLayerDefinitionType VectorLayerDefinition { get; }

        bool IsVectorLayer { get; }

        bool IsGridLayer { get; }

        bool IsTopobaseLayer { get; }

        bool MayBeIndustryModelLayer { get; }

        string FeatureClassName { get; }

        string SchemaName { get; set; }

        string TopobaseDocumentName { get; set; }

        string Filter { get; set; }

        bool TransformCoordSysInFilter { get; set; }

        string MapLayerResourceId { get; set; }

        string LastMatchedResourceId { get; set; }

        bool IsReferencedLayer { get; set; }

        string OriginalResourceId { get; set; }

        string SetResourceIdToNull();

        IList<string> CollectBlockNames();

        void SetDrawingName(string drawingName);

        void ReadBlockDefinitionDwg(Database database);

        void CreateCalculation(string extensionName, string expression, string propertyName);

        string SerializeFeatureSource();

        string SerializeDefinition();

        void SetDefinitionFromXml(string xml);

        /// <summary>
        /// The configuration document (config.xml) of a grid layer's raster feature source; null when none is known.
        /// </summary>
        string RasterConfiguration { get; set; }

        /// <summary>
        /// True when the layer may be an industry model layer and draws the given feature class.
        /// </summary>
        bool IsIndustryModelLayerForFeatureClass(Autodesk.Map.IM.Data.FeatureClass featureClass);

        /// <summary>
        /// True when the layer draws the given industry model feature class and that class is kept in jobs.
        /// </summary>
        bool IsIndustryModelLayerForFeatureClassWithJobCapabilities(Autodesk.Map.IM.Data.FeatureClass featureClass);

        /// <summary>
        /// Reads the layer's feature source from its document; with <paramref name="replace"/> false a feature source
        /// the layer has is kept.
        /// </summary>
        void SetFeatureSourceFromXml(string featureSourceXml, bool replace);
    }
}
