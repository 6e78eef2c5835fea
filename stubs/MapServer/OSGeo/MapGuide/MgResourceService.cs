// Stand-in for the map server's resource service: resources (XML documents) and their named data, by identifier.
namespace OSGeo.MapGuide
{
    public abstract class MgResourceService : MgDisposable
    {
        public abstract bool ResourceExists(MgResourceIdentifier resource);

        /// <summary>The resource's document; an unknown resource throws.</summary>
        public abstract MgByteReader GetResourceContent(MgResourceIdentifier resource);

        /// <summary>Sets the resource's document (a null content keeps the one there).</summary>
        public abstract void SetResource(MgResourceIdentifier resource, MgByteReader content, MgByteReader header);

        public abstract void DeleteResource(MgResourceIdentifier resource);

        /// <summary>The resource's data of the name; unknown data throws.</summary>
        public abstract MgByteReader GetResourceData(MgResourceIdentifier resource, string dataName);

        public abstract void SetResourceData(MgResourceIdentifier resource, string dataName, string dataType, MgByteReader data);

        /// <summary>The resources below the folder (of the type, every type when empty) as a ResourceList document.</summary>
        public abstract MgByteReader EnumerateResources(MgResourceIdentifier folder, int depth, string type);
    }
}
