// Stand-in for the survey module's translated point kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyPointType : TranslatedEnumeration
    {
        public TranslatedSurveyPointType()
            : base(typeof(SurveyPointType))
        {
        }
    }
}
