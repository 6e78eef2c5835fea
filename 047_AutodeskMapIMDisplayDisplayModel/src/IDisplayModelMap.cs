/*
 * Declares a map node of the display model tree, which holds a schema definition, its layers and a
 * link back to its display model, and takes loading, saving, cloning and tree navigation from the
 * interfaces it extends. Layers can be made from XML text, a schema LayerDefinition or a feature
 * class, read from a repository, or passed in as existing objects. They can then be moved, merged
 * in from another map or removed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A map of a display model: its definition and its layers, in drawing order.
    /// </summary>
    public interface IDisplayModelMap : IDisplayModelTreeNode, IDisplayModelItem, ISavable, ICloneable, IDisplayModelXmlItem
    {
        Schema.DisplayModelMap Definition { get; set; }

        IList<IDisplayModelMapLayer> Layers { get; }

        IDisplayModel DisplayModel { get; set; }

        string LastMatchedResourceId { get; set; }

        /// <summary>
        /// The AddLayer overloads come in pairs, the second of each taking an extra order argument;
        /// the layer definition is given either as XML text or as a schema LayerDefinition.
        /// </summary>
        IDisplayModelMapLayer AddLayer(string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend);

        IDisplayModelMapLayer AddLayer(string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend, int order);

        IDisplayModelMapLayer AddLayer(string layerName, LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend);

        IDisplayModelMapLayer AddLayer(string layerName, LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int order);

        IDisplayModelMapLayer AddLayer(string layerResourceId, string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend);

        IDisplayModelMapLayer AddLayer(string layerResourceId, string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend, int order);

        IDisplayModelMapLayer AddLayer(FeatureClass featureClass);

        void AddLayer(IDisplayModelMapLayer layer);

        /// <summary>
        /// InsertLayer takes an index, a position in Layers, as an argument separate from order.
        /// </summary>
        IDisplayModelMapLayer InsertLayer(string layerName, LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int index);

        IDisplayModelMapLayer InsertLayer(string layerName, LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int index, int order);

        IDisplayModelMapLayer InsertLayer(IDisplayModelMapLayer displayModelMapLayer, int index);

        /// <summary>
        /// The repository and the two resource ids, of the parent map and of the layer, name the
        /// stored layer to read.
        /// </summary>
        IDisplayModelMapLayer LoadAndAddLayer(IDisplayModelRepository repository, string parentMapResourceId, string layerResourceId, bool asReference);

        IDisplayModelMapLayer LoadAndInsertLayer(IDisplayModelRepository repository, string parentMapResourceId, string layerResourceId, bool asReference, int index);

        void MoveLayer(IDisplayModelMapLayer displayModelMapLayer, int newIndex);

        /// <summary>
        /// Moves a whole set in one call, in the direction moveUp gives, instead of one MoveLayer
        /// call per layer.
        /// </summary>
        void MoveMultipleLayers(ICollection<IDisplayModelMapLayer> displayModelMapLayers, bool moveUp);

        IList<IDisplayModelMapLayer> GetLayers(FeatureClass featureClass);

        void Merge(IDisplayModelMap displayModelMap);

        void MergePrepend(IDisplayModelMap displayModelMap);

        bool RemoveLayer(IDisplayModelMapLayer displayModelMapLayer);

        void RemoveAllLayers();

        string SerializeDefinition();

        void SetDefinitionFromXml(string xml);
    }
}
