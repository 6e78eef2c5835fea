// Stand-in for the survey module's moveable fix point measures of a session, of planimetry and/or heights.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMoveableFixpointMeasures : SurveyDataObjectList<SurveyMoveableFixpointMeasure>
    {
        public SurveyMoveableFixpointMeasures(SurveySession session, TBConnection connection, bool planimetry, bool altimetry)
            : this(session.FID, connection, planimetry, altimetry)
        {
        }

        /// <summary>The measures of the session that are of planimetry (when asked) or of heights (when asked).</summary>
        public SurveyMoveableFixpointMeasures(long sessionFid, TBConnection connection, bool planimetry, bool altimetry)
            : base(connection)
        {
            Load(m => m.SessionFID == sessionFid && ((planimetry && m.Planimetry) || (altimetry && m.Altimetry)));
        }
    }
}
