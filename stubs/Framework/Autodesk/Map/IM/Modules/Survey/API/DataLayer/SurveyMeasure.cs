// Stand-in for the survey module's measurement record: one observation of a field point from a session.
using System;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMeasure : SurveyDataObject
    {
        private SurveyMeasure(TBConnection connection) : base(connection)
        {
        }

        public SurveyMeasure(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyMeasure Create(TBConnection connection)
        {
            return new SurveyMeasure(connection);
        }

        public long SessionFID
        {
            get { return Get("SessionFID", long.MinValue); }
            set { Set("SessionFID", value); }
        }

        /// <summary>The kind of measurement, as the importing code names it.</summary>
        public Enum SubType
        {
            get { return Get<Enum>("SubType", null); }
            set { Set("SubType", value); }
        }

        public double TargetHeight
        {
            get { return Get("TargetHeight", double.MinValue); }
            set { Set("TargetHeight", value); }
        }

        public double LengthOffset
        {
            get { return Get("LengthOffset", double.MinValue); }
            set { Set("LengthOffset", value); }
        }

        public double CrossOffset
        {
            get { return Get("CrossOffset", double.MinValue); }
            set { Set("CrossOffset", value); }
        }

        public bool Line2Previous
        {
            get { return Get("Line2Previous", false); }
            set { Set("Line2Previous", value); }
        }

        public long Ordering
        {
            get { return Get("Ordering", 0L); }
            set { Set("Ordering", value); }
        }

        public long FieldPointFID
        {
            get { return Get("FieldPointFID", long.MinValue); }
            set { Set("FieldPointFID", value); }
        }

        public SurveyFieldPoint FieldPoint
        {
            get { return new SurveyFieldPoint(Connection, FieldPointFID); }
        }

        /// <summary>The measurement's line in the net plan; null before the net plan is built (and for GNSS measurements).</summary>
        public SurveyNetplanLine NetplanLine
        {
            get { return Select<SurveyNetplanLine>(Connection, l => l.MeasureFID == FID).FirstOrDefault(); }
        }

        public SurveySession Session
        {
            get { return new SurveySession(Connection, SessionFID); }
        }

        public override string Error
        {
            get
            {
                return SessionFID == long.MinValue || FieldPointFID == long.MinValue
                    ? "The measurement needs a session and a field point."
                    : null;
            }
        }
    }
}
