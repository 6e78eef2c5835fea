// Stand-in for the survey module's translated tachymeter measurement kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyMeasureSubType : TranslatedEnumeration
    {
        public TranslatedSurveyMeasureSubType()
            : base(typeof(SurveyMeasureSubType))
        {
        }
    }
}
