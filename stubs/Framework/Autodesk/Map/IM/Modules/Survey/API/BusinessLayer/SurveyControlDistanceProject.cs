// Stand-in for the survey module's control distances of a calculation project as the measurement dialog edits them.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyControlDistanceProject : StateObject
    {
        public SurveyControlDistanceProject(TBConnection connection, SurveyCalculationProject calculationProject, Documents documents)
        {
            SurveyControlDistanceMeasures = new SurveyControlDistanceMeasures(connection, calculationProject.FID);
        }

        public SurveyControlDistanceMeasures SurveyControlDistanceMeasures { get; }

        /// <summary>True while distances were added, removed or changed and not saved.</summary>
        public new bool Changed
        {
            get { return SurveyControlDistanceMeasures.Modified; }
        }

        public override void Save()
        {
            SurveyControlDistanceMeasures.Save();
        }

        public void SaveInTransaction()
        {
            SurveyControlDistanceMeasures.SaveInTransaction();
        }

        public override void Reset()
        {
            SurveyControlDistanceMeasures.Reset();
        }
    }
}
