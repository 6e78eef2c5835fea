using System.Collections.Generic;

using Autodesk.Gis.Map.Platform;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using OSGeo.MapGuide;

using Autodesk.Map.IM.GwsInterface;

namespace Autodesk.Map.IM.Data.Provider.FDO.DwgBoundFeatureSourceCache
{
    /// <summary>
    /// Creates a new instance of a FeatureSourceIdentifierCache based on the global configuration.
    /// </summary>
    public static class FeatureSourceIdentifierCacheFactory
    {
        private static readonly object SyncRoot = new object();

        private static volatile IFeatureSourceIdentifierCache instance = null;

        public static IFeatureSourceIdentifierCache Instance
        {
            get
            {
                // Double-checked locking; volatile on the field makes sure a second thread sees
                // the fully built instance once the outer check passes.
                if (instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (instance == null)
                            instance = new FeatureSourceCache(); 
                    }
                }

                return instance;
            }
        }
    }

    /// <summary>
    /// Cache to map global feature source ids to drawing feature source ids
    /// </summary>
    /// <remarks>Right now, not all scnearios involving feature source ids are cached, causing performance issues.  
    /// Pay attention to cache invalidation.
    /// </remarks>
    internal class FeatureSourceCache : IFeatureSourceIdentifierCache
    {
        /// <summary>
        /// Key: Global Feature Source
        /// Value: drawing-bound feature source
        /// </summary>
        private readonly IDictionary<string, string> mapGlobalToDwgBound = new Dictionary<string, string>();

        public FeatureSourceCache()
        {
            // One shared instance subscribes once for its whole lifetime; the handlers are never
            // removed, so the cache stays reachable from these services.
            AcMapResourceService mapResourceService = (AcMapResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
            mapResourceService.ResourceAdded += new ResourceAddedHandler(mapResourceService_ResourceAdded);
            mapResourceService.ResourceModified += new ResourceModifiedHandler(mapResourceService_ResourceModified);
            mapResourceService.ResourceRemoved += new ResourceRemovedHandler(mapResourceService_ResourceRemoved);

            // Entries belong to the active drawing, so every switch, deactivation or close of a
            // drawing empties the map before another drawing's ids could be served from it.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated += new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDeactivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed += new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDestroyed);
        }

        /// <summary>
        /// Any resource add, change or removal may alter which drawing-bound source a global id
        /// resolves to, so the whole map is dropped rather than one entry.
        /// </summary>
        private void mapResourceService_ResourceAdded(object sender, AcMapResourceEventArgs args)
        {
            ClearCache();
        }

        private void mapResourceService_ResourceModified(object sender, AcMapResourceEventArgs args)
        {
            ClearCache();
        }

        private void mapResourceService_ResourceRemoved(object sender, AcMapResourceEventArgs args)
        {
            ClearCache();
        }

        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            ClearCache();
        }

        /// <summary>
        /// Invalidate the cache map at the drawing change event.
        /// </summary>
        private void DocumentManager_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            ClearCache();
        }

        private void DocumentManager_DocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            ClearCache();
        }


        #region IFeatureSourceIdentifierCache Members

        public string GetDwgBoundForGlobal(string globalFeatureSourceResourceId)
        {
            string ret;
            // A missed lookup is cached even when it resolves to null, so a global id with no
            // drawing-bound source is not looked up again until the next invalidation event clears
            // the map.
            if (mapGlobalToDwgBound.TryGetValue(globalFeatureSourceResourceId, out ret))
                return ret;

            MgResourceIdentifier globalFs = new MgResourceIdentifier(globalFeatureSourceResourceId);

            AcMapResourceService mapResourceService =
                    (AcMapResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);

            MgResourceIdentifier featureSourceIdentifier = null;

            // An MgException leaves featureSourceIdentifier null, so the caller gets null and that
            // null is cached like any other result.
            try
            {
                featureSourceIdentifier = mapResourceService.GetGlobalResourceId(globalFs);
            }
            catch (MgException)
            {   //DFM-16676. For MG project, the state of the tables may not be present in this project and thus an exception may be thrown. 
            	//It would be ok/preferable to catch the exception and continue.                
            }

            string fsStr = null;
            if (null != featureSourceIdentifier)
            {
                fsStr = featureSourceIdentifier.ToString();
                // The string is taken before Dispose, because the identifier must not be used once
                // disposed.
                featureSourceIdentifier.Dispose();
            }

            // Add would throw on a duplicate key; this holds only because the TryGetValue above
            // missed, and nothing here locks the dictionary against a second caller.
            mapGlobalToDwgBound.Add(globalFeatureSourceResourceId, fsStr);
            globalFs.Dispose();

            return fsStr;
        }
        #endregion


        /// <summary>
        /// Flushes cache
        /// Be careful.  Not all contributers to the cache are event driven, so certain circumstances may require manual cache clearing.
        /// </summary>
        private void ClearCache()
        {
            // Clearing an empty map would change nothing, so the Count check only skips the call.
            if (mapGlobalToDwgBound.Count > 0) //I don't know the difference in performance of a clear call when nothing is there
            {
                mapGlobalToDwgBound.Clear();
            }
        }
    }
}
