// Stand-in for the survey module's translated pressure units.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyPressureUnit : TranslatedEnumeration
    {
        public TranslatedSurveyPressureUnit()
            : base(new Enum[] { MeasuringUnit.MeiosPascal })
        {
        }
    }
}
