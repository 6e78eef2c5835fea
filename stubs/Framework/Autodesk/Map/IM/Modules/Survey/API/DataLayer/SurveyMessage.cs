// Stand-in for the survey module's message: one notice, warning or error of a calculation.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMessage
    {
        public SurveyMessage(SurveyMessageLevel levelMsg, string text)
        {
            LevelMsg = levelMsg;
            Text = text;
        }

        public enum SurveyMessageLevel
        {
            Notice,
            Warning,
            Error
        }

        public SurveyMessageLevel LevelMsg { get; private set; }

        public string Text { get; private set; }
    }
}
