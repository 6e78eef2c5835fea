// Stand-in for the survey module's message list: the messages of a calculation, in the order they came.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMessages : List<SurveyMessage>
    {
    }
}
