// Stand-in for the survey module's control distance record: a distance taped between two field points.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyControlDistance : SurveyDataObject
    {
        protected SurveyControlDistance(TBConnection connection) : base(connection)
        {
        }

        public SurveyControlDistance(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyControlDistance Create(TBConnection connection)
        {
            return new SurveyControlDistance(connection);
        }

        public string FromIdentifier
        {
            get { return Get<string>("FromIdentifier", null); }
            set { Set("FromIdentifier", value); }
        }

        public string FromFieldCode
        {
            get { return Get<string>("FromFieldCode", null); }
            set { Set("FromFieldCode", value); }
        }

        public string ToIdentifier
        {
            get { return Get<string>("ToIdentifier", null); }
            set { Set("ToIdentifier", value); }
        }

        public string ToFieldCode
        {
            get { return Get<string>("ToFieldCode", null); }
            set { Set("ToFieldCode", value); }
        }

        public double ObservationMeas
        {
            get { return Get("ObservationMeas", double.MinValue); }
            set { Set("ObservationMeas", value); }
        }

        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        public long OperatorFID
        {
            get { return Get("OperatorFID", long.MinValue); }
            set { Set("OperatorFID", value); }
        }

        public long FileFID
        {
            get { return Get("FileFID", long.MinValue); }
            set { Set("FileFID", value); }
        }

        public override string Error
        {
            get
            {
                return string.IsNullOrEmpty(FromIdentifier) || string.IsNullOrEmpty(ToIdentifier)
                    ? "The control distance needs both end points."
                    : null;
            }
        }
    }
}
