using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.Settings;
using ICSharpCode.SharpZipLib.Zip;
using OSGeo.MapGuide;
using JetBrains.Annotations;
using Autodesk.Map.IM.Tools.Extensions;
using Environment = System.Environment;
using StringComparison = System.StringComparison;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// A display model wrapper class providing some convenience methods.
	/// </summary>
	internal class DisplayModel : DisplayModelXmlObject, IDisplayModel, IDisplayModelXmlItem
    {
		/// <summary>
		/// Settings pass through to every map this model creates, loads or clones.
		/// </summary>
		private ISettings settings;
        private Schema.DisplayModel definition;
		private List<IDisplayModelMap> maps;

		/// <summary>
		/// Create a display model.
		/// </summary>
		public DisplayModel(ISettings settings)
        {
	        this.settings = settings;
            this.definition = new Schema.DisplayModel();
            this.maps = new List<IDisplayModelMap>();
        }

		/// <summary>
		/// The data model.
		/// </summary>
		public Schema.DisplayModel Definition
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

		/// <summary>
		/// Get a map from its resource id.
		/// </summary>
		/// <param name="mapResourceId">The resource id.</param>
		/// <returns>The display model map or null if no map was found.</returns>
		public IDisplayModelMap this[string mapResourceId]
		{
			get
			{
				if (mapResourceId == null)
					throw new ArgumentNullException("mapResourceId");
				if (mapResourceId.Length == 0)
					throw new ArgumentException("Parameter must not be an empty string", "mapResourceId");

				foreach (IDisplayModelMap map in this.Maps)
				{
					// Matching goes through ResourceIdComparer, not plain string equality, unlike
					// the duplicate check in AddMap.
					if (ResourceIdComparer.Instance.Equals(mapResourceId, map.ResourceId))
						return map;
				}
				return null;
			}
		}

		/// <summary>
		/// The maps.
		/// </summary>
		public IList<IDisplayModelMap> Maps
        {
            get 
            { 
                return this.maps;
            }
        }

		public bool HasLoadOnOpenLayers
		{
			get
			{
				bool hasLoadOnOpenLayers = false;
				foreach (IDisplayModelMap map in this.Maps)
				{
					// A map may have no layer array at all, so it is skipped instead of
					// enumerated.
					if (map.Definition.DisplayModelMapLayer != null)
					{
						foreach (DisplayModelMapLayerType layer in map.Definition.DisplayModelMapLayer)
						{
							if (layer.LoadOnOpenWorkspace)
							{
								hasLoadOnOpenLayers = true;
								break;
							}
						}
						if (hasLoadOnOpenLayers)
							break;
					}
				}
				return hasLoadOnOpenLayers;
			}
		}

		/// <summary>
		/// Add an empty display model map to this model.
		/// </summary>
		/// <param name="mapName">Name of the map.</param>
		/// <returns>A display model map.</returns>
        public IDisplayModelMap AddMap(string mapName)
        {
	        return AddEmptyMap(mapName);
        }

		/// <summary>
		/// Add an empty display model map to this model.
		/// </summary>
		/// <param name="mapName">Name of the map.</param>
		/// <returns>A display model map.</returns>
		public IDisplayModelMap AddEmptyMap(string mapName)
        {
            IDisplayModelMap map = DisplayModelMapFactory.Create(settings);
	        map.DisplayModel = this;
            map.Definition.Name = mapName;
            // An empty array, not null, so code reading the groups of a new map can enumerate them
            // without a null check.
            map.Definition.MapLayerGroup = new OrderedMapLayerGroupType[0]; // Create default empty map layer group
            this.maps.Add(map);
            return map;
        }

		/// <summary>
		/// Add a map that is stored as a file to this model.
		/// </summary>
		/// <param name="repository">The repository where to store the display model map.</param>
		/// <param name="mapResourceId">The location where to store the display model map in the repository.</param>
		/// <returns>A display model map.</returns>
        public IDisplayModelMap AddMap(IDisplayModelRepository repository, string mapResourceId)
		{
            if (repository == null)
                throw new ArgumentNullException("repository");
			if (string.IsNullOrEmpty(mapResourceId))
				throw new ArgumentNullException("mapResourceId");

			// Check for duplicates
			foreach (IDisplayModelMap m in this.Maps)
			{
				// The duplicate check uses ordinal string equality, so ids that differ only in
				// case or form are both accepted.
				if (m.ResourceId == mapResourceId)
				{
					throw new DisplayModelException(mapResourceId, string.Format(Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionMapAlreadyPartOfDisplayModel, this.resourceId));
				}
			}

			DisplayModelMap map = new DisplayModelMap(settings);
	        map.DisplayModel = this;
			// The map is added only after Load succeeds; a failed load leaves Maps unchanged.
			map.Load(repository, mapResourceId);
			this.Maps.Add(map);
            return map;
        }

		/// <summary>
		/// Add an existing display model map to this model.
		/// </summary>
		/// <param name="map">The map to add.</param>
		public void AddMap(IDisplayModelMap map)
		{
			// A map already in the list is neither re-parented nor added a second time.
			if (!this.Maps.Contains(map))
			{
				map.DisplayModel = this;
				this.Maps.Add(map);
			}
		}

		/// <summary>
		/// Remove a display model map from this model.
		/// </summary>
		/// <param name="map">The map to remove.</param>
		/// <returns>true if removal was successful.</returns>
		public bool RemoveMap(IDisplayModelMap map)
        {
            return this.maps.Remove(map);
        }

		/// <summary>
		/// Set the FeatureSourceResourceId for all layers to the document name in the resourceId.
		/// </summary>
		public void EnforceDocumentName(string documentName)
		{
			foreach (IDisplayModelMap map in this.Maps)
			{
				// A map may have no layer array at all, so it is skipped, as in
				// HasLoadOnOpenLayers.
				if (map.Definition.DisplayModelMapLayer == null)
					continue;
				foreach (DisplayModelMapLayerType layer in map.Definition.DisplayModelMapLayer)
					layer.FeatureSourceResourceId = documentName;
			}
		}

        public string LastMatchedResourceId { get; set; }
		
		/// <summary>
		/// Iterate the DMF hierarchy, if valid will return 
		/// true, otherwise false. If needed, individual issues can be reported and
		/// user specific decisions can be made.
		/// </summary>
        public bool CanWriteDisplayModelFiles(IDisplayModelRepository repository)
        {
            bool canSave = true;

            // Uses &= instead of returning early, so every map's CanWrite still runs and can
            // report its own issues.
            canSave &= CanWrite(repository);

            foreach(DisplayModelMap map in this.Maps)
            {
                canSave &= map.CanWrite(repository);
            }

            return canSave;
        }
		
		public bool IsUnsaved
		{
			get { return (!IsSaved); }
		}

        /// <summary>
        /// Flag to indicate whether the DisplayModel is internally created, e.g to use 
        /// as a scratchpad or placeholder 
        /// </summary>
        public bool IsInternal { get; set; }

		/// <summary>
		/// Whether the map contains providers that needs to be stripped before 
		/// saving.
		/// </summary>
		public bool ContainsProviderSpecificFunctions
		{
			get
			{
				// With no layers anywhere there is nothing to strip, so the answer is false
				// without walking the maps.
				if (!ContainsAnyLayers) 
					return false;

				if(Maps != null)
				{
					foreach (IDisplayModelMap map in Maps)
					{
						if (map.Layers != null)
						{
							foreach (DisplayModelMapLayer layer in map.Layers)
							{
								if (layer.ContainsProviderSpecificFunctions)
									return true;
							}
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Whether the map contains any layers.
		/// </summary>
		public bool ContainsAnyLayers
		{
			get
			{
				if (Maps != null)
				{
					foreach (IDisplayModelMap map in Maps)
						if (map.Layers.Count > 0)
							return true;
				}

				return false;
			}
		}

		public void StripProviderSpecificFunctions()
		{
			if (!ContainsAnyLayers) 
				return;

			if (Maps != null)
			{
				foreach (IDisplayModelMap map in Maps)
				{
					if (map.Layers != null)
					{
						foreach (DisplayModelMapLayer layer in map.Layers)
						{
							if (layer.ContainsProviderSpecificFunctions)
								layer.StripProviderSpecificFunctions();
						}
					}
				}
			}
		}

		/// <summary>
		/// Backup the complete display model (including maps).
		/// </summary>
		/// <param name="filename">Backup's filename. If no extension is specified the tbdm.zip suffix will be attached to it.</param>
		public void Backup([NotNull] string filename)
		{
			Backup(filename, string.Empty, true, string.Empty);
		}

		/// <summary>
		/// Backup the complete display model (including maps).
		/// </summary>
		/// <param name="filename">Backup's filename. If no extension is specified the tbdm.zip suffix will be attached to it.</param>
		/// <param name="basePath">Cut off this base path in archived files.</param>
		/// <param name="overwrite">Specify if existing files should be overwritten</param>
		/// <param name="zipFileComment">Set the comment within the zip. (<see cref="ZipOutputStream.SetComment(string)"/>)</param>
		public void Backup([NotNull] string filename, [CanBeNull] string basePath, bool overwrite,
			[CanBeNull] string zipFileComment)
		{
			if (filename == null) throw new ArgumentNullException("filename");

			// Backup zips files already on disk, so a model that has never been saved has nothing
			// to archive.
			if (IsUnsaved)
				throw new DisplayModelIsNotSerializedException(ResourceId, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionDisplayModelIsNotSerialized);

			try
			{
				// For example, "dm" becomes "dm.tbdm.zip" and "DM.TBDM.ZIP" is kept as is; a name
				// like "dm.zip" still gets the suffix.
				if (!filename.EndsWith(".tbdm.zip", StringComparison.InvariantCultureIgnoreCase))
					filename += ".tbdm.zip";

				var backupFile = new FileInfo(filename);
				if (backupFile.IsWriteable() == false)
					throw new DisplayModelBackupFailedException(ResourceId, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionDisplayModelBackupFailedNotWriteable);

				IDictionary<string, string> files = new Dictionary<string, string>();

				// Dictionary.Add throws on a duplicate file path, and the outer catch turns that
				// into a backup failure.
				files.Add(PrepareEntries(this, basePath));
				foreach (DisplayModelMap m in Maps)
				{
					files.Add(PrepareEntries(m, basePath));
					foreach (DisplayModelMapLayer layer in m.Layers)
					{
						files.Add(PrepareEntries(layer, basePath));

						var bwd = layer.BlockDefinitionDwg as BlockDefinitionDwg;
						if (bwd != null)
							files.Add(PrepareEntries(bwd, basePath));
					}
				}

				// All entries are collected and checked before any existing archive is deleted, so
				// a missing file leaves the old backup in place.
				if (backupFile.Exists)
				{
					if (!overwrite)
						throw new DisplayModelBackupFailedException(ResourceId, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionDisplayModelBackupFailedFileAlreadyExists);

					try
					{
						backupFile.Delete();
					}
					catch (System.Exception ex)
					{
						throw new DisplayModelBackupFailedException(ResourceId, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionDisplayModelBackupFailedNotWriteable, ex);
					}
				}

				var realBackupFile = new FileInfo(filename);
				using (var outputStream = new ZipOutputStream(realBackupFile.OpenWrite()))
				{
					outputStream.SetLevel(6);
					try
					{
						foreach (var file in files)
						{
							AddToZip(outputStream, file.Key, file.Value);
						}

						if (!string.IsNullOrEmpty(zipFileComment))
						{
							outputStream.SetComment(zipFileComment);
						}
					}
					finally
					{
						// Finish writes the zip central directory, even when adding an entry fails
						// partway.
						outputStream.Finish();
						outputStream.Close();
					}
				}
			}
			catch (SystemException e)
			{
				throw new DisplayModelBackupFailedException(ResourceId, Properties.Resources.ExceptionDisplayModelBackupZipOperationFailed, e);
			}
		}
		private static KeyValuePair<string, string> PrepareEntries([NotNull] DisplayModelObject dmObject, [CanBeNull] string basePath)
		{
			if (dmObject == null)
				throw new ArgumentNullException("dmObject");

			string fileName = dmObject.FileName;
			if (string.IsNullOrEmpty(fileName))
				throw new DisplayModelIsNotSerializedException(dmObject.ResourceId, Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources.ExceptionDisplayModelIsNotSerialized);

			// Create a suitable entry name.
			string entry = fileName;
			if (!string.IsNullOrEmpty(basePath))
			{
				// The prefix check is case-sensitive, and Replace removes every occurrence of
				// basePath, not just the leading one. For example, "C:\dm\a.tbdm" with basePath
				// "C:\dm" gives "\a.tbdm".
				if (fileName.StartsWith(basePath))
					entry = fileName.Replace(basePath, string.Empty);
			}
			return new KeyValuePair<string, string>(fileName, entry);
		}
		private static void AddToZip([NotNull] ZipOutputStream outputZip, [NotNull] string displayModelFile, [NotNull] string entryName)
		{
			FileInfo fileToCompress = new FileInfo(displayModelFile);

			using (Stream inputStream = fileToCompress.OpenRead())
			{
				ZipEntry entry = new ZipEntry(entryName);
				outputZip.PutNextEntry(entry);

				// For example, a 300 byte file gets a 300 byte buffer and a 5 MB file a 1 MB
				// buffer; an empty file gives size 0, Read returns 0, and the entry stays empty.
				int bufferSize = (int)Math.Min(1 << 20, inputStream.Length); // Max. 1MB
				var buffer = new byte[bufferSize];

				int bytesRead = inputStream.Read(buffer, 0, bufferSize);
				while (bytesRead > 0)
				{
					outputZip.Write(buffer, 0, bytesRead);
					bytesRead = inputStream.Read(buffer, 0, bufferSize);
				}
			}
		}

		/// <summary>
		/// Save this display model as a file.
		/// </summary>
		/// <param name="repository">The repository where to store the display model.</param>
		/// <param name="fileResourceId">The file location in the repository.</param>
		/// <param name="overwrite">Whether to overwrite existing files or not.</param>
		public override void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite)
        {
            DMResourceId resourceInfo = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);

			// Validate runs first so that a minimized last map is reset before the model is
			// written.
			Validate();

            // Save maps
            string[] mapResourceIds = new string[this.Maps.Count];
            for (int i = 0; i < this.Maps.Count; i++)
            {
                DisplayModelMap map = (DisplayModelMap)this.Maps[i];
                string mapResourceId = map.ResourceId;
	            if (string.IsNullOrEmpty(mapResourceId))
	            {
		            // For example, the second map without an id becomes "<dir>/Map2", made unique
		            // with the .tbdmmap extension.
		            mapResourceId = resourceInfo.Directory + "/Map" + (i + 1).ToString(CultureInfo.InvariantCulture);
					mapResourceId = MakeUniqueResourceName(repository, mapResourceId, ".tbdmmap");
	            }

                // Store the map as xml
				try
				{
					map.SaveAs(repository, mapResourceId, overwrite);
				}
				catch (WriteFailedException ex)
				{
					// A map that fails to write produces only a warning; its current ResourceId is
					// still recorded below.
					ErrorReport.WriteWarningToPrompt(Environment.NewLine + ex.Message + Environment.NewLine);
				}
                mapResourceIds[i] = map.ResourceId;
            }

            // The map id list is rebuilt in the same order as Maps, so Load restores the same
            // order.
            this.Definition.DisplayModelMapResourceId = mapResourceIds;

			// Store this xml
			SerializeXMLWrapper(repository, fileResourceId, overwrite);
		}

		/// <summary>
		/// Load a display model from a file.
		/// </summary>
		/// <param name="repository">The repository from where to load the display model.</param>
		/// <param name="fileResourceId">The file location in the repository.</param>
		public void Load(IDisplayModelRepository repository, string fileResourceId)
        {
			if (repository == null)
				throw new ArgumentNullException("repository");
			if (string.IsNullOrEmpty(fileResourceId))
				throw new ArgumentNullException("fileResourceId");

            // Load this xml
			DeserializeXMLWrapper(repository, fileResourceId, null);

            // Load maps
			this.Maps.Clear();
			// Throws if the loaded definition has no map id array.
			for (int i = 0; i < this.Definition.DisplayModelMapResourceId.Length; i++ )
            {
                string mapResourceId = (string)this.Definition.DisplayModelMapResourceId[i];

                // Load the map from the xml
				DisplayModelMap map = new DisplayModelMap(settings);
				map.DisplayModel = this;
	            map.Load(repository, mapResourceId);
                
                // Add it to the maps collection
				this.Maps.Add(map);
            }

			// Correct things
			Validate();
        }

		/// <summary>
		/// Delete it.
		/// </summary>
		/// <param name="repository"></param>
		/// <param name="deep">Delete also the children (maps and layers)</param>
		public void Delete(IDisplayModelRepository repository, bool deep)
		{
			// Correct things
			Validate();

			// Delete the maps of this display model
			if (deep)
				foreach (DisplayModelMap map in Maps)
					map.Delete(repository, true);

			// Delete the maps resource file
			Delete(repository);
		}

		public void Validate()
		{
			if(this.Maps == null)
				throw new ValidationException(Definition.Name, @"Maps is null.");

			if(this.Maps.Count > 0)
			{
				// Only the last map is checked: if it is minimized, its window status falls back
				// to the default.
				IDisplayModelMap map = (IDisplayModelMap)Maps[this.Maps.Count - 1];
				if(map.Definition != null && map.Definition.WindowStatus != null && (map.Definition.WindowStatus.WindowState == Schema.WindowStatusTypeWindowState.Minimized))
					map.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
			}
		}

		/// <summary>
		/// Create a clone of this display model.
		/// </summary>
        public object Clone()
        {
            // The clone shares no definition objects with this model, because it is rebuilt from
            // serialized XML.
            IDisplayModel clone = DisplayModelFactory.Create(settings);
			string xml = this.SerializeDefinition();
            clone.SetDefinitionFromXml(xml);

            IDisplayModelMap displayModelMap;
			foreach (DisplayModelMap map in this.Maps)
            {
                displayModelMap = (IDisplayModelMap)map.Clone();
				clone.Maps.Add(displayModelMap);
				// Each cloned map is re-parented to the clone, not left pointing at this model.
				displayModelMap.DisplayModel = clone;
            }
			clone.Validate();

            return clone;
        }

		/// <summary>
		/// Get or set the data model wrapper.
		/// </summary>
		public override object XMLWrapper
		{
			get
			{
				return Definition; 
			}
			set 
			{ 
				// The cast throws InvalidCastException for any other type, and
				// SetDefinitionFromXml reports that as invalid XML.
				this.definition = (Schema.DisplayModel)value; 
			}
		}

		#region IDisplayModelTreeNode Members

		public IDisplayModelTreeNode Parent
		{
			// The display model is the root of the tree, so it has no parent.
			get { return null; }
		}

		public IList<IDisplayModelTreeNode> Children
		{
			get { return GetChildren(DisplayModelTreeChildrenOrder.StoredOrder); }
		}

		public IList<IDisplayModelTreeNode> GetChildren(DisplayModelTreeChildrenOrder ordering)
		{
			IComparer<IDisplayModelTreeNode> nameCompare = new NameAlphabeticalComparer();

			// The list is a fresh copy, so sorting or changing it leaves Maps untouched.
			List<IDisplayModelTreeNode> children = new List<IDisplayModelTreeNode>(Maps.Count);
			
			foreach (IDisplayModelMap map in Maps)
			{
				IDisplayModelTreeNode child = map;
				if (child != null)
					children.Add(child);
			}

			if (ordering == DisplayModelTreeChildrenOrder.Alphabetical)
				children.Sort(nameCompare);

			return children;
		}

		public string NodeName
		{
			get { return Definition.Name; }
			set { Definition.Name = value; }
		}

		#endregion
	}
}
