// Stand-in for the survey module's GPS session: a transformation session of a calculation project with its GNSS observations.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSSession : SurveySession
    {
        private SurveyGPSMeasures gpsMeasures;

        private SurveyGPSSession(TBConnection connection) : base(connection)
        {
            Type = SurveySessionType.GPS;
        }

        public SurveyGPSSession(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>A new GPS session of the calculation project; it is stored by Save.</summary>
        public static SurveyGPSSession Create(TBConnection connection, long projectFid)
        {
            var session = new SurveyGPSSession(connection);
            session.ProjectFID = projectFid;
            session.Ordering = SurveyCalculationProject.NextSessionSeq(connection, projectFid);
            return session;
        }

        public long SessionFID
        {
            get { return FID; }
        }

        /// <summary>The session's observations, loaded on first use and then kept.</summary>
        public SurveyGPSMeasures GPSMeasures
        {
            get { return gpsMeasures ?? (gpsMeasures = new SurveyGPSMeasures(Connection, this)); }
        }

        public override string ToString()
        {
            return IntelsenseName;
        }
    }
}
