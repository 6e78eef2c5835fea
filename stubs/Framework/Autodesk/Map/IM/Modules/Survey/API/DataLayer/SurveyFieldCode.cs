// Stand-in for the survey module's calculation field code: a code of a field code list, the document placeholder and feature class its points are searched in, and how identical and existing points are found.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCode : SurveyDataObject
    {
        private SurveyFieldCode(TBConnection connection) : base(connection)
        {
        }

        public SurveyFieldCode(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyFieldCode Create(TBConnection connection)
        {
            return new SurveyFieldCode(connection);
        }

        public long FieldCodeListFID
        {
            get { return Get("FieldCodeListFID", long.MinValue); }
            set { Set("FieldCodeListFID", value); }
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

        public string FeatureClassName
        {
            get { return Get<string>("FeatureClassName", null); }
            set { Set("FeatureClassName", value); }
        }

        public bool IdenticalPointSearch
        {
            get { return Get("IdenticalPointSearch", false); }
            set { Set("IdenticalPointSearch", value); }
        }

        public bool IdenticalPointSearchIdentifier
        {
            get { return Get("IdenticalPointSearchIdentifier", false); }
            set { Set("IdenticalPointSearchIdentifier", value); }
        }

        public bool IdenticalPointSearchPosition
        {
            get { return Get("IdenticalPointSearchPosition", false); }
            set { Set("IdenticalPointSearchPosition", value); }
        }

        public double IdenticalPointSearchTolerance
        {
            get { return Get("IdenticalPointSearchTolerance", 0.0); }
            set { Set("IdenticalPointSearchTolerance", value); }
        }

        public bool ExistingPointSearch
        {
            get { return Get("ExistingPointSearch", false); }
            set { Set("ExistingPointSearch", value); }
        }

        public bool ExistingPointSearchIdentifier
        {
            get { return Get("ExistingPointSearchIdentifier", false); }
            set { Set("ExistingPointSearchIdentifier", value); }
        }

        public bool ExistingPointSearchPosition
        {
            get { return Get("ExistingPointSearchPosition", false); }
            set { Set("ExistingPointSearchPosition", value); }
        }

        public double ExistingPointSearchTolerance
        {
            get { return Get("ExistingPointSearchTolerance", 0.0); }
            set { Set("ExistingPointSearchTolerance", value); }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(FieldCode) ? "The field code is empty." : null; }
        }

        public override string ToString()
        {
            return FieldCode;
        }
    }
}
