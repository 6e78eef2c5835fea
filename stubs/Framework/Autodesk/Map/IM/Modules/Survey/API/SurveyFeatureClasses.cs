// Stand-in for the survey module's list of its tables in a document: the tables a user needs rights on to work with survey data.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public static class SurveyFeatureClasses
    {
        /// <summary>The survey tables (feature classes or plain tables) of a document.</summary>
        public static readonly string[] FeatureClassNames =
        {
            "TB_SUR_CALC_PROJECT",
            "TB_SUR_INSTRUMENT"
        };
    }
}
