// Stand-in for the framework's intersection of two feature classes: the class its errors are written to.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class Intersection
    {
        public Intersection(FeatureClass intersectionErrorFeatureClass)
        {
            IntersectionErrorFeatureClass = intersectionErrorFeatureClass;
        }

        public FeatureClass IntersectionErrorFeatureClass { get; }
    }
}
