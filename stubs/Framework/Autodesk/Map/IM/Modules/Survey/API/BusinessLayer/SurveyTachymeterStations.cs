// Stand-in for the survey module's tachymeter stations of one calculation project.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterStations : SurveyDataObjectList<SurveyTachymeterStation>
    {
        private readonly SurveyCalculationProject project;

        public SurveyTachymeterStations(TBConnection connection, SurveyCalculationProject project)
            : base(connection)
        {
            this.project = project;
            Load(s => s.ProjectFID == project.FID && (s.Type == SurveySessionType.TachymeterStation || s.Type == SurveySessionType.TachymeterNextGen));
        }

        protected override void OnAdded(SurveyTachymeterStation item)
        {
            item.ProjectFID = project.FID;
        }
    }
}
