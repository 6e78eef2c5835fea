// Stand-in for the survey module's operator record: who measured in the field.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyOperator : SurveyDataObject
    {
        private SurveyOperator(TBConnection connection) : base(connection)
        {
        }

        public SurveyOperator(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyOperator Create(TBConnection connection)
        {
            return new SurveyOperator(connection);
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        public string Shortcut
        {
            get { return Get<string>("Shortcut", null); }
            set { Set("Shortcut", value); }
        }

        public string Remark
        {
            get { return Get<string>("Remark", null); }
            set { Set("Remark", value); }
        }

        /// <summary>True when a stored session names the operator.</summary>
        public bool IsUsed
        {
            get { return Select<SurveySession>(Connection, s => s.OperatorFID == FID).Count > 0; }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Name) ? "The operator has no name." : null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
