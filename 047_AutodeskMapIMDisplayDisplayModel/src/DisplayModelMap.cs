/*
 * Keeps a map of a display model as two parallel collections: an XML-serializable schema
 * definition whose DisplayModelMapLayer array holds one entry per layer, and a list of live layer
 * objects. Every insert, merge, move and remove updates both so that entry i of the array belongs
 * to layer i of the list, and Validate throws when their counts differ. Layers come from layer
 * XML, a feature class, another layer or a repository resource, and each new entry is placed with
 * AddMapLayerDefinitions. Load rebuilds the layer list from the deserialized definition and then
 * drops layers that failed to load. SaveAs writes each layer first and then the map XML that
 * refers to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JetBrains.Annotations;
using Autodesk.Gis.Utility;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.ResourceManager;
using Autodesk.Map.IM.Data;
namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// Map node of the display model tree: it supplies its layers as children and its definition
	/// name as the node name.
	/// </summary>
	internal class DisplayModelMap : DisplayModelXmlObject, IDisplayModelMap, IDisplayModelXmlItem
	{
		/// <summary>
		/// Settings passed to the default layer-definition creator and to the factory that builds
		/// temporary maps and clones.
		/// </summary>
		private Autodesk.Map.IM.Display.Settings.ISettings settings;
		/// <summary>
		/// Owning display model; Load reads its ResourceId, so it must be set before Load is
		/// called.
		/// </summary>
		private IDisplayModel displayModel;
		/// <summary>
		/// Schema object that is serialized to the map file; its DisplayModelMapLayer array must
		/// stay index-aligned with the layers field.
		/// </summary>
		private Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMap definition;
		/// <summary>
		/// Live layer objects, in the same order as the definition's layer array.
		/// </summary>
		private IList<IDisplayModelMapLayer> layers;
		public DisplayModelMap(Autodesk.Map.IM.Display.Settings.ISettings settings)
		{
			this.settings = settings;
			this.definition = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMap();
			this.layers = new List<IDisplayModelMapLayer>();
			// The constructor sets only the window status; the definition's layer array is left as
			// the schema type creates it.
			this.definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
		}
		public Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMap Definition
		{
			get
			{
				return this.definition;
			}
			set
			{
				this.definition = value;
			}
		}
		public IList<IDisplayModelMapLayer> Layers
		{
			get
			{
				return this.layers;
			}
		}
		public IDisplayModel DisplayModel
		{
			get
			{
				return this.displayModel;
			}
			set
			{
				this.displayModel = value;
			}
		}
		public IDisplayModelMapLayer AddLayer(string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend)
		{
			return this.AddLayer(layerName, layerDefinitionXML, groupName, selectable, visible, expandInLegend, 0);
		}
		public IDisplayModelMapLayer AddLayer(string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend, int order)
		{
			// Turns the layer XML into a schema LayerDefinition; malformed XML makes Deserialize
			// throw before any layer or definition entry is added.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition));
			IDisplayModelMapLayer result;
			using (StringReader stringReader = new StringReader(layerDefinitionXML))
			{
				Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition layerDefinition = xmlSerializer.Deserialize(stringReader) as Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition;
				result = this.AddLayer(layerName, layerDefinition, groupName, selectable, visible, expandInLegend, order);
			}
			return result;
		}
		public IDisplayModelMapLayer AddLayer(string layerName, Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend)
		{
			return this.AddLayer(layerName, xmlLayerDef, groupName, selectable, visible, expandInLegend, 0);
		}
		public IDisplayModelMapLayer AddLayer(string layerName, Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int order)
		{
			// An index of -1 makes InsertLayer append to the end.
			return this.InsertLayer(layerName, xmlLayerDef, groupName, selectable, visible, expandInLegend, -1, order);
		}
		public IDisplayModelMapLayer InsertLayer(string layerName, Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int index)
		{
			return this.InsertLayer(layerName, xmlLayerDef, groupName, selectable, visible, expandInLegend, index, 0);
		}
		public IDisplayModelMapLayer InsertLayer(string layerName, Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition xmlLayerDef, string groupName, bool selectable, bool visible, bool expandInLegend, int index, int order)
		{
			// Builds a new layer and a new schema entry for it; the same entry object is put into
			// the definition array and attached to the layer, so later changes through the layer
			// show up in the saved definition.
			IDisplayModelMapLayer mapLayer = DisplayModelMapLayerFactory.Create();
			mapLayer.DisplayModelMap = this;
			mapLayer.Definition = xmlLayerDef;
			// Any index below zero or past the end appends. For example, with 3 layers, index 3 or
			// -1 appends and index 1 inserts before the second layer. AddMapLayerDefinitions
			// applies the same rule, so the list and the array stay aligned.
			if (index < 0 || index > this.layers.Count)
			{
				this.layers.Add(mapLayer);
			}
			else
			{
				this.layers.Insert(index, mapLayer);
			}
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType displayModelMapLayerType = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType();
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.OrderedMapLayerType mapLayerType = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.OrderedMapLayerType();
			mapLayerType.Name = layerName;
			// A null group leaves the schema's Group unset instead of writing an empty value.
			if (groupName != null)
			{
				mapLayerType.Group = groupName;
			}
			mapLayerType.Selectable = selectable;
			mapLayerType.Visible = visible;
			mapLayerType.ExpandInLegend = expandInLegend;
			// The schema keeps the order as a string, so 0 becomes "0".
			mapLayerType.Order = Convert.ToString(order);
			displayModelMapLayerType.MapLayer = mapLayerType;
			this.AddMapLayerDefinitions(new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[]
			{
				displayModelMapLayerType
			}, index);
			((DisplayModelMapLayer)mapLayer).DisplayModelMapLayerType = displayModelMapLayerType;
			return mapLayer;
		}
		public IDisplayModelMapLayer AddLayer(FeatureClass featureClass)
		{
			// Uses the settings to build a default stylized layer definition; a null result means
			// none could be built, and the map is left unchanged.
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.LayerDefinition xmlLayerDef = DefaultDisplayModelCreator.CreateDefaultLayerDefinition(this.settings, featureClass);
			if (xmlLayerDef == null)
			{
				throw new DisplayModelException(this.Definition.Name, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionCantCreateDefaultStylization);
			}
			// The layer takes the feature class name and the parent topic caption as its group, or
			// no group when there is no topic. It is selectable and visible, collapsed in the
			// legend, and has order 0.
			return this.AddLayer(featureClass.Name, xmlLayerDef, (featureClass.ParentTopic != null) ? featureClass.ParentTopic.Caption : null, true, true, false);
		}
		public void AddLayer(IDisplayModelMapLayer layer)
		{
			// Adds the layer object itself, not a clone, and does nothing when that instance is
			// already in the list.
			if (!this.Layers.Contains(layer))
			{
				layer.DisplayModelMap = this;
				// Grows the definition array by one and puts the layer's own entry last, to match
				// the list append below. The definition array must already exist, because its
				// Length is read directly.
				int num = this.Definition.DisplayModelMapLayer.Length + 1;
				Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] array = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[num];
				this.Definition.DisplayModelMapLayer.CopyTo(array, 0);
				array[num - 1] = layer.DisplayModelMapLayerType;
				this.Definition.DisplayModelMapLayer = array;
				this.Layers.Add(layer);
			}
		}
		public IDisplayModelMapLayer AddLayer(string layerResourceId, string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend)
		{
			return this.AddLayer(layerResourceId, layerName, layerDefinitionXML, groupName, selectable, visible, expandInLegend, 0);
		}
		public IDisplayModelMapLayer AddLayer(string layerResourceId, string layerName, string layerDefinitionXML, string groupName, bool selectable, bool visible, bool expandInLegend, int order)
		{
			// The cast relies on the factory returning the concrete DisplayModelMapLayer type,
			// because ResourceId is set through that class.
			DisplayModelMapLayer layer = (DisplayModelMapLayer)this.AddLayer(layerName, layerDefinitionXML, groupName, selectable, visible, expandInLegend, order);
			layer.ResourceId = layerResourceId;
			return layer;
		}
		public IDisplayModelMapLayer LoadAndAddLayer([NotNull] IDisplayModelRepository repository, [CanBeNull] string parentMapResourceId, [NotNull] string layerResourceId, bool asReference)
		{
			return this.LoadAndInsertLayer(repository, parentMapResourceId, layerResourceId, asReference, -1);
		}
		public IDisplayModelMapLayer LoadAndInsertLayer([NotNull] IDisplayModelRepository repository, [CanBeNull] string parentMapResourceId, [NotNull] string layerResourceId, bool asReference, int index)
		{
            // Both arguments are checked before anything is loaded; an empty layer resource id
            // counts as missing.
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (string.IsNullOrEmpty(layerResourceId))
            {
                throw new ArgumentNullException("layerResourceId");
            }
            // A resource id already used by a layer of this map is rejected, so the same layer
            // file cannot appear twice.
            foreach (IDisplayModelMapLayer displayModelMapLayer in this.Layers)
            {
                if (displayModelMapLayer.ResourceId == layerResourceId)
                {
                    throw new DisplayModelException(layerResourceId, string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionLayerAlreadyPartOfDisplayModelMap, this.resourceId));
                }
            }
            DisplayModelMapLayer sourceLayer = null;
            // With a parent map, the layer is taken from that map as it is stored, keeping its
            // visibility and other map-layer settings; otherwise the layer file is loaded alone
            // and gets default settings.
            if (parentMapResourceId != null)
            {
                DisplayModelMap displayModelMap = (DisplayModelMap)DisplayModelMapFactory.Create(this.settings);
                // The temporary map needs the display model because Load reads the display model's
                // ResourceId.
                displayModelMap.DisplayModel = this.DisplayModel;
                displayModelMap.Load(repository, parentMapResourceId);
                foreach (DisplayModelMapLayer displayModelMapLayer2 in displayModelMap.Layers)
                {
                    if (displayModelMapLayer2.ResourceId == layerResourceId)
                    {
                        sourceLayer = displayModelMapLayer2;
                        break;
                    }
                }
                // A layer that is missing from the parent map, or that has no map-layer entry,
                // cannot be inserted, since InsertLayer adds that entry to this map's definition.
                if (sourceLayer == null || sourceLayer.DisplayModelMapLayerType == null)
                {
                    throw new ResourceInvalidException(layerResourceId);
                }
            }
            else
            {
                sourceLayer = (DisplayModelMapLayer)DisplayModelMapLayerFactory.Create();
                sourceLayer.DisplayModelMap = this;
                sourceLayer.Load(repository, layerResourceId);
                // A layer loaded alone has no map-layer entry yet, so one is created: selectable,
                // visible and collapsed in the legend, with no name, group or order set.
                sourceLayer.DisplayModelMapLayerType = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType();
                sourceLayer.DisplayModelMapLayerType.MapLayer = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.OrderedMapLayerType();
                sourceLayer.DisplayModelMapLayerType.MapLayer.Selectable = true;
                sourceLayer.DisplayModelMapLayerType.MapLayer.Visible = true;
                sourceLayer.DisplayModelMapLayerType.MapLayer.ExpandInLegend = false;
            }
            // InsertLayer stores a clone, so the feature source and a clone of the block
            // definition are copied onto that clone rather than onto sourceLayer.
            IDisplayModelMapLayer destinationLayer = this.InsertLayer(sourceLayer, index);
            destinationLayer.FeatureSource = sourceLayer.FeatureSource;
            if (sourceLayer.BlockDefinitionDwg != null)
            {
                destinationLayer.BlockDefinitionDwg = (BlockDefinitionDwg)sourceLayer.BlockDefinitionDwg.Clone();
            }
            return destinationLayer;
		}
		public IDisplayModelMapLayer InsertLayer(IDisplayModelMapLayer displayModelMapLayer, int index)
		{
			// Inserts a clone of the given layer, so the caller's object is not added to this map.
			// The clone's map-layer entry goes into the definition array at the same position.
			IDisplayModelMapLayer layer = (IDisplayModelMapLayer)displayModelMapLayer.Clone();
			layer.DisplayModelMap = this;
			if (index < 0 || index > this.layers.Count)
			{
				this.layers.Add(layer);
			}
			else
			{
				this.layers.Insert(index, layer);
			}
			this.AddMapLayerDefinitions(new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[]
			{
				layer.DisplayModelMapLayerType
			}, index);
			return layer;
		}
		public void MoveLayer(IDisplayModelMapLayer displayModelMapLayer, int newIndex)
		{
			// newIndex refers to positions after the layer has been removed. Reinsertion goes
			// through InsertLayer, so afterwards the list holds a clone of the layer, not the
			// instance passed in.
			int oldIndex = this.Layers.IndexOf(displayModelMapLayer);
			if (oldIndex == newIndex || oldIndex == -1)
			{
				return;
			}
			this.RemoveLayer(displayModelMapLayer);
			this.InsertLayer(displayModelMapLayer, newIndex);
		}
		/// <summary>
		/// Moves the selected layers one step toward index 0 (moveUp) or toward the end, by moving
		/// the one unselected neighbour next to each run of adjacent selected layers across that
		/// run. The selected layer objects themselves stay in the list.
		/// </summary>
		public void MoveMultipleLayers([NotNull] ICollection<IDisplayModelMapLayer> displayModelMapLayers, bool moveUp)
		{
			if (displayModelMapLayers.Count == 0)
			{
				return;
			}
			List<int> indexList = new List<int>();
			// Layers that are not in this map and repeated entries are ignored, so each index
			// appears once.
			foreach (IDisplayModelMapLayer layer in displayModelMapLayers)
			{
				int currentIndex = this.Layers.IndexOf(layer);
				if (currentIndex != -1 && !indexList.Contains(currentIndex))
				{
					indexList.Add(currentIndex);
				}
			}
			if (indexList.Count == 0)
			{
				return;
			}
			// Runs are walked from the side the layers move toward: ascending for up, descending
			// for down. Each move only changes positions inside the run just handled, so the
			// indexes still to be visited stay valid.
			indexList.Sort();
			if (!moveUp)
			{
				indexList.Reverse();
			}
			int i = 0;
			int start = indexList[0];
			int end = 0;
			// moveViaIndex is the first index of the current run, and start ends up as its last
			// index. Two indexes belong to the same run only when they differ by exactly 1.
			int moveViaIndex = indexList[i];
			while (i < indexList.Count)
			{
				end = indexList[i];
				bool disjoint = false;
				bool isLast = false;
				// A gap larger than 1 means the run that just ended is moved now, and end starts a
				// new run.
				if (Math.Abs(end - start) > 1)
				{
					disjoint = true;
				}
				if (i == indexList.Count - 1)
				{
					if (!disjoint)
					{
						start = end;
					}
					isLast = true;
				}
				if (disjoint || isLast)
				{
					// Moving up: the layer just above the run (moveViaIndex - 1) is moved to the
					// run's last index. For example, with layers A,B,C,D,E and C,D selected, B
					// moves to index 3, giving A,C,D,B,E. A run that already starts at index 0 is
					// not moved.
					if (moveUp && moveViaIndex != 0)
					{
						IDisplayModelMapLayer layerToMove = this.Layers[moveViaIndex - 1];
						this.MoveLayer(layerToMove, start);
					}
					else
					{
						// Moving down mirrors this: the layer just below the run moves to the
						// run's lowest index. A run that already ends at the last layer is not
						// moved.
						if (!moveUp && moveViaIndex != this.Layers.Count - 1)
						{
							IDisplayModelMapLayer layerToMove2 = this.Layers[moveViaIndex + 1];
							this.MoveLayer(layerToMove2, start);
						}
					}
				}
				// When the last index is also the start of a new run, that run is a single layer
				// and is moved here by moving its neighbour across it. For example, A,B,C,D,E with
				// B and D selected moving up gives B,A,C,D,E and then B,A,D,C,E.
				if (disjoint && isLast)
				{
					if (moveUp)
					{
						IDisplayModelMapLayer layerToMove = this.Layers[end - 1];
						this.MoveLayer(layerToMove, end);
					}
					else
					{
						IDisplayModelMapLayer layerToMove2 = this.Layers[end + 1];
						this.MoveLayer(layerToMove2, end);
					}
					return;
				}
				// After a gap, the new run begins at end, so its neighbour is found from there.
				if (disjoint)
				{
					moveViaIndex = end;
				}
				start = end;
				i++;
			}
		}
		public IList<IDisplayModelMapLayer> GetLayers(FeatureClass featureClass)
		{
			IList<IDisplayModelMapLayer> layers = new List<IDisplayModelMapLayer>();
			foreach (IDisplayModelMapLayer displayModelLayer in this.Layers)
			{
				// Matching ignores case and culture; the result is a new list, empty when no layer
				// uses the class.
				if (string.Compare(displayModelLayer.FeatureClassName, featureClass.Name, true, CultureInfo.InvariantCulture) == 0)
				{
					layers.Add(displayModelLayer);
				}
			}
			return layers;
		}
		public void Merge(IDisplayModelMap displayModelMap)
		{
			// Adds the other map's layer objects themselves, without cloning them or changing
			// which map they point to, and appends their definition entries at the end.
			foreach (IDisplayModelMapLayer displayModelLayer in displayModelMap.Layers)
			{
				this.Layers.Add(displayModelLayer);
			}
			this.AddMapLayerDefinitions(displayModelMap.Definition.DisplayModelMapLayer, -1);
		}
		public void MergePrepend(IDisplayModelMap displayModelMap)
		{
			// Puts the other map's layers in front of this map's own layers, and inserts its
			// definition entries at index 0 to keep the alignment.
			IList<IDisplayModelMapLayer> newLayers = new List<IDisplayModelMapLayer>(this.layers.Count + displayModelMap.Layers.Count);
			foreach (IDisplayModelMapLayer layer in displayModelMap.Layers)
			{
				newLayers.Add(layer);
			}
			foreach (IDisplayModelMapLayer layer in this.layers)
			{
				newLayers.Add(layer);
			}
			// The previous list object is emptied before it is replaced, so a reference to it
			// taken earlier from Layers ends up empty.
			this.layers.Clear();
			this.layers = newLayers;
			this.AddMapLayerDefinitions(displayModelMap.Definition.DisplayModelMapLayer, 0);
		}
		public bool RemoveLayer(IDisplayModelMapLayer displayModelMapLayer)
		{
			// The reduced array is computed before the list removal, because
			// ExcludeLayerFromDefinition returns the array unchanged for layers no longer in the
			// list.
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] layerDefinition = this.ExcludeLayerFromDefinition(displayModelMapLayer);
			bool result = this.layers.Remove(displayModelMapLayer);
			if (result)
			{
				// The definition array is replaced only when the layer was really removed;
				// Validate then throws if the two collections no longer have the same count.
				this.Definition.DisplayModelMapLayer = layerDefinition;
			}
			this.Validate();
			return result;
		}
		public void RemoveAllLayers()
		{
			this.layers.Clear();
			// An empty array, not null, is stored, which Validate accepts together with an empty
			// list.
			this.Definition.DisplayModelMapLayer = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[0];
			this.Validate();
		}
		public string LastMatchedResourceId
		{
			get;
			set;
		}
		public override void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite)
		{
			// Throws WriteFailedException with the target file name when the repository cannot be
			// written; in that case nothing is saved.
			DMResourceId id = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);
			if (!this.CanWrite(repository))
			{
				string message = string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.WarningFileNotWriteable, id.File.Name);
				throw new WriteFailedException(fileResourceId, message);
			}
			// Validation comes first because the loop pairs definition entry i with layer i.
			this.Validate();
			for (int i = 0; i < this.Definition.DisplayModelMapLayer.Length; i++)
			{
				Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType displayModelMapLayer = this.Definition.DisplayModelMapLayer[i];
				DisplayModelMapLayer displayModelMapLayerInstance = (DisplayModelMapLayer)this.Layers[i];
				string uniqueFileName = displayModelMapLayerInstance.ResourceId;
				// A layer without a resource id gets a file in the map's directory named after its
				// feature class, made unique with the ".layer" extension.
				if (string.IsNullOrEmpty(uniqueFileName))
				{
					uniqueFileName = id.Directory + "/" + displayModelMapLayerInstance.FeatureClassName;
					uniqueFileName = DisplayModelObject.MakeUniqueResourceName(repository, uniqueFileName, ".layer");
				}
				try
				{
					displayModelMapLayerInstance.SaveAs(repository, uniqueFileName, overwrite);
				}
				catch (RMFileReadOnlyException ex)
				{
					ErrorReport.WriteWarningToPrompt(Environment.NewLine + ex.Message + Environment.NewLine);
				}
				catch (WriteFailedException ex2)
				{
					ErrorReport.WriteWarningToPrompt(string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ErrorUnableToSaveLayer + Environment.NewLine, displayModelMapLayerInstance.ResourceId, ex2.Message));
				}
				// Writes the layer file id, and any block definition id, into the map entry so the
				// map XML refers to the saved files.
				displayModelMapLayer.MapLayer.ResourceId = displayModelMapLayerInstance.ResourceId;
				if (displayModelMapLayerInstance.BlockDefinitionDwg != null)
				{
					displayModelMapLayer.BlockDefinitionDWG = displayModelMapLayerInstance.BlockDefinitionDwg.ResourceId;
				}
			}
			// The map file is written only after all layers; the layers' referenced flags are then
			// updated against this map's resource id.
			this.SerializeXMLWrapper(repository, fileResourceId, overwrite);
			this.UpdateLayerIsReferencedFlags(repository.RepositoryDirectory.FullName, this.ResourceId);
		}
		public void Load(IDisplayModelRepository repository, string fileResourceId)
		{
			// Reads the map XML into Definition and then rebuilds the layer list from it; a
			// definition with no layer array leaves the list empty.
			this.DeserializeXMLWrapper(repository, fileResourceId, this.DisplayModel.ResourceId);
            this.Layers.Clear();
			if (this.Definition.DisplayModelMapLayer == null)
			{
				return;
			}
            Dictionary<string, StyleConverter> cachedConverterList = null;
            string originalFileName = string.Empty;
			try
			{
                for (int i = 0; i < this.Definition.DisplayModelMapLayer.Length; i++)
                {
                    DisplayModelMapLayer displayModelMapLayer = (DisplayModelMapLayer)DisplayModelMapLayerFactory.Create();
                    displayModelMapLayer.DisplayModelMap = this;
                    // Each new layer shares its schema entry with the definition array, which
                    // keeps the two aligned.
                    Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType displayModelMapLayerType = this.Definition.DisplayModelMapLayer[i];
                    displayModelMapLayer.DisplayModelMapLayerType = displayModelMapLayerType;
                    try
                    {
                        string resourceIdBlockDefinitionDwg = displayModelMapLayerType.BlockDefinitionDWG;
                        BlockDefinitionDwg blockDefinitionDwg;
                        if (!string.IsNullOrEmpty(resourceIdBlockDefinitionDwg))
                        {
                            // The block definition is attached to the layer before it loads, so a
                            // load failure still leaves it on the layer for cleanup.
                            blockDefinitionDwg = (BlockDefinitionDwg)BlockDefinitionDwgFactory.Create();
                            blockDefinitionDwg.DisplayModelMapLayer = displayModelMapLayer;
                            displayModelMapLayer.BlockDefinitionDwg = blockDefinitionDwg;
                            blockDefinitionDwg.Load(repository, resourceIdBlockDefinitionDwg);
                        }
                        // The drawing file name is read once per Load, on the first layer, from
                        // the working database; when that database has no file name, its original
                        // file name is used.
                        if (string.IsNullOrEmpty(originalFileName))
                        {
                            originalFileName = HostApplicationServices.WorkingDatabase.Filename;
                            if (string.IsNullOrEmpty(originalFileName))
                            {
                                originalFileName = HostApplicationServices.WorkingDatabase.OriginalFileName;
                            }
                        }

                        string path = originalFileName;

                        // A layer whose block definition file exists on disk uses that file for
                        // its style converter; all other layers use the current drawing.
                        if (displayModelMapLayer.BlockDefinitionDwg != null 
                            && !string.IsNullOrEmpty(displayModelMapLayer.BlockDefinitionDwg.FileName))
                        {
                            FileInfo blockDefinitionFile = ((DisplayModelObject)(object)displayModelMapLayer.BlockDefinitionDwg).File;
                            if (blockDefinitionFile != null && blockDefinitionFile.Exists)
                            {
                                path = displayModelMapLayer.BlockDefinitionDwg.FileName;
                            }
                        }

                        //Cache stylconverters so they only get loaded once for each unique dwg.  


                        if (cachedConverterList == null)
                        {
                            cachedConverterList = new Dictionary<string, StyleConverter>();
                        }
                        StyleConverter converter = null;

                        // One StyleConverter is created per distinct path, so layers sharing a
                        // drawing share a converter; with three layers all using the drawing, only
                        // one is created.
                        if (cachedConverterList.ContainsKey(path))
                        {
                            converter = cachedConverterList[path];
                        }
                        else
                        {
                            converter = new StyleConverter(path);
                            cachedConverterList.Add(path, converter);
                        }
                        

                        displayModelMapLayer.CachedStyleConverter = converter;

                        // The layer is loaded from the resource id stored in its map entry, using
                        // the converter set just above.
                        displayModelMapLayer.Load(repository, displayModelMapLayerType.MapLayer.ResourceId);

                    }
                    catch (ResourceInvalidException ex)
                    {
                        // For these four exception types, the layer is reported and marked invalid
                        // but still added, so the list stays aligned with the definition until
                        // RemoveInvalidLayers drops it. Any other exception ends Load with a
                        // partly filled list.
                        ErrorReport.WriteWarningToPrompt(string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ErrorUnableToLoadLayer, displayModelMapLayerType.MapLayer.ResourceId, ex.Message));
                        displayModelMapLayer.InvalidateLayer();
                    }
                    catch (ResourceDoesNotExistException ex2)
                    {
                        ErrorReport.WriteWarningToPrompt(string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ErrorUnableToLoadLayer, displayModelMapLayerType.MapLayer.ResourceId, ex2.Message));
                        displayModelMapLayer.InvalidateLayer();
                    }
                    catch (RMFileNotReadableException ex3)
                    {
                        ErrorReport.WriteWarningToPrompt(string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ErrorUnableToLoadLayer, displayModelMapLayerType.MapLayer.ResourceId, ex3.Message));
                        displayModelMapLayer.InvalidateLayer();
                    }
                    catch (DisplayModelException ex)
                    {
                        ErrorReport.WriteWarningToPrompt(string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ErrorUnableToLoadLayer, displayModelMapLayerType.MapLayer.ResourceId, ex.Message));
                        displayModelMapLayer.InvalidateLayer();
                    }
                    this.Layers.Add(displayModelMapLayer);
                }
			}
			finally
			{
				// Every cached converter is disposed when loading ends, even after an exception,
				// so the layers' CachedStyleConverter references point to disposed objects once
				// Load returns.
				if (cachedConverterList != null)
				{
					foreach (KeyValuePair<string,StyleConverter> cachedConverter in cachedConverterList)
					{
						cachedConverter.Value.Dispose();
					}
				}
			}
			// Invalid layers are removed only after the whole list is built; RemoveLayer removes
			// their definition entries as well.
			this.RemoveInvalidLayers();
		}
		public void Delete(IDisplayModelRepository repository, bool deep)
		{
			// Validation runs first and throws if the map's layers and definition entries do not
			// match.
			this.Validate();
			if (deep)
			{
				foreach (DisplayModelMapLayer displayModelMapLayer in this.Layers)
				{
					// With deep deletion, only layers whose files share the map file's root path
					// are deleted; a read-only layer is reported as a warning and the map file is
					// still deleted.
					if (repository.ValidAndEqualRootPaths(displayModelMapLayer.FileName, this.FileName, System.IO.Path.DirectorySeparatorChar.ToString()))
					{
						try
						{
							displayModelMapLayer.Delete(repository, true);
						}
						catch (RMFileReadOnlyException ex)
						{
							ErrorReport.WriteWarningToPrompt(Environment.NewLine + ex.Message + Environment.NewLine);
						}
					}
				}
			}
			this.Delete(repository);
		}
		public void Validate()
		{
			// A null layer array is valid only together with an empty list; otherwise the array
			// length must equal the list count. For example, 3 entries and 2 layers throws.
			if (this.Definition.DisplayModelMapLayer == null)
			{
				if (this.Layers.Count != 0)
				{
					throw new ValidationException(this.Definition.Name, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionLayerDefinitionHaveToCorrespond);
				}
			}
			else
			{
				if (this.Definition.DisplayModelMapLayer.Length != this.Layers.Count)
				{
					throw new ValidationException(this.Definition.Name, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionLayerDefinitionAndLayerArrayHaveToCorrespond);
				}
			}
			// Validate also fills in a missing window status, so calling it can change the
			// definition.
			if (this.Definition.WindowStatus == null)
			{
				this.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
			}
		}
		public object Clone()
		{
			IDisplayModelMap displayModelMap = DisplayModelMapFactory.Create(this.settings);
			// The definition is copied by serializing it to XML and reading it back into the new
			// map; each layer is then cloned and pointed at the new map. The clone's DisplayModel
			// is not set here.
			string definitionString = this.SerializeDefinition();
			displayModelMap.SetDefinitionFromXml(definitionString);
			foreach (DisplayModelMapLayer displayModelLayer in this.Layers)
			{
				IDisplayModelMapLayer mapLayer = (IDisplayModelMapLayer)displayModelLayer.Clone();
				displayModelMap.Layers.Add(mapLayer);
				mapLayer.DisplayModelMap = displayModelMap;
			}
			displayModelMap.Validate();
			return displayModelMap;
		}
		public override object XMLWrapper
		{
			get
			{
				return this.Definition;
			}
			set
			{
				// Setting a value that is not a schema DisplayModelMap throws an
				// InvalidCastException.
				this.definition = (Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMap)value;
			}
		}
		private void AddMapLayerDefinitions(Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] mapLayerDefinitionsToAdd, int index)
		{
			// A null or empty array changes nothing.
			if (mapLayerDefinitionsToAdd == null || mapLayerDefinitionsToAdd.Length == 0)
			{
				return;
			}
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] oldLayerDefinitions = this.Definition.DisplayModelMapLayer;
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] newLayerDefinitions;
			if (oldLayerDefinitions == null)
			{
				newLayerDefinitions = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[mapLayerDefinitionsToAdd.Length];
				mapLayerDefinitionsToAdd.CopyTo(newLayerDefinitions, 0);
			}
			else
			{
				newLayerDefinitions = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[oldLayerDefinitions.Length + mapLayerDefinitionsToAdd.Length];
				// An index below zero or past the old length appends the new entries after the old
				// ones.
				if (index < 0 || index > oldLayerDefinitions.Length)
				{
					oldLayerDefinitions.CopyTo(newLayerDefinitions, 0);
					mapLayerDefinitionsToAdd.CopyTo(newLayerDefinitions, oldLayerDefinitions.Length);
				}
				else
				{
					// Fills the new array in one pass. Old entries go before index, then all new
					// entries, then the rest of the old ones. For example, old [a,b,c] with [x,y]
					// at index 1 gives [a,x,y,b,c]. i is the target slot, i1 the next old entry
					// and i2 the next new one.
					int i = 0;
					int i1 = 0;
					int i2 = 0;
					IEnumerator ie = newLayerDefinitions.GetEnumerator();
					while (ie.MoveNext())
					{
						bool insertNew = i >= index && i2 < mapLayerDefinitionsToAdd.Length;
						if (insertNew)
						{
							newLayerDefinitions[i] = mapLayerDefinitionsToAdd[i2];
							i2++;
						}
						else
						{
							newLayerDefinitions[i] = oldLayerDefinitions[i1];
							i1++;
						}
						i++;
					}
				}
			}
			this.Definition.DisplayModelMapLayer = newLayerDefinitions;
		}
		private void RemoveInvalidLayers()
		{
			// Invalid layers are collected first because removing them from the list inside the
			// foreach over that list would throw.
			IList<IDisplayModelMapLayer> invalidLayerList = new List<IDisplayModelMapLayer>();
			foreach (DisplayModelMapLayer layer in this.layers)
			{
				if (!layer.IsValidLayer)
				{
					invalidLayerList.Add(layer);
				}
			}
			foreach (IDisplayModelMapLayer layer in invalidLayerList)
			{
				this.RemoveLayer(layer);
				if (layer.BlockDefinitionDwg != null)
				{
					// The block definition is detached from each removed layer.
					layer.BlockDefinitionDwg = null;
				}
			}
		}
		private Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] ExcludeLayerFromDefinition(IDisplayModelMapLayer displayModelMapLayer)
		{
			// Entries are matched by reference to the layer's schema object, so only the entry
			// that belongs to that layer is left out.
			if (!this.layers.Contains(displayModelMapLayer) || this.layers.Count == 0)
			{
				return this.Definition.DisplayModelMapLayer;
			}
			IList<Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType> layerList = new List<Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType>();
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] layerDefinitions = this.Definition.DisplayModelMapLayer;
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] array = layerDefinitions;
			for (int i = 0; i < array.Length; i++)
			{
				Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType layerDefinition = array[i];
				if (layerDefinition != displayModelMapLayer.DisplayModelMapLayerType)
				{
					layerList.Add(layerDefinition);
				}
			}
			int count = layerList.Count;
			Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[] result = new Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapLayerType[count];
			// The result is an empty array, not null, when the removed layer was the only entry.
			if (count > 0)
			{
				layerList.CopyTo(result, 0);
			}
			return result;
		}
		private void UpdateLayerIsReferencedFlags(string repositoryPath, string referenceResourceId)
		{
			foreach (DisplayModelMapLayer displayModelLayer in this.Layers)
			{
				// Each layer checks whether it is referenced by the map with the given resource id
				// under the repository path.
				displayModelLayer.UpdateIsReferencedFlag(repositoryPath, referenceResourceId);
			}
		}
		public IDisplayModelTreeNode Parent
		{
			get
			{
				return this.DisplayModel;
			}
		}
		public IList<IDisplayModelTreeNode> Children
		{
			get
			{
				return this.GetChildren(DisplayModelTreeChildrenOrder.StoredOrder);
			}
		}
		public IList<IDisplayModelTreeNode> GetChildren(DisplayModelTreeChildrenOrder ordering)
		{
			// Children are copied into a new list, so sorting or changing the result leaves Layers
			// untouched; SortedOrder sorts them by name with NameAlphabeticalComparer.
			NameAlphabeticalComparer comparer = new NameAlphabeticalComparer();
			List<IDisplayModelTreeNode> layers = new List<IDisplayModelTreeNode>(this.Layers.Count);
			foreach (IDisplayModelMapLayer layer in this.Layers)
			{
				layers.Add(layer);
			}
			if (ordering == DisplayModelTreeChildrenOrder.SortedOrder)
			{
				layers.Sort(comparer);
			}
			return layers;
		}
		public string NodeName
		{
			get
			{
				return this.Definition.Name;
			}
			set
			{
				this.Definition.Name = value;
			}
		}
	}
}
