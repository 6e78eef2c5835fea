// Stand-in for the survey module's project record: a named project of a group, with the field code list its calculations use.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProject : SurveyDataObject
    {
        private SurveyProject(TBConnection connection) : base(connection)
        {
        }

        public SurveyProject(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyProject Create(TBConnection connection)
        {
            return new SurveyProject(connection);
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        public long ProjectGroupFID
        {
            get { return Get("ProjectGroupFID", long.MinValue); }
            set { Set("ProjectGroupFID", value); }
        }

        /// <summary>The FID of the project's field code list; long.MinValue when it has none.</summary>
        public long FieldCodeListFID
        {
            get { return Get("FieldCodeListFID", long.MinValue); }
            set { Set("FieldCodeListFID", value); }
        }

        private SurveyCalculationProjects calculationProjects;

        /// <summary>The calculation projects of the project, loaded on first use and then kept.</summary>
        public SurveyCalculationProjects CalculationProjects
        {
            get { return calculationProjects ?? (calculationProjects = new SurveyCalculationProjects(Connection, this)); }
        }

        /// <summary>The project's field code list, or null; setting it stores its FID.</summary>
        public SurveyFieldCodeList FieldCodeList
        {
            get { return Exists<SurveyFieldCodeList>(Connection, FieldCodeListFID) ? new SurveyFieldCodeList(Connection, FieldCodeListFID) : null; }
            set { FieldCodeListFID = value == null ? long.MinValue : value.FID; }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Name) ? "The project has no name." : null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
