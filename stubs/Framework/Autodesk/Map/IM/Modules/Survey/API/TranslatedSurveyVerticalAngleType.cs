// Stand-in for the survey module's translated vertical angle kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyVerticalAngleType : TranslatedEnumeration
    {
        public TranslatedSurveyVerticalAngleType()
            : base(typeof(SurveyVerticalAngleType))
        {
        }
    }
}
