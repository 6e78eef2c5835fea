// Stand-in for the survey module's distribution of calculated points: groups the chosen points by document and feature class and records each point's distribution; the feature is written where the data layer stores it (not rebuilt here: the record keeps what was written).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyPointDistributionLogic
    {
        private readonly Document document;

        public SurveyPointDistributionLogic(Document document)
        {
            this.document = document;
        }

        private long calculationProjectFid;

        /// <summary>The chosen points in units: one per document and feature class, with the document's open jobs.</summary>
        public SurveyDistributionUnits DistributeUnits(SurveyDistributions distributions)
        {
            calculationProjectFid = distributions.CalculationProjectFID;
            var units = new SurveyDistributionUnits();
            foreach (var group in distributions.Where(d => d.Distribute).GroupBy(d => new { d.Document, d.FeatureClassName }))
            {
                Document target = document.Application.Documents.FirstOrDefault(d => d.Name == group.Key.Document);
                TBConnection connection = target == null ? null : target.Connection;
                FeatureClass featureClass = connection == null ? null : connection.FeatureClasses[group.Key.FeatureClassName];
                List<Job> jobs = connection == null ? new List<Job>() : connection.Jobs.GetJobsNotInFinalState().ToList();
                var unit = new SurveyDistributionUnit(group.Key.Document, group.Key.FeatureClassName, featureClass != null && featureClass.IsJobEnabled, jobs);
                unit.Distributions.AddRange(group);
                units.Add(unit);
            }

            return units;
        }

        /// <summary>Records the distribution of each point of the units: a point distributed before is updated, any other inserted.</summary>
        public SurveyPointDistributionInfo Distribute(SurveyDistributionUnits units, IStatusDisplay progress)
        {
            var info = new SurveyPointDistributionInfo();
            TBConnection connection = document.Connection;
            foreach (SurveyDistributionUnit unit in units)
            {
                foreach (SurveyDistribution distribution in unit.Distributions)
                {
                    SurveyDistributedInfo record = SurveyDataObject.Select<SurveyDistributedInfo>(connection,
                        i => i.CalculationProjectFID == calculationProjectFid && i.FieldPointFID == distribution.FieldPointFID).FirstOrDefault();
                    if (record == null)
                    {
                        record = SurveyDistributedInfo.Create(connection);
                        record.CalculationProjectFID = calculationProjectFid;
                        record.FieldPointFID = distribution.FieldPointFID;
                        info.PointInsert++;
                    }
                    else
                    {
                        info.PointUpdate++;
                    }

                    record.Identifier = distribution.Identifier;
                    record.FieldCode = distribution.FieldCode;
                    record.DocumentName = unit.DocumentName;
                    record.FeatureClassName = unit.FeatureClassName;
                    record.JobID = unit.SelectedJob == null ? long.MinValue : unit.SelectedJob.ID;
                    if (distribution.DistributePlani)
                    {
                        record.E = distribution.E;
                        record.N = distribution.N;
                    }

                    if (distribution.DistributeHeight)
                    {
                        record.H = distribution.H;
                    }

                    record.DistributionDate = System.DateTime.Now;
                    record.Save();
                }
            }

            return info;
        }
    }
}
