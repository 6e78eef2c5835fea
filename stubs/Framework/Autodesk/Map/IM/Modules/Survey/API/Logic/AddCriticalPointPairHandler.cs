// Stand-in for the survey module's report of a doubtful identical point pair found by a search.
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public delegate void AddCriticalPointPairHandler(SurveyIdenticalPointPair identicalPointPair);
}
