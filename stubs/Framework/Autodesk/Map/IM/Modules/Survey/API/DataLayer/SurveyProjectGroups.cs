// Stand-in for the survey module's project groups: every stored group.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjectGroups : SurveyDataObjectList<SurveyProjectGroup>
    {
        public SurveyProjectGroups(TBConnection connection)
            : base(connection)
        {
            Load(null);
        }
    }
}
