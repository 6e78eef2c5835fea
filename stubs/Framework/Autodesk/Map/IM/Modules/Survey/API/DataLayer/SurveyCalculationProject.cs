// Stand-in for the survey module's calculation project: the project's session numbering.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationProject
    {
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
