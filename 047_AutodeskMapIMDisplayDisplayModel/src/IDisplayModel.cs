/*
 * Declares the root node of the display model tree, which holds a schema definition and a list of
 * maps and takes loading, saving, cloning and tree navigation from the interfaces it extends. Maps
 * can be added by name, as empty maps, by reading one from a repository, or as an existing map
 * object.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A display model: its definition and the maps it holds.
    /// </summary>
    public interface IDisplayModel : IDisplayModelTreeNode, IDisplayModelItem, ISavable, ICloneable
    {
        Schema.DisplayModel Definition { get; set; }

        /// <summary>
        /// The key is a map's resource id, not its position in Maps.
        /// </summary>
        IDisplayModelMap this[string mapResourceId] { get; }

        IList<IDisplayModelMap> Maps { get; }

        bool HasLoadOnOpenLayers { get; }

        bool IsUnsaved { get; }

        bool IsInternal { get; set; }

        bool ContainsProviderSpecificFunctions { get; }

        bool ContainsAnyLayers { get; }

        string LastMatchedResourceId { get; set; }

        IDisplayModelMap AddMap(string mapName);

        IDisplayModelMap AddEmptyMap(string mapName);

        IDisplayModelMap AddMap(IDisplayModelRepository repository, string mapResourceId);

        void AddMap(IDisplayModelMap map);

        bool RemoveMap(IDisplayModelMap map);

        void EnforceDocumentName(string documentName);

        bool CanWriteDisplayModelFiles(IDisplayModelRepository repository);

        void StripProviderSpecificFunctions();

        void Backup(string filename);

        void Backup(string filename, string basePath, bool overwrite, string zipFileComment);

        string SerializeDefinition();

        void SetDefinitionFromXml(string xml);
    }
}
