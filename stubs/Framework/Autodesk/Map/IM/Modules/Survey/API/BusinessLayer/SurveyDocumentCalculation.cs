// Stand-in for the survey module's document of a project that it calculates the points of a field code in: the field code's document placeholder filled with a document name.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDocumentCalculation : SurveyDataObject
    {
        private SurveyDocumentCalculation(TBConnection connection) : base(connection)
        {
        }

        public SurveyDocumentCalculation(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyDocumentCalculation Create(TBConnection connection)
        {
            return new SurveyDocumentCalculation(connection);
        }

        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        public long FieldCodeFID
        {
            get { return Get("FieldCodeFID", long.MinValue); }
            set { Set("FieldCodeFID", value); }
        }

        public string FieldCode
        {
            get { return Get<string>("FieldCode", null); }
            set { Set("FieldCode", value); }
        }

        public string DocumentPlaceholder
        {
            get { return Get<string>("DocumentPlaceholder", null); }
            set { Set("DocumentPlaceholder", value); }
        }

        public string DocumentName
        {
            get { return Get<string>("DocumentName", null); }
            set { Set("DocumentName", value); }
        }
    }
}
