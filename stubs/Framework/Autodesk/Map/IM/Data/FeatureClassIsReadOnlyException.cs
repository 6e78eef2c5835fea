// Stand-in for the framework's refusal of an edit: The feature class X is read-only.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassIsReadOnlyException : IndustryModelException
    {
        public FeatureClassIsReadOnlyException(FeatureClass featureClass)
            : base("The feature class {0} is read-only.", featureClass.Name)
        {
        }
    }
}
