// Stand-in for the survey module's documents of a project for the field codes of its field code list that have a document placeholder.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDocumentCalculations : SurveyDataObjectList<SurveyDocumentCalculation>
    {
        private readonly long projectFid;

        /// <summary>One row per field code with a placeholder: the project's stored row, or a new one.</summary>
        public SurveyDocumentCalculations(TBConnection connection, SurveyFieldCodeList fieldCodeList, long projectFid)
            : base(connection)
        {
            this.projectFid = projectFid;
            List<SurveyDocumentCalculation> stored = SurveyDataObject.Select<SurveyDocumentCalculation>(connection, d => d.ProjectFID == projectFid);
            foreach (SurveyFieldCode fieldCode in fieldCodeList.SurveyFieldCodes.Where(c => c.DocumentPlaceholder != null))
            {
                Add(Find(stored, fieldCode.FID, fieldCode.FieldCode, fieldCode.DocumentPlaceholder));
            }
        }

        private SurveyDocumentCalculation Find(List<SurveyDocumentCalculation> stored, long fieldCodeFid, string fieldCode, string placeholder)
        {
            SurveyDocumentCalculation row = stored.FirstOrDefault(d => d.FieldCodeFID == fieldCodeFid);
            if (row == null)
            {
                row = SurveyDocumentCalculation.Create(Connection);
                row.ProjectFID = projectFid;
                row.FieldCodeFID = fieldCodeFid;
            }

            row.FieldCode = fieldCode;
            row.DocumentPlaceholder = placeholder;
            return row;
        }
    }
}
