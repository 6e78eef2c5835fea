// Stand-in for the survey module's field codes of one field code list.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodes : SurveyDataObjectList<SurveyFieldCode>
    {
        public SurveyFieldCodes(TBConnection connection, SurveyFieldCodeList fieldCodeList)
            : base(connection)
        {
            this.fieldCodeList = fieldCodeList;
            Load(c => c.FieldCodeListFID == fieldCodeList.FID);
        }

        private readonly SurveyFieldCodeList fieldCodeList;

        protected override void OnAdded(SurveyFieldCode item)
        {
            item.FieldCodeListFID = fieldCodeList.FID;
        }

        /// <summary>The field code with this code, or null.</summary>
        public SurveyFieldCode this[string fieldCode]
        {
            get { return this.FirstOrDefault(c => c.FieldCode == fieldCode); }
        }

        /// <summary>A new field code of the list, added to it.</summary>
        public SurveyFieldCode AddNew()
        {
            SurveyFieldCode fieldCode = SurveyFieldCode.Create(Connection);
            Add(fieldCode);
            return fieldCode;
        }
    }
}
