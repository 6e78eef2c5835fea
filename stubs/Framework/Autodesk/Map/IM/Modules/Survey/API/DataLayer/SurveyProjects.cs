// Stand-in for the survey module's projects of one group.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjects : SurveyDataObjectList<SurveyProject>
    {
        public SurveyProjects(TBConnection connection, SurveyProjectGroup projectGroup)
            : base(connection)
        {
            this.projectGroup = projectGroup;
            Load(p => p.ProjectGroupFID == projectGroup.FID);
        }

        private readonly SurveyProjectGroup projectGroup;

        protected override void OnAdded(SurveyProject item)
        {
            item.ProjectGroupFID = projectGroup.FID;
        }
    }
}
