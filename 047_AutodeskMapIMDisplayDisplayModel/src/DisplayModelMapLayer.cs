using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Utility;
using Autodesk.Map.IM.Display.DisplayModelManagement.Properties;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.ResourceManager;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A layer of a display model map. Its file (".layer") holds the layer definition together with
    /// the feature source the layer reads from; its entry in the map (name, group, visibility) is the
    /// DisplayModelMapLayerType the map file holds.
    /// </summary>
    internal class DisplayModelMapLayer : DisplayModelXmlObject, IDisplayModelMapLayer, IDisplayModelXmlItem
    {
        /// <summary>
        /// Functions that only the industry model's own feature data provider knows, e.g. TB_SQL(...).
        /// </summary>
        private static readonly Regex providerSpecificFunction = new Regex(@"\bTB_[A-Z_]+\s*\(", RegexOptions.IgnoreCase);

        private LayerDefinition definition = new LayerDefinition();
        private FeatureSourceType featureSource;
        private IDisplayModelMap displayModelMap;
        private IBlockDefinitionDwg blockDefinitionDwg;
        private bool isValidLayer = true;
        private bool isReferencedLayer;

        public IDisplayModelMap DisplayModelMap
        {
            get { return this.displayModelMap; }
            set { this.displayModelMap = value; }
        }

        public LayerDefinition Definition
        {
            get { return this.definition; }
            set { this.definition = value; }
        }

        public DisplayModelMapLayerType DisplayModelMapLayerType { get; set; }

        public FeatureSourceType FeatureSource
        {
            get { return this.featureSource; }
            set { this.featureSource = value; }
        }

        public IBlockDefinitionDwg BlockDefinitionDwg
        {
            get { return this.blockDefinitionDwg; }
            set { this.blockDefinitionDwg = value; }
        }

        /// <summary>
        /// The converter of the drawing the layer's styles come from, set by the map while it loads.
        /// </summary>
        public StyleConverter CachedStyleConverter { get; set; }

        public VectorLayerDefinitionType VectorLayerDefinition
        {
            get
            {
                VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
                if (vectorLayerDefinition == null)
                {
                    throw new DisplayModelException(this.ResourceId, string.Format(Resources.ExceptionLayerIsNotAVectorLayer, this.NodeName));
                }
                return vectorLayerDefinition;
            }
        }

        public bool IsVectorLayer
        {
            get { return this.definition != null && this.definition.Item is VectorLayerDefinitionType; }
        }

        public bool IsGridLayer
        {
            get { return this.definition != null && this.definition.Item is GridLayerDefinitionType; }
        }

        /// <summary>
        /// A vector layer whose feature source is served by an industry model provider.
        /// </summary>
        public bool IsTopobaseLayer
        {
            get { return this.IsVectorLayer && this.featureSource != null && this.featureSource.Provider != null && ResourceService.MayBeIndustryModelLayer(this.featureSource.Provider); }
        }

        /// <summary>
        /// A vector layer whose feature source is an industry model's or not known yet.
        /// </summary>
        public bool MayBeIndustryModelLayer
        {
            get { return this.IsVectorLayer && (this.featureSource == null || this.featureSource.Provider == null || ResourceService.MayBeIndustryModelLayer(this.featureSource.Provider)); }
        }

        /// <summary>
        /// The class part of the feature name "Schema:CLASS".
        /// </summary>
        public string FeatureClassName
        {
            get
            {
                string featureName = this.FeatureName;
                return featureName == null ? null : featureName.Substring(featureName.IndexOf(':') + 1);
            }
        }

        /// <summary>
        /// The schema part of the feature name "Schema:CLASS".
        /// </summary>
        public string SchemaName
        {
            get
            {
                string featureName = this.FeatureName;
                int colon = featureName == null ? -1 : featureName.IndexOf(':');
                return colon < 0 ? null : featureName.Substring(0, colon);
            }
            set
            {
                this.FeatureName = value + ":" + this.FeatureClassName;
            }
        }

        /// <summary>
        /// For a layer of an industry model the schema of its feature name names the document.
        /// </summary>
        public string TopobaseDocumentName
        {
            get
            {
                this.CheckTopobaseLayer();
                return this.SchemaName;
            }
            set
            {
                this.CheckTopobaseLayer();
                this.SchemaName = value;
            }
        }

        public string Filter
        {
            get
            {
                VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
                GridLayerDefinitionType gridLayerDefinition = this.definition == null ? null : this.definition.Item as GridLayerDefinitionType;
                return vectorLayerDefinition != null ? vectorLayerDefinition.Filter : gridLayerDefinition != null ? gridLayerDefinition.Filter : null;
            }
            set
            {
                VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
                GridLayerDefinitionType gridLayerDefinition = this.definition == null ? null : this.definition.Item as GridLayerDefinitionType;
                if (vectorLayerDefinition != null)
                {
                    vectorLayerDefinition.Filter = value;
                }
                else if (gridLayerDefinition != null)
                {
                    gridLayerDefinition.Filter = value;
                }
            }
        }

        public bool TransformCoordSysInFilter { get; set; }

        /// <summary>
        /// The id of the layer definition resource drawn for this layer, while it is drawn.
        /// </summary>
        public string MapLayerResourceId { get; set; }

        public string LastMatchedResourceId { get; set; }

        /// <summary>
        /// True when the layer's file lies outside the folder of the map that uses it.
        /// </summary>
        public bool IsReferencedLayer
        {
            get { return this.isReferencedLayer; }
            set { this.isReferencedLayer = value; }
        }

        public string RasterConfiguration { get; set; }

        public bool IsIndustryModelLayerForFeatureClass(Data.FeatureClass featureClass)
        {
            return featureClass != null && this.MayBeIndustryModelLayer
                && string.Equals(this.FeatureClassName, featureClass.Name, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsIndustryModelLayerForFeatureClassWithJobCapabilities(Data.FeatureClass featureClass)
        {
            return this.IsIndustryModelLayerForFeatureClass(featureClass) && featureClass.IsJobEnabled;
        }

        public void SetFeatureSourceFromXml(string featureSourceXml, bool replace)
        {
            if (replace || this.featureSource == null)
            {
                this.featureSource = DeSerializeUtil.DeserializeFeatureSourceFromXml(featureSourceXml);
            }
        }

        public string OriginalResourceId { get; set; }

        public bool IsValidLayer
        {
            get { return this.isValidLayer; }
        }

        public void InvalidateLayer()
        {
            this.isValidLayer = false;
        }

        public string SetResourceIdToNull()
        {
            string resourceId = this.ResourceId;
            this.ResourceId = null;
            this.file = null;
            return resourceId;
        }

        /// <summary>
        /// Updates IsReferencedLayer against the resource id of the map that uses the layer, and
        /// keeps the layer's resource id as its original one.
        /// </summary>
        public void UpdateIsReferencedFlag(string repositoryPath, string referenceResourceId)
        {
            this.isReferencedLayer = this.ResourceId != null && referenceResourceId != null
                && !ResourceIdComparer.Instance.ValidAndEqualRootPaths(this.ResourceId, referenceResourceId, repositoryPath, "/");
            this.OriginalResourceId = this.ResourceId;
        }

        /// <summary>
        /// The names of the blocks the layer's point symbols draw.
        /// </summary>
        public IList<string> CollectBlockNames()
        {
            List<string> blockNames = new List<string>();
            foreach (BlockSymbolType blockSymbol in this.BlockSymbols())
            {
                if (!string.IsNullOrEmpty(blockSymbol.BlockName) && !blockNames.Contains(blockSymbol.BlockName))
                {
                    blockNames.Add(blockSymbol.BlockName);
                }
            }
            return blockNames;
        }

        /// <summary>
        /// Sets the drawing the layer's block symbols are taken from (null: the drawing the map is drawn in).
        /// </summary>
        public void SetDrawingName(string drawingName)
        {
            foreach (BlockSymbolType blockSymbol in this.BlockSymbols())
            {
                blockSymbol.DrawingName = drawingName;
            }
        }

        /// <summary>
        /// Copies the blocks the layer's symbols draw from the drawing into the layer's block
        /// definition drawing, which is made when the layer has none.
        /// </summary>
        public void ReadBlockDefinitionDwg(Database database)
        {
            IList<string> blockNames = this.CollectBlockNames();
            if (blockNames.Count == 0)
            {
                return;
            }
            if (this.blockDefinitionDwg == null)
            {
                this.blockDefinitionDwg = BlockDefinitionDwgFactory.Create();
                this.blockDefinitionDwg.DisplayModelMapLayer = this;
            }
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForRead);
                foreach (string blockName in blockNames)
                {
                    if (blockTable.Has(blockName))
                    {
                        this.blockDefinitionDwg.AddBlock((BlockTableRecord)transaction.GetObject(blockTable[blockName], OpenMode.ForRead));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a calculated property to the layer's feature class through an extension of its
        /// feature source.
        /// </summary>
        public void CreateCalculation(string extensionName, string expression, string propertyName)
        {
            if (this.featureSource == null)
            {
                throw new DisplayModelException(this.ResourceId, string.Format(Resources.ExceptionLayerIsNotATopobaseLayer, this.NodeName));
            }
            FeatureSourceTypeExtension extension = new FeatureSourceTypeExtension();
            extension.Name = extensionName;
            extension.FeatureClass = this.FeatureName;
            extension.CalculatedProperty = new CalculatedPropertyType[] { new CalculatedPropertyType { Name = propertyName, Expression = expression } };
            List<FeatureSourceTypeExtension> extensions = new List<FeatureSourceTypeExtension>(this.featureSource.Extension ?? new FeatureSourceTypeExtension[0]);
            extensions.RemoveAll(e => e.Name == extensionName);
            extensions.Add(extension);
            this.featureSource.Extension = extensions.ToArray();
        }

        /// <summary>
        /// True when the filter or a calculated property uses a function of the industry model's provider.
        /// </summary>
        public bool ContainsProviderSpecificFunctions
        {
            get
            {
                if (this.Filter != null && providerSpecificFunction.IsMatch(this.Filter))
                {
                    return true;
                }
                foreach (CalculatedPropertyType calculation in this.Calculations())
                {
                    if (calculation.Expression != null && providerSpecificFunction.IsMatch(calculation.Expression))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Drops a filter and the calculated properties that use functions of the industry model's provider.
        /// </summary>
        public void StripProviderSpecificFunctions()
        {
            if (this.Filter != null && providerSpecificFunction.IsMatch(this.Filter))
            {
                this.Filter = string.Empty;
            }
            if (this.featureSource == null || this.featureSource.Extension == null)
            {
                return;
            }
            List<FeatureSourceTypeExtension> extensions = new List<FeatureSourceTypeExtension>();
            foreach (FeatureSourceTypeExtension extension in this.featureSource.Extension)
            {
                List<CalculatedPropertyType> calculations = new List<CalculatedPropertyType>(extension.CalculatedProperty ?? new CalculatedPropertyType[0]);
                calculations.RemoveAll(c => c.Expression != null && providerSpecificFunction.IsMatch(c.Expression));
                extension.CalculatedProperty = calculations.ToArray();
                if (calculations.Count > 0 || (extension.AttributeRelate != null && extension.AttributeRelate.Length > 0))
                {
                    extensions.Add(extension);
                }
            }
            this.featureSource.Extension = extensions.ToArray();
        }

        public string SerializeFeatureSource()
        {
            return this.featureSource == null ? null : DeSerializeUtil.SerializeFeatureSourceToXml(this.featureSource);
        }

        public void Validate()
        {
            if (this.definition == null || this.definition.Item == null)
            {
                throw new ValidationException(this.NodeName, Resources.ExceptionUnknownLayerType);
            }
        }

        /// <summary>
        /// Writes the layer file, and the block definition drawing beside it (named after the
        /// feature class when it has no file yet). The file's id is recorded only when writing succeeds.
        /// </summary>
        public override void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite)
        {
            this.Validate();
            if (this.blockDefinitionDwg != null)
            {
                string blockResourceId = this.blockDefinitionDwg.ResourceId;
                if (string.IsNullOrEmpty(blockResourceId))
                {
                    DMResourceId layerId = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);
                    blockResourceId = MakeUniqueResourceName(repository, layerId.Directory + "/" + this.FeatureClassName, ".dwg");
                }
                this.blockDefinitionDwg.SaveAs(repository, blockResourceId, overwrite);
            }
            this.SerializeXMLWrapper(repository, fileResourceId, overwrite);
        }

        /// <summary>
        /// Reads the layer file, beside the map first. With the host in enhanced display mode a
        /// layer of standard styles is converted to enhanced ones with the map's converter.
        /// </summary>
        public void Load(IDisplayModelRepository repository, string fileResourceId)
        {
            string mapResourceId = this.displayModelMap == null ? null : this.displayModelMap.ResourceId;
            this.DeserializeXMLWrapper(repository, fileResourceId, mapResourceId);
            if (this.CachedStyleConverter != null && Autodesk.Gis.Map.Platform.Interop.AcMapDisplayManagementService.IsEnhancedMode())
            {
                string xml = this.SerializeDefinition();
                if (this.CachedStyleConverter.HasStandardStyle(xml))
                {
                    try
                    {
                        this.SetDefinitionFromXml(this.CachedStyleConverter.ConvertStandardToEnhancedStyles(xml));
                    }
                    catch (System.Exception ex)
                    {
                        throw new ResourceInvalidException(this.ResourceId, string.Format(Resources.ExceptionLayerFileXmlCantBeConverted, this.ResourceId), ex);
                    }
                }
            }
            this.UpdateIsReferencedFlag(repository.RepositoryDirectory.FullName, mapResourceId);
        }

        /// <summary>
        /// Deletes the layer file and, when deep, the layer's block definition drawing.
        /// </summary>
        public void Delete(IDisplayModelRepository repository, bool deep)
        {
            if (deep && this.blockDefinitionDwg != null && this.blockDefinitionDwg.IsSaved)
            {
                this.blockDefinitionDwg.Delete(repository, true);
            }
            this.Delete(repository);
        }

        /// <summary>
        /// A copy of the layer's definition, map entry and feature source; it keeps the layer's file
        /// and holds a copy of its block definition drawing.
        /// </summary>
        public object Clone()
        {
            DisplayModelMapLayer clone = new DisplayModelMapLayer();
            clone.displayModelMap = this.displayModelMap;
            clone.SetDefinitionFromXml(this.SerializeDefinition());
            if (this.DisplayModelMapLayerType != null)
            {
                clone.DisplayModelMapLayerType = this.DisplayModelMapLayerType.Clone();
            }
            clone.resourceId = this.resourceId;
            clone.file = this.file;
            clone.OriginalResourceId = this.OriginalResourceId;
            clone.isReferencedLayer = this.isReferencedLayer;
            clone.TransformCoordSysInFilter = this.TransformCoordSysInFilter;
            if (this.blockDefinitionDwg != null)
            {
                clone.blockDefinitionDwg = (IBlockDefinitionDwg)this.blockDefinitionDwg.Clone();
                clone.blockDefinitionDwg.DisplayModelMapLayer = clone;
            }
            return clone;
        }

        /// <summary>
        /// The layer file's content: the definition, carrying the feature source.
        /// </summary>
        public override object XMLWrapper
        {
            get
            {
                this.definition.FeatureSource = this.featureSource;
                return this.definition;
            }
            set
            {
                this.definition = (LayerDefinition)value;
                this.featureSource = this.definition.FeatureSource;
            }
        }

        public IDisplayModelTreeNode Parent
        {
            get { return this.displayModelMap; }
        }

        public IList<IDisplayModelTreeNode> Children
        {
            get { return this.GetChildren(DisplayModelTreeChildrenOrder.StoredOrder); }
        }

        /// <summary>
        /// A layer is a leaf of the tree.
        /// </summary>
        public IList<IDisplayModelTreeNode> GetChildren(DisplayModelTreeChildrenOrder ordering)
        {
            return new List<IDisplayModelTreeNode>();
        }

        /// <summary>
        /// The layer's name in its map.
        /// </summary>
        public string NodeName
        {
            get { return this.DisplayModelMapLayerType == null || this.DisplayModelMapLayerType.MapLayer == null ? null : this.DisplayModelMapLayerType.MapLayer.Name; }
            set { this.DisplayModelMapLayerType.MapLayer.Name = value; }
        }

        private string FeatureName
        {
            get
            {
                VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
                GridLayerDefinitionType gridLayerDefinition = this.definition == null ? null : this.definition.Item as GridLayerDefinitionType;
                return vectorLayerDefinition != null ? vectorLayerDefinition.FeatureName : gridLayerDefinition != null ? gridLayerDefinition.FeatureName : null;
            }
            set
            {
                VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
                GridLayerDefinitionType gridLayerDefinition = this.definition == null ? null : this.definition.Item as GridLayerDefinitionType;
                if (vectorLayerDefinition != null)
                {
                    vectorLayerDefinition.FeatureName = value;
                }
                else if (gridLayerDefinition != null)
                {
                    gridLayerDefinition.FeatureName = value;
                }
            }
        }

        private void CheckTopobaseLayer()
        {
            if (!this.IsTopobaseLayer)
            {
                throw new DisplayModelException(this.ResourceId, string.Format(Resources.ExceptionLayerIsNotATopobaseLayer, this.NodeName));
            }
        }

        private IEnumerable<CalculatedPropertyType> Calculations()
        {
            if (this.featureSource == null || this.featureSource.Extension == null)
            {
                yield break;
            }
            foreach (FeatureSourceTypeExtension extension in this.featureSource.Extension)
            {
                foreach (CalculatedPropertyType calculation in extension.CalculatedProperty ?? new CalculatedPropertyType[0])
                {
                    yield return calculation;
                }
            }
        }

        /// <summary>
        /// The block symbols of the point rules of every scale range.
        /// </summary>
        private IEnumerable<BlockSymbolType> BlockSymbols()
        {
            VectorLayerDefinitionType vectorLayerDefinition = this.definition == null ? null : this.definition.Item as VectorLayerDefinitionType;
            if (vectorLayerDefinition == null || vectorLayerDefinition.VectorScaleRange == null)
            {
                yield break;
            }
            foreach (VectorScaleRangeType scaleRange in vectorLayerDefinition.VectorScaleRange)
            {
                foreach (object style in scaleRange.Items ?? new object[0])
                {
                    PointTypeStyleType pointStyle = style as PointTypeStyleType;
                    if (pointStyle == null || pointStyle.PointRule == null)
                    {
                        continue;
                    }
                    foreach (PointRuleType rule in pointStyle.PointRule)
                    {
                        BlockSymbolType blockSymbol = rule.Item == null ? null : rule.Item.Item as BlockSymbolType;
                        if (blockSymbol != null)
                        {
                            yield return blockSymbol;
                        }
                    }
                }
            }
        }
    }
}
