// Stand-in for the survey module's distribution field code: how the points of a field code are written to a feature class (rule, document, attributes) and the tolerances they are matched with.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeDistribution : SurveyDataObject
    {
        private SurveyFieldCodeDistribution(TBConnection connection) : base(connection)
        {
        }

        public SurveyFieldCodeDistribution(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyFieldCodeDistribution Create(TBConnection connection)
        {
            return new SurveyFieldCodeDistribution(connection);
        }

        public long FieldCodeListFID
        {
            get { return Get("FieldCodeListFID", long.MinValue); }
            set { Set("FieldCodeListFID", value); }
        }

        /// <summary>The FID of the field code the distribution is for.</summary>
        public long FieldCodeFid
        {
            get { return Get("FieldCodeFid", long.MinValue); }
            set { Set("FieldCodeFid", value); }
        }

        public string Tolerances
        {
            get { return Get<string>("Tolerances", null); }
            set { Set("Tolerances", value); }
        }

        /// <summary>True while the distribution has a rule (its point distribution record).</summary>
        public bool HasPointDistribution
        {
            get { return Get("HasPointDistribution", false); }
        }

        public string RuleName
        {
            get { return Get<string>("RuleName", null); }
            set { SetDistribution("RuleName", value); }
        }

        public string DocumentPlaceholder
        {
            get { return Get<string>("DocumentPlaceholder", null); }
            set { SetDistribution("DocumentPlaceholder", value); }
        }

        public string FeatureClassName
        {
            get { return Get<string>("FeatureClassName", null); }
            set { SetDistribution("FeatureClassName", value); }
        }

        public bool UseIdentifier
        {
            get { return Get("UseIdentifier", false); }
            set { SetDistribution("UseIdentifier", value); }
        }

        public bool UpdateCoordinate
        {
            get { return Get("UpdateCoordinate", false); }
            set { SetDistribution("UpdateCoordinate", value); }
        }

        public string AttributeName1
        {
            get { return Get<string>("AttributeName1", null); }
            set { SetDistribution("AttributeName1", value); }
        }

        public string AttributeValue1
        {
            get { return Get<string>("AttributeValue1", null); }
            set { SetDistribution("AttributeValue1", value); }
        }

        public string AttributeName2
        {
            get { return Get<string>("AttributeName2", null); }
            set { SetDistribution("AttributeName2", value); }
        }

        public string AttributeValue2
        {
            get { return Get<string>("AttributeValue2", null); }
            set { SetDistribution("AttributeValue2", value); }
        }

        public string AttributeName3
        {
            get { return Get<string>("AttributeName3", null); }
            set { SetDistribution("AttributeName3", value); }
        }

        public string AttributeValue3
        {
            get { return Get<string>("AttributeValue3", null); }
            set { SetDistribution("AttributeValue3", value); }
        }

        public string AttributeName4
        {
            get { return Get<string>("AttributeName4", null); }
            set { SetDistribution("AttributeName4", value); }
        }

        public string AttributeValue4
        {
            get { return Get<string>("AttributeValue4", null); }
            set { SetDistribution("AttributeValue4", value); }
        }

        public string AttributeName5
        {
            get { return Get<string>("AttributeName5", null); }
            set { SetDistribution("AttributeName5", value); }
        }

        public string AttributeValue5
        {
            get { return Get<string>("AttributeValue5", null); }
            set { SetDistribution("AttributeValue5", value); }
        }

        public string AttributeName6
        {
            get { return Get<string>("AttributeName6", null); }
            set { SetDistribution("AttributeName6", value); }
        }

        public string AttributeValue6
        {
            get { return Get<string>("AttributeValue6", null); }
            set { SetDistribution("AttributeValue6", value); }
        }

        public string AttributeName7
        {
            get { return Get<string>("AttributeName7", null); }
            set { SetDistribution("AttributeName7", value); }
        }

        public string AttributeValue7
        {
            get { return Get<string>("AttributeValue7", null); }
            set { SetDistribution("AttributeValue7", value); }
        }

        public string AttributeName8
        {
            get { return Get<string>("AttributeName8", null); }
            set { SetDistribution("AttributeName8", value); }
        }

        public string AttributeValue8
        {
            get { return Get<string>("AttributeValue8", null); }
            set { SetDistribution("AttributeValue8", value); }
        }

        public string AttributeName9
        {
            get { return Get<string>("AttributeName9", null); }
            set { SetDistribution("AttributeName9", value); }
        }

        public string AttributeValue9
        {
            get { return Get<string>("AttributeValue9", null); }
            set { SetDistribution("AttributeValue9", value); }
        }

        public string AttributeName10
        {
            get { return Get<string>("AttributeName10", null); }
            set { SetDistribution("AttributeName10", value); }
        }

        public string AttributeValue10
        {
            get { return Get<string>("AttributeValue10", null); }
            set { SetDistribution("AttributeValue10", value); }
        }

        internal SurveyFieldCodeList FieldCodeList { get; set; }

        /// <summary>The field code (text); setting it links the distribution to the list's field code of that text, which is added to the list when it has none.</summary>
        public string FieldCode
        {
            get { return FieldCodeObject == null ? Get<string>("FieldCode", null) : FieldCodeObject.FieldCode; }
            set
            {
                Set("FieldCode", value);
                if (FieldCodeList != null)
                {
                    SurveyFieldCode fieldCode = FieldCodeList.SurveyFieldCodes[value] ?? FieldCodeList.SurveyFieldCodes.AddNew();
                    fieldCode.FieldCode = value;
                    FieldCodeFid = fieldCode.FID;
                }
            }
        }

        /// <summary>The field code the distribution is for; null while it is not linked.</summary>
        public SurveyFieldCode FieldCodeObject
        {
            get
            {
                if (FieldCodeList != null)
                {
                    return FieldCodeList.SurveyFieldCodes.FirstOrDefault(c => c.FID == FieldCodeFid);
                }

                return Exists<SurveyFieldCode>(Connection, FieldCodeFid) ? new SurveyFieldCode(Connection, FieldCodeFid) : null;
            }
        }

        /// <summary>The distribution's rule record, or null when the field code is only linked without a rule.</summary>
        public object PointDistributionObject
        {
            get { return HasPointDistribution ? this : null; }
        }

        /// <summary>Removes the rule: the field code stays linked without distribution values.</summary>
        public void RemovePointDistributionObject()
        {
            foreach (string column in new[] { "RuleName", "DocumentPlaceholder", "FeatureClassName" })
            {
                Set(column, null);
            }

            Set("UseIdentifier", false);
            Set("UpdateCoordinate", false);

            for (int i = 1; i <= 10; i++)
            {
                Set("AttributeName" + i, null);
                Set("AttributeValue" + i, null);
            }

            Set("HasPointDistribution", false);
        }

        private void SetDistribution(string column, object value)
        {
            Set(column, value);
            Set("HasPointDistribution", true);
        }
    }
}
