// Stand-in for the survey module's distributed points of one calculation project.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributedInfos : SurveyDataObjectList<SurveyDistributedInfo>
    {
        public SurveyDistributedInfos(TBConnection connection, long calculationProjectFid)
            : base(connection)
        {
            Load(i => i.CalculationProjectFID == calculationProjectFid);
        }
    }
}
