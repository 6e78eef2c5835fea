// Stand-in for the map platform's modeling relationship: child objects that each refer to one parent object, with what deleting, cloning and extracting do along it.
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class Relationship
    {
        internal Relationship(string name, IMsClass childClass, string childPropertyName, IMsClass parentClass, string parentPropertyName)
        {
            Name = name;
            ChildClass = childClass;
            ChildPropertyName = childPropertyName;
            ParentClass = parentClass;
            ParentPropertyName = parentPropertyName;
        }

        public string Name { get; }

        public IMsClass ChildClass { get; }

        public string ChildPropertyName { get; }

        public IMsClass ParentClass { get; }

        public string ParentPropertyName { get; }

        public DeleteRule DeleteRule { get; internal set; }

        public CloneMode CloneMode { get; internal set; }

        public CloneBackwardsMode CloneBackwardsMode { get; internal set; }

        public ExtractMode ExtractMode { get; internal set; }

        public ExtractBackwardsMode ExtractBackwardsMode { get; internal set; }
    }
}
