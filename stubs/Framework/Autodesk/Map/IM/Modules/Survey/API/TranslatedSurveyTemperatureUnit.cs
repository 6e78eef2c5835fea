// Stand-in for the survey module's translated temperature units.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyTemperatureUnit : TranslatedEnumeration
    {
        public TranslatedSurveyTemperatureUnit()
            : base(new Enum[0])
        {
        }
    }
}
