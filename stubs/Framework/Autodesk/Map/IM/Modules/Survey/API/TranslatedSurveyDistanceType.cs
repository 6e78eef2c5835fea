// Stand-in for the survey module's translated distance kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyDistanceType : TranslatedEnumeration
    {
        public TranslatedSurveyDistanceType()
            : base(typeof(SurveyDistanceType))
        {
        }
    }
}
