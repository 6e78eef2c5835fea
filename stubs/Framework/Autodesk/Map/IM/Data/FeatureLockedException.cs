// Stand-in for the framework's refusal of an edit: The feature X is locked by another job.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data
{
    public class FeatureLockedException : IndustryModelException
    {
        public FeatureLockedException(long fid)
            : base("The feature {0} is locked by another job.", fid.ToString(System.Globalization.CultureInfo.InvariantCulture))
        {
        }
    }
}
