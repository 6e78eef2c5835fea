// Stand-in for the survey API's exception: the project has no adjustment whose results could be shown.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class NoCompensationDoneException : SurveyException
    {
        public NoCompensationDoneException()
            : base("No adjustment has been calculated.")
        {
        }
    }
}
