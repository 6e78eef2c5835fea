// Stand-in for the framework's refusal of an edit: The compound feature class X cannot be edited in the map.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data
{
    public class CompoundFeatureException : IndustryModelException
    {
        public CompoundFeatureException(FeatureClass featureClass)
            : base("The compound feature class {0} cannot be edited in the map.", featureClass.Name)
        {
        }
    }
}
