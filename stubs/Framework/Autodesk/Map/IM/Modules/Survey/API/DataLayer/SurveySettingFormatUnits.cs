// Stand-in for the survey module's display formats of units: every stored format.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySettingFormatUnits : SurveyDataObjectList<SurveySettingFormatUnit>
    {
        public SurveySettingFormatUnits(TBConnection connection)
            : base(connection)
        {
            Load(null);
        }
    }
}
