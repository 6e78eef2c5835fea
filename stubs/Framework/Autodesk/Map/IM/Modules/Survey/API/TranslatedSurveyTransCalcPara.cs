// Stand-in for the survey module's translated transformation parameter choices.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyTransCalcPara : TranslatedEnumeration
    {
        public TranslatedSurveyTransCalcPara()
            : base(typeof(SurveyTransCalcPara))
        {
        }
    }
}
