// Stand-in for the survey module's translated length units.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyDistanceUnit : TranslatedEnumeration
    {
        public TranslatedSurveyDistanceUnit()
            : base(new Enum[] { MeasuringUnit.Meter, MeasuringUnit.distanceUnitFeet })
        {
        }
    }
}
