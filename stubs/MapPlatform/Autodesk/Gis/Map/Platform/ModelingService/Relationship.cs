// Stand-in for the map platform's modeling relationship: child objects that each refer to one parent object, with what deleting, cloning and extracting do along it.
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class Relationship
    {
        internal Relationship(string name, string childPropertyName, IMsClass parentClass)
        {
            Name = name;
            ChildPropertyName = childPropertyName;
            ParentClass = parentClass;
        }

        public string Name { get; }

        public string ChildPropertyName { get; }

        public IMsClass ParentClass { get; }

        public DeleteRule DeleteRule { get; internal set; }

        public CloneMode CloneMode { get; internal set; }

        public ExtractBackwardsMode ExtractBackwardsMode { get; internal set; }
    }
}
