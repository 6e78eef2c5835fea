/*
 * Copies settings from a stored example display model onto other display models, their maps and
 * their layers. Setup stores the example and must run before the Synchronize methods, which do
 * nothing until IsConfigured is true; TearDown forgets the example again. Maps are paired by the
 * name of the AutoCAD document they are associated with, and layers inside a paired map are paired
 * by resource id. For each object, the name or layer options are copied along with a resource id,
 * taken from the example's ResourceId or, failing that, its LastMatchedResourceId.
 */
using Autodesk.Map.IM.Display.DisplayModelManagement;
using System;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal class DisplayModelSynchronization
    {
        private IDisplayModel exampleDisplayModel;

        public DisplayModelSynchronization()
        {
        }

        public void Setup(IDisplayModel exampleDisplayModel)
        {
            // Clearing first makes Setup replace any earlier example rather than keep it.
            TearDown();

            this.exampleDisplayModel = exampleDisplayModel;
        }

        public void TearDown()
        {
            exampleDisplayModel = null;
        }

        public bool IsConfigured
        {
            get { return !(null == exampleDisplayModel); }
        }

        public IDisplayModel ExampleDisplayModel
        {
            get { return exampleDisplayModel; }
        }

        public void SynchronizeDisplayModel(IDisplayModel displayModel)
        {
            if (!IsConfigured)
            {
                return;
            }

            if (null == displayModel)
            {
                return;
            }

            displayModel.Definition.Name = exampleDisplayModel.Definition.Name;
            // ShowDeleted is copied only when true, so an example with it turned off leaves the
            // target's flag as it was.
            if (exampleDisplayModel.Definition.ShowDeleted)
            {
                displayModel.Definition.ShowDeleted = exampleDisplayModel.Definition.ShowDeleted;
                displayModel.Definition.ShowDeletedSpecified = true;
            }

            // If the example has neither id, the target keeps its own resource id.
            if (exampleDisplayModel.ResourceId != null)
            {
                displayModel.SetResourceId(exampleDisplayModel.ResourceId);
            }
            else if (exampleDisplayModel.LastMatchedResourceId != null)
            {
                displayModel.SetResourceId(exampleDisplayModel.LastMatchedResourceId);
            }
        }

        public void SynchronizeDisplayModelMap(IDocumentManager documentManager, IDisplayModelMap dmMap,
                                               string autoCADDocumentName)
        {
            if (!IsConfigured)
            {
                return;
            }

            IDisplayModelMap exampleMap = GetMapFromExampleDM(documentManager, dmMap, autoCADDocumentName);
            if (null == exampleMap)
            {
                return;
            }

            dmMap.Definition.Name = exampleMap.Definition.Name;
            if (exampleMap.ResourceId != null)
            {
                dmMap.SetResourceId(exampleMap.ResourceId);
            }
            else if (exampleMap.LastMatchedResourceId != null)
            {
                // Unlike the model and layer cases, the map fallback also records the id as the
                // target's LastMatchedResourceId.
                dmMap.LastMatchedResourceId = exampleMap.LastMatchedResourceId;
                dmMap.SetResourceId(exampleMap.LastMatchedResourceId);
            }
        }

        public void SynchronizeDisplayModelMapLayer(IDocumentManager documentManager, IDisplayModelMapLayer dmMapLayer,
                                                    string exampleDmLayerResourceID, string autoCADDocumentName)
        {
            // Without a document name or an example layer id there is nothing to match, so the
            // layer is left unchanged.
            if (!IsConfigured || string.IsNullOrEmpty(autoCADDocumentName) || string.IsNullOrEmpty(exampleDmLayerResourceID))
            {
                return;
            }

            IDisplayModelMap exampleMap = GetMapFromExampleDM(documentManager, dmMapLayer.DisplayModelMap, autoCADDocumentName);
            if (null == exampleMap)
            {
                return;
            }

            IDisplayModelMapLayer exampleLayer = null;
            foreach (IDisplayModelMapLayer layer in exampleMap.Layers)
            {
                // A layer matches on either its current or its last matched resource id, and the
                // first match wins.
                if (layer.ResourceId == exampleDmLayerResourceID || layer.LastMatchedResourceId == exampleDmLayerResourceID)
                {
                    exampleLayer = layer;
                    break;
                }
            }

            if (exampleLayer != null)
            {
                dmMapLayer.DisplayModelMapLayerType.LoadOnOpenWorkspace =
                    exampleLayer.DisplayModelMapLayerType.LoadOnOpenWorkspace;

                dmMapLayer.DisplayModelMapLayerType.ConfineToViewport =
                    exampleLayer.DisplayModelMapLayerType.ConfineToViewport;

                // An empty or null example filter never clears a filter the target already has.
                if (null != exampleLayer.Filter && !string.Empty.Equals(exampleLayer.Filter))
                {
                    dmMapLayer.Filter = exampleLayer.Filter;
                }

                if (exampleLayer.ResourceId != null)
                {
                    dmMapLayer.SetResourceId(exampleLayer.ResourceId);
                }
                else if (exampleLayer.LastMatchedResourceId != null)
                {
                    dmMapLayer.SetResourceId(exampleLayer.LastMatchedResourceId);
                }
            }
        }

        private IDisplayModelMap GetMapFromExampleDM(IDocumentManager documentManager, IDisplayModelMap dmMap,
                                                     string autoCADDocumentName)
        {
            IDisplayModelMap exampleMap = null;
            // A linear search over the example's maps. Maps whose associated document is not an
            // IMapDocument are skipped, and null is returned when no map belongs to the named
            // AutoCAD document.
            foreach (IDisplayModelMap map in exampleDisplayModel.Maps)
            {
                IMapDocument mapDocument = documentManager.GetAssociatedDocument(map) as IMapDocument;
                if (null != mapDocument && autoCADDocumentName == mapDocument.AutoCadDocument.Name)
                {
                    exampleMap = map;
                    break;
                }
            }
            return exampleMap;
        }
    }
}
