// Stand-in for the survey module's calculation projects of one project.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationProjects : SurveyDataObjectList<SurveyCalculationProject>
    {
        public SurveyCalculationProjects(TBConnection connection, SurveyProject project)
            : base(connection)
        {
            this.project = project;
            Load(p => p.ProjectFID == project.FID);
        }

        private readonly SurveyProject project;

        protected override void OnAdded(SurveyCalculationProject item)
        {
            item.ProjectFID = project.FID;
        }
    }
}
