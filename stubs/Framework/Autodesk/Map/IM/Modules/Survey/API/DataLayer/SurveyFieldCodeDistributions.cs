// Stand-in for the survey module's distribution field codes of one field code list.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeDistributions : SurveyDataObjectList<SurveyFieldCodeDistribution>
    {
        public SurveyFieldCodeDistributions(TBConnection connection, SurveyFieldCodeList fieldCodeList)
            : base(connection)
        {
            this.fieldCodeList = fieldCodeList;
            Load(d => d.FieldCodeListFID == fieldCodeList.FID);
            foreach (SurveyFieldCodeDistribution distribution in this)
            {
                distribution.FieldCodeList = fieldCodeList;
            }
        }

        private readonly SurveyFieldCodeList fieldCodeList;

        protected override void OnAdded(SurveyFieldCodeDistribution item)
        {
            item.FieldCodeListFID = fieldCodeList.FID;
            item.FieldCodeList = fieldCodeList;
        }
    }
}
