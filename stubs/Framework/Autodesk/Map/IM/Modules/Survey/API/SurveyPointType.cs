// Stand-in for the survey module's point kinds.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyPointType : long
    {
        TpOrigin = 1,

        /// <summary>A point of the external (foreign) point data, not a survey field point.</summary>
        Eux = 2
    }
}
