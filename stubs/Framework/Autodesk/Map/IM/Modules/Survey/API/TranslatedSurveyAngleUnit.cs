// Stand-in for the survey module's translated angle units.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    /// <summary>
    /// Offers radian, gon, degree and two mil units.
    /// </summary>
    public class TranslatedSurveyAngleUnit : TranslatedEnumeration
    {
        public TranslatedSurveyAngleUnit()
            : base(new Enum[] { MeasuringUnit.Radian, MeasuringUnit.Gon, MeasuringUnit.Degree, MeasuringUnit.angleUnitMil6400, MeasuringUnit.angleUnitMil6000 })
        {
        }
    }
}
