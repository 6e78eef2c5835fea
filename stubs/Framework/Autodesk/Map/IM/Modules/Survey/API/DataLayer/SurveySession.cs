// Stand-in for the survey module's session record: one instrument set-up (station) or GPS session of a calculation project.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySession : SurveyDataObject
    {
        protected SurveySession(TBConnection connection) : base(connection)
        {
        }

        public SurveySession(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <param name="connection">The document connection.</param>
        /// <param name="onFieldPoint">Whether the session stands on a field point (a station).</param>
        /// <param name="type">The kind of session.</param>
        public static SurveySession Create(TBConnection connection, bool onFieldPoint, SurveySessionType type)
        {
            SurveySession session = new SurveySession(connection);
            session.Set("OnFieldPoint", onFieldPoint);
            session.Set("Type", type);
            return session;
        }

        public SurveySessionType Type
        {
            get { return Get("Type", (SurveySessionType)0); }
            protected set { Set("Type", value); }
        }

        /// <summary>The field point the station stands on; null for a session without one.</summary>
        public SurveyFieldPoint FieldPoint
        {
            get { return Exists<SurveyFieldPoint>(Connection, FieldPointFID) ? new SurveyFieldPoint(Connection, FieldPointFID) : null; }
        }

        /// <summary>The name the session is shown with: its kind, number and station point.</summary>
        public string IntelsenseName
        {
            get
            {
                SurveyFieldPoint point = FieldPoint;
                return Type + " " + Ordering + (point == null ? string.Empty : " (" + point.Identifier + ")");
            }
        }

        public double InstrumentHeight
        {
            get { return Get("InstrumentHeight", double.MinValue); }
            set { Set("InstrumentHeight", value); }
        }

        public double Temperature
        {
            get { return Get("Temperature", double.MinValue); }
            set { Set("Temperature", value); }
        }

        public double Pressure
        {
            get { return Get("Pressure", double.MinValue); }
            set { Set("Pressure", value); }
        }

        public double CenteringError
        {
            get { return Get("CenteringError", double.MinValue); }
            set { Set("CenteringError", value); }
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

        public long FileFID
        {
            get { return Get("FileFID", long.MinValue); }
            set { Set("FileFID", value); }
        }

        public long InstrumentFID
        {
            get { return Get("InstrumentFID", long.MinValue); }
            set { Set("InstrumentFID", value); }
        }

        public long OperatorFID
        {
            get { return Get("OperatorFID", long.MinValue); }
            set { Set("OperatorFID", value); }
        }

        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        public SurveyTransCalcPara UseRot1
        {
            get { return Get("UseRot1", (SurveyTransCalcPara)0); }
            set { Set("UseRot1", value); }
        }

        public SurveyTransCalcPara UseScaleE
        {
            get { return Get("UseScaleE", (SurveyTransCalcPara)0); }
            set { Set("UseScaleE", value); }
        }

        /// <summary>The saved instrument the session was measured with.</summary>
        public SurveyInstrument Instrument
        {
            get { return new SurveyInstrument(Connection, InstrumentFID); }
        }

        public override string Error
        {
            get
            {
                if (Get("OnFieldPoint", false) && FieldPointFID == long.MinValue)
                {
                    return "The station has no field point.";
                }

                if (ProjectFID == long.MinValue || OperatorFID == long.MinValue || InstrumentFID == long.MinValue)
                {
                    return "The session needs a calculation project, an operator and an instrument.";
                }

                return null;
            }
        }
    }
}
