using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client
{
    partial class SurveyApplication
    {
        /// <summary>The survey window of the session (the one WeakSingleton keeps).</summary>
        internal static SurveyApplication Instance
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }
    }
}
