// Stand-in for the framework's refusal of an edit: The feature class X is not part of the selected job.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassNotPartOfSelectedJobException : IndustryModelException
    {
        public FeatureClassNotPartOfSelectedJobException(FeatureClass featureClass)
            : base("The feature class {0} is not part of the selected job.", featureClass.Name)
        {
        }
    }
}
