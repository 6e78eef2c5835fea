namespace Autodesk.Map.IM.Data.Provider.FDO.DwgBoundFeatureSourceCache
{   /// <summary>
    /// Provides mapping between global features and dwg-level features
    /// </summary>
    /// <remarks>Simple string in, simple string out design to avoid exposing object dependencies through the cache.  Since remoting hates returning trying to
    /// marshal managed C++ objects, simple data structures are the best.
    /// </remarks>
    public interface IFeatureSourceIdentifierCache
    {
        /// <summary>
        /// Return the local feature source for the given dwg source, according to whatever dwg/global assumptions are in place.
        /// </summary>
        /// <param name="globalFeatureSourceResourceId">Resource ID of the global feature source that needs a dwg-bound fs</param>
        /// <returns>Resource ID of the dwg-bound feature source.  null if the feature source does not exist</returns>
        string GetDwgBoundForGlobal(string globalFeatureSourceResourceId);
    }
}
