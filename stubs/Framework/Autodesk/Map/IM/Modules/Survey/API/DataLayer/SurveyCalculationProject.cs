// Stand-in for the survey module's calculation project: its settings, its session numbering and the messages of its last calculation.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationProject : SurveyDataObject
    {
        private SurveyCalculationProject(TBConnection connection) : base(connection)
        {
        }

        public SurveyCalculationProject(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyCalculationProject Create(TBConnection connection)
        {
            return new SurveyCalculationProject(connection);
        }

        /// <summary>The code of the coordinate system whose reduction the calculation uses.</summary>
        public string ReductionSystemID
        {
            get { return Get<string>("ReductionSystemID", null); }
            set { Set("ReductionSystemID", value); }
        }

        public bool CalculatePlanimetry
        {
            get { return Get("CalculatePlanimetry", false); }
            set { Set("CalculatePlanimetry", value); }
        }

        public bool CalculateHeights
        {
            get { return Get("CalculateHeights", false); }
            set { Set("CalculateHeights", value); }
        }

        /// <summary>The messages of the project's last calculation.</summary>
        public SurveyMessages Messages
        {
            get
            {
                SurveyMessages messages = Get<SurveyMessages>("Messages", null);
                if (messages == null)
                {
                    messages = new SurveyMessages();
                    Set("Messages", messages);
                }

                return messages;
            }
        }

        /// <summary>The sequence number for the next session of the project: one above its highest so far.</summary>
        public static long NextSessionSeq(TBConnection connection, long fidProject)
        {
            long highest = 0;
            foreach (SurveySession session in SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == fidProject))
            {
                if (session.Ordering > highest)
                {
                    highest = session.Ordering;
                }
            }

            return highest + 1;
        }
    }
}
