// Stand-in for the survey module's description of a measured detail point in the search for reference points: its field point and whether a reference point was found for it.
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyConnectingPointMeta
    {
        public SurveyConnectingPointMeta(SurveyFieldPoint fieldPoint, bool connected)
        {
            FieldPointFID = fieldPoint.FID;
            Identifier = fieldPoint.Identifier;
            FieldCode = fieldPoint.FieldCode;
            Connected = connected;
        }

        public long FieldPointFID { get; }

        public string Identifier { get; }

        public string FieldCode { get; }

        /// <summary>True when a reference point was found for the point.</summary>
        public bool Connected { get; }
    }
}
