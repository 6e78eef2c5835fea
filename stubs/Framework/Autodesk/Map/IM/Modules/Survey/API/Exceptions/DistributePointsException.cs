// Stand-in for the survey API's exception: points could not be distributed.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class DistributePointsException : SurveyException
    {
        public DistributePointsException(string message)
            : base(message)
        {
        }
    }
}
