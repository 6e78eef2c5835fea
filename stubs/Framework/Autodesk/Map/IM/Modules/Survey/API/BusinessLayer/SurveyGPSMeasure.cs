// Stand-in for the survey module's GNSS observation: measured coordinates of a field point in a GPS session, saved with the point.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSMeasure : SurveyDataObject
    {
        private SurveyFieldPoint fieldPoint;

        private SurveyGPSMeasure(TBConnection connection, SurveySession session) : base(connection)
        {
            Set("SessionFID", session.FID);
            fieldPoint = SurveyFieldPoint.Create(connection);
            Set("FieldPointFID", fieldPoint.FID);
        }

        public SurveyGPSMeasure(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyGPSMeasure Create(TBConnection connection, SurveySession session)
        {
            return new SurveyGPSMeasure(connection, session);
        }

        public SurveyFieldPoint FieldPoint
        {
            get { return fieldPoint ?? (fieldPoint = new SurveyFieldPoint(Connection, Get("FieldPointFID", long.MinValue))); }
        }

        public long SessionFID
        {
            get { return Get("SessionFID", long.MinValue); }
        }

        /// <summary>Whether the observation takes part in the calculation.</summary>
        public bool Active
        {
            get { return Get("Active", true); }
            set { Set("Active", value); }
        }

        public SurveySession Session
        {
            get { return new SurveySession(Connection, Get("SessionFID", long.MinValue)); }
        }

        public long OrderNumber
        {
            get { return Get("OrderNumber", 0L); }
            set { Set("OrderNumber", value); }
        }

        public double EastMeasured
        {
            get { return Get("EastMeasured", double.MinValue); }
            set { Set("EastMeasured", value); }
        }

        public bool EastElementActive
        {
            get { return Get("EastElementActive", false); }
            set { Set("EastElementActive", value); }
        }

        public double EastStandardDeviation
        {
            get { return Get("EastStandardDeviation", double.MinValue); }
            set { Set("EastStandardDeviation", value); }
        }

        public double NorthMeasured
        {
            get { return Get("NorthMeasured", double.MinValue); }
            set { Set("NorthMeasured", value); }
        }

        public bool NorthElementActive
        {
            get { return Get("NorthElementActive", false); }
            set { Set("NorthElementActive", value); }
        }

        public double NorthStandardDeviation
        {
            get { return Get("NorthStandardDeviation", double.MinValue); }
            set { Set("NorthStandardDeviation", value); }
        }

        public double HeightMeasured
        {
            get { return Get("HeightMeasured", double.MinValue); }
            set { Set("HeightMeasured", value); }
        }

        public bool HeightElementActive
        {
            get { return Get("HeightElementActive", false); }
            set { Set("HeightElementActive", value); }
        }

        public double HeightStandardDeviation
        {
            get { return Get("HeightStandardDeviation", double.MinValue); }
            set { Set("HeightStandardDeviation", value); }
        }

        public override string Error
        {
            get
            {
                if ((EastElementActive && EastMeasured == double.MinValue) || (NorthElementActive && NorthMeasured == double.MinValue))
                {
                    return "An active coordinate has no measured value.";
                }

                return FieldPoint.Error;
            }
        }

        /// <summary>Saves the field point, then the observation.</summary>
        public override void Save()
        {
            FieldPoint.Save();
            base.Save();
        }
    }
}
