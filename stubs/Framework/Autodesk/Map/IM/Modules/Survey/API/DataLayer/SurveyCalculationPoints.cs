// Stand-in for the survey module's calculated points of one calculation project.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationPoints : SurveyDataObjectList<SurveyCalculationPoint>
    {
        public SurveyCalculationPoints(TBConnection connection, long projectFid)
            : base(connection)
        {
            Load(p => p.ProjectFID == projectFid);
        }
    }
}
