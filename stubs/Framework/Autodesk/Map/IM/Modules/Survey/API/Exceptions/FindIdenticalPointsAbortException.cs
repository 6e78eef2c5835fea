// Stand-in for the survey API's exception: the user stopped the search for identical points.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class FindIdenticalPointsAbortException : SurveyException
    {
        public FindIdenticalPointsAbortException()
            : base("The search for identical points was stopped.")
        {
        }
    }
}
