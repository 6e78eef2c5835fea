// Stand-in for the survey module's operators: every stored operator.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyOperators : SurveyDataObjectList<SurveyOperator>
    {
        public SurveyOperators(TBConnection connection)
            : base(connection)
        {
            Load(null);
        }
    }
}
