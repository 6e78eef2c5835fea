// Stand-in for the survey module's translated measure element kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyMeasureElementType : TranslatedEnumeration
    {
        public TranslatedSurveyMeasureElementType()
            : base(typeof(SurveyMeasureElementType))
        {
        }
    }
}
