// Stand-in for the survey module's translated instrument kinds.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API
{
    /// <summary>
    /// Offers tacheometer, level transformation and control distance kinds only.
    /// </summary>
    public class TranslatedSurveyInstrumentType : TranslatedEnumeration
    {
        public TranslatedSurveyInstrumentType()
            : base(new Enum[] { SurveyInstrumentType.Tacheometer, SurveyInstrumentType.LevelTransformation, SurveyInstrumentType.ControlDistance })
        {
        }
    }
}
