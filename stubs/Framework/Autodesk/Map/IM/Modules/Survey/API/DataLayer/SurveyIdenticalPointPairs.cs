// Stand-in for the survey module's list of doubtful identical point pairs of a search.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyIdenticalPointPairs : List<SurveyIdenticalPointPair>
    {
    }
}
