// Stand-in for the survey module's sessions of one calculation project.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySessions : SurveyDataObjectList<SurveySession>
    {
        public SurveySessions(TBConnection connection, SurveyCalculationProject project)
            : base(connection)
        {
            this.project = project;
            Load(s => s.ProjectFID == project.FID);
        }

        private readonly SurveyCalculationProject project;

        protected override void OnAdded(SurveySession item)
        {
            item.ProjectFID = project.FID;
        }
    }
}
