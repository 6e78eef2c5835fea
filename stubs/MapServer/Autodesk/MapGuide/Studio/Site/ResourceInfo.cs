// Stand-in for the map server's resource information: id, name, type (from the id's suffix) and whether the site holds it.
using System;

namespace Autodesk.MapGuide.Studio.Site
{
    public class ResourceInfo
    {
        public ResourceInfo(string resourceId, bool exists)
        {
            ResourceId = resourceId;
            Exists = exists;
        }

        public string ResourceId { get; }

        public bool Exists { get; }

        /// <summary>The part after the last '/' and before the type's '.'.</summary>
        public string Name
        {
            get
            {
                string name = ResourceId.Substring(ResourceId.LastIndexOf('/') + 1);
                int dot = name.LastIndexOf('.');
                return dot < 0 ? name : name.Substring(0, dot);
            }
        }

        public ResourceType ResourceType
        {
            get
            {
                ResourceType type;
                return Enum.TryParse(ResourceId.Substring(ResourceId.LastIndexOf('.') + 1), out type) ? type : ResourceType.Folder;
            }
        }
    }
}
