// Stand-in for the survey module's field point record: a measured point as named in the field.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldPoint : SurveyDataObject
    {
        private SurveyFieldPoint(TBConnection connection) : base(connection)
        {
        }

        public SurveyFieldPoint(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyFieldPoint Create(TBConnection connection)
        {
            return new SurveyFieldPoint(connection);
        }

        public string Identifier
        {
            get { return Get<string>("Identifier", null); }
            set { Set("Identifier", value); }
        }

        public string FieldCode
        {
            get { return Get<string>("FieldCode", null); }
            set { Set("FieldCode", value); }
        }

        public SurveyPointType Type
        {
            get { return Get("Type", (SurveyPointType)0); }
            set { Set("Type", value); }
        }

        public PointCalcType PlaniType
        {
            get { return Get("PlaniType", (PointCalcType)0); }
            set { Set("PlaniType", value); }
        }

        public PointCalcType AltiType
        {
            get { return Get("AltiType", (PointCalcType)0); }
            set { Set("AltiType", value); }
        }

        /// <summary>Easting: given for a fix point, calculated for a new point; double.MinValue when unknown.</summary>
        public double E
        {
            get { return Get("E", double.MinValue); }
            set { Set("E", value); }
        }

        public double N
        {
            get { return Get("N", double.MinValue); }
            set { Set("N", value); }
        }

        public double H
        {
            get { return Get("H", double.MinValue); }
            set { Set("H", value); }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Identifier) ? "The field point has no identifier." : null; }
        }
    }
}
