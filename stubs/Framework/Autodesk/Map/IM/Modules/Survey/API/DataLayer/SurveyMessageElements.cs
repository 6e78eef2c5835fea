// Stand-in for the survey module's elements of one calculation message.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMessageElements : List<SurveyMessageElement>
    {
    }
}
