// Stand-in for the survey API's exception: field points lack the coordinates a fix point needs.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class FieldPointNotFixCompatibleException : SurveyException
    {
        public FieldPointNotFixCompatibleException(IList<SurveyFieldPoint> fieldPoints)
            : base("These points have no coordinates and cannot be fix points: " + string.Join(", ", fieldPoints.Select(p => p.Identifier)))
        {
            FieldPoints = fieldPoints;
        }

        public IList<SurveyFieldPoint> FieldPoints { get; }
    }
}
