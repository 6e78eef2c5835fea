// Stand-in for the survey module's import file record: the field file that measurements were read from.
using System;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFile : SurveyDataObject
    {
        private SurveyFile(TBConnection connection) : base(connection)
        {
        }

        public SurveyFile(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyFile Create(TBConnection connection)
        {
            return new SurveyFile(connection);
        }

        public string FileName
        {
            get { return Get<string>("FileName", null); }
            set { Set("FileName", value); }
        }

        public DateTime FieldDate
        {
            get { return Get("FieldDate", DateTime.MinValue); }
            set { Set("FieldDate", value); }
        }

        public string Remark
        {
            get { return Get<string>("Remark", null); }
            set { Set("Remark", value); }
        }
    }
}
