// Stand-in for the framework's intersection of two feature classes: the class its errors are written to.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class Intersection
    {
        public Intersection(string name, FeatureClass intersectionErrorFeatureClass)
        {
            Name = name;
            IntersectionErrorFeatureClass = intersectionErrorFeatureClass;
        }

        public string Name { get; }

        public FeatureClass IntersectionErrorFeatureClass { get; }
    }
}
