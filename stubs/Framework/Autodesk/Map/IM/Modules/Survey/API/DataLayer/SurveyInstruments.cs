// Stand-in for the survey module's instruments: every stored instrument.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyInstruments : SurveyDataObjectList<SurveyInstrument>
    {
        public SurveyInstruments(TBConnection connection)
            : base(connection)
        {
            Load(null);
        }
    }
}
