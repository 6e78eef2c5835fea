// Stand-in for the survey module's distribution unit: the points that go to one feature class of one document, with the job they are written in.
using System.Collections.Generic;
using Autodesk.Map.IM.Data.Jobs3;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributionUnit
    {
        public SurveyDistributionUnit(string documentName, string featureClassName, bool featureClassIsJobEnabled, List<Job> jobs)
        {
            DocumentName = documentName;
            FeatureClassName = featureClassName;
            FeatureClassIsJobEnabled = featureClassIsJobEnabled;
            Jobs = jobs;
        }

        public string DocumentName { get; }

        public string FeatureClassName { get; }

        public List<SurveyDistribution> Distributions { get; } = new List<SurveyDistribution>();

        /// <summary>True when the feature class is edited in jobs only.</summary>
        public bool FeatureClassIsJobEnabled { get; }

        /// <summary>The open jobs of the document the points may be written in.</summary>
        public List<Job> Jobs { get; }

        /// <summary>The job chosen for the points; null while none is.</summary>
        public Job SelectedJob { get; set; }
    }
}
