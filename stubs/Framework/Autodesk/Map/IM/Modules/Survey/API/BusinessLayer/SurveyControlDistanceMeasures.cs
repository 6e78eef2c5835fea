// Stand-in for the survey module's control distances of one calculation project.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyControlDistanceMeasures : SurveyDataObjectList<SurveyControlDistanceMeasure>
    {
        private readonly long projectFid;

        public SurveyControlDistanceMeasures(TBConnection connection, long projectFid)
            : base(connection)
        {
            this.projectFid = projectFid;
            Load(d => d.ProjectFID == projectFid);
        }

        public override bool AllowNew
        {
            get { return true; }
        }

        protected override SurveyControlDistanceMeasure CreateNew()
        {
            return SurveyControlDistanceMeasure.Create(Connection, projectFid);
        }

        protected override void OnAdded(SurveyControlDistanceMeasure item)
        {
            item.ProjectFID = projectFid;
        }

        /// <summary>Takes the distances to detail points into the check.</summary>
        public void SetDetailPointActive()
        {
            SetActive(true);
        }

        /// <summary>Leaves the distances to detail points out of the check.</summary>
        public void SetDetailPointInactive()
        {
            SetActive(false);
        }

        private void SetActive(bool active)
        {
            foreach (SurveyControlDistanceMeasure measure in this.Where(m => IsDetailPoint(m.FromFieldPointFID) || IsDetailPoint(m.ToFieldPointFID)))
            {
                measure.Active = active;
            }
        }

        /// <summary>A detail point is a measured point that no station stands on.</summary>
        private bool IsDetailPoint(long fieldPointFid)
        {
            return fieldPointFid != long.MinValue && SurveyDataObject.Select<SurveySession>(Connection, s => s.FieldPointFID == fieldPointFid).Count == 0;
        }
    }
}
