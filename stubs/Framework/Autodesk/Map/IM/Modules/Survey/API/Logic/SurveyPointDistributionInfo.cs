// Stand-in for the survey module's result of a distribution: how many points were written new and how many updated.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyPointDistributionInfo
    {
        public int PointInsert { get; internal set; }

        public int PointUpdate { get; internal set; }
    }
}
