// Stand-in for the survey API's exception: records could not be loaded.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class LoadLayerObjectsException : SurveyException
    {
        public LoadLayerObjectsException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
