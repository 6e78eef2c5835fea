// Stand-in for the survey module's documents of a project for the field codes of its field code list that have a document placeholder.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDocumentDistributions : SurveyDataObjectList<SurveyDocumentDistribution>
    {
        private readonly long projectFid;

        /// <summary>One row per field code with a placeholder: the project's stored row, or a new one.</summary>
        public SurveyDocumentDistributions(TBConnection connection, SurveyFieldCodeList fieldCodeList, long projectFid)
            : base(connection)
        {
            this.projectFid = projectFid;
            List<SurveyDocumentDistribution> stored = SurveyDataObject.Select<SurveyDocumentDistribution>(connection, d => d.ProjectFID == projectFid);
            foreach (SurveyFieldCodeDistribution distribution in new SurveyFieldCodeDistributions(connection, fieldCodeList).Where(d => d.DocumentPlaceholder != null))
            {
                Add(Find(stored, distribution.FieldCodeFid, distribution.FieldCode, distribution.DocumentPlaceholder));
            }
        }

        private SurveyDocumentDistribution Find(List<SurveyDocumentDistribution> stored, long fieldCodeFid, string fieldCode, string placeholder)
        {
            SurveyDocumentDistribution row = stored.FirstOrDefault(d => d.FieldCodeFID == fieldCodeFid);
            if (row == null)
            {
                row = SurveyDocumentDistribution.Create(Connection);
                row.ProjectFID = projectFid;
                row.FieldCodeFID = fieldCodeFid;
            }

            row.FieldCode = fieldCode;
            row.DocumentPlaceholder = placeholder;
            return row;
        }
    }
}
