using AcPlatDB = Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.ResourceManager
{
    /// <summary>
    /// Only the members from TopobaseDisplayModel on map to a file ending. All and
    /// AllDisplayModelFiles select groups of files when listing resources.
    /// </summary>
    public enum FileType
    {
        All,
        AllDisplayModelFiles,
        TopobaseDisplayModel,
        TopobaseDisplayModelMap,
        FeatureSource,
        Layer,
        SymbolLibrary,
    }

    /// <summary>
    /// An implementation resolves each identifier against RepositoryBasePath. In ResourceService
    /// the identifier's Path names a folder and its Name names a file in that folder. A null
    /// identifier stands for the repository root.
    /// </summary>
    public interface IResourceService
    {
        /// <summary>
        /// Stores the repository-path
        /// </summary>
        string RepositoryBasePath { get; set; }

        /// <summary>
        /// Create ReportsXml of directory.
        /// </summary>
        /// <param name="resourceIdentifier"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        MgByteReader EnumerateResources(MgResourceIdentifier resourceIdentifier, FileType fileType);
        
        /// <summary>
        /// Get asked Content from Repository
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        MgByteReader GetResourceContent(MgResourceIdentifier resource);
        
        /// <summary>
        /// Saves the resource from Message-Data.
        /// </summary>
        /// <param name="resourceIdentifier"></param>
        /// <param name="content"></param>
        /// <param name="header"></param>
        void SetResource(MgResourceIdentifier resourceIdentifier, MgByteReader content, MgByteReader header);
        
        /// <summary>
        /// Sets the Resource when it is a DisplayModel.
        /// </summary>
        /// <param name="resourceIdentifier">The resource identifier.</param>
        /// <param name="database">The database.</param>
        void SetResource(MgResourceIdentifier resourceIdentifier, AcPlatDB.Database database);

        /// <summary>
        /// Sets a resource when it is a DisplayModel.
        /// </summary>
        /// <param name="resourceIdentifier"></param>
        /// <param name="mapResourceId"></param>
        /// <param name="layerSybmols">Symbollibraries to use</param>
        void SetResource(MgResourceIdentifier resourceIdentifier, MgResourceIdentifier mapResourceId, ICollection<string> layerSybmols);
        
        /// <summary>
        /// Check whether exists on server
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        bool ResourceExists(MgResourceIdentifier resource);

        /// <summary>
        /// Deletes the Ressource with given identifier.
        /// </summary>
        /// <param name="resource">identifier</param>
        void DeleteResource(MgResourceIdentifier resource);
    }
}
