// Stand-in for the survey module's points to distribute of a calculation project: its calculated points with coordinates, each with its field code's distribution and the document of the project's document distributions.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributions : TypedListListBase<SurveyDistribution>
    {
        public SurveyDistributions(TBConnection connection, SurveyCalculationProject calculationProject, SurveyProject project)
        {
            SurveyFieldCodeList list = project.FieldCodeList;
            List<SurveyFieldCodeDistribution> fieldCodeDistributions = list == null
                ? new List<SurveyFieldCodeDistribution>()
                : new SurveyFieldCodeDistributions(connection, list).Where(d => d.PointDistributionObject != null).ToList();
            List<SurveyDocumentDistribution> documents = list == null
                ? new List<SurveyDocumentDistribution>()
                : list.SurveyDocumentDistributionsObject(project.FID).ToList();
            HashSet<long> distributed = new HashSet<long>(SurveyDataObject.Select<SurveyDistributedInfo>(connection, i => i.CalculationProjectFID == calculationProject.FID).Select(i => i.FieldPointFID));
            foreach (SurveyFieldPoint point in new SurveyFieldPoints(connection, calculationProject))
            {
                if (point.PlaniType != PointCalcType.NewPoint && point.AltiType != PointCalcType.NewPoint)
                {
                    continue;
                }

                SurveyFieldCodeDistribution fieldCodeDistribution = fieldCodeDistributions.FirstOrDefault(d => d.FieldCode == point.FieldCode);
                SurveyDocumentDistribution document = fieldCodeDistribution == null ? null : documents.FirstOrDefault(d => d.FieldCodeFID == fieldCodeDistribution.FieldCodeFid);
                Add(new SurveyDistribution(point, fieldCodeDistribution, document == null ? null : document.DocumentName, distributed.Contains(point.FID)));
            }

            CalculationProjectFID = calculationProject.FID;
        }

        public long CalculationProjectFID { get; }
    }
}
