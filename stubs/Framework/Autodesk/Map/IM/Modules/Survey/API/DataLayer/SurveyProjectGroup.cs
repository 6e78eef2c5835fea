// Stand-in for the survey module's project group record: a named group of survey projects.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjectGroup : SurveyDataObject
    {
        private SurveyProjectGroup(TBConnection connection) : base(connection)
        {
        }

        public SurveyProjectGroup(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyProjectGroup Create(TBConnection connection)
        {
            return new SurveyProjectGroup(connection);
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        private SurveyProjects projects;

        /// <summary>The projects of the group, loaded on first use and then kept.</summary>
        public SurveyProjects Projects
        {
            get { return projects ?? (projects = new SurveyProjects(Connection, this)); }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Name) ? "The project group has no name." : null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
