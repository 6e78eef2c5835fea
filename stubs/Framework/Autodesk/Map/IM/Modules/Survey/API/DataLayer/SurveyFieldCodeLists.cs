// Stand-in for the survey module's field code lists: every stored list.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeLists : SurveyDataObjectList<SurveyFieldCodeList>
    {
        public SurveyFieldCodeLists(TBConnection connection)
            : base(connection)
        {
            Load(null);
        }
    }
}
