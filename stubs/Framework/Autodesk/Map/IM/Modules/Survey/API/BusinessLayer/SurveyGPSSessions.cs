// Stand-in for the survey module's GPS sessions of one calculation project.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSSessions : SurveyDataObjectList<SurveyGPSSession>
    {
        private readonly SurveyCalculationProject project;

        public SurveyGPSSessions(TBConnection connection, SurveyCalculationProject project)
            : base(connection)
        {
            this.project = project;
            Load(s => s.ProjectFID == project.FID && s.Type == SurveySessionType.GPS);
        }

        protected override void OnAdded(SurveyGPSSession item)
        {
            item.ProjectFID = project.FID;
        }
    }
}
