// Stand-in for the survey module's distribution units of one distribution.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributionUnits : List<SurveyDistributionUnit>
    {
        /// <summary>True when a unit's feature class is edited in jobs.</summary>
        public bool IsFeatureClassesWithJobs
        {
            get { return this.Any(u => u.FeatureClassIsJobEnabled); }
        }

        /// <summary>True when every unit whose feature class needs a job has one chosen.</summary>
        public bool IsValid()
        {
            return this.All(u => !u.FeatureClassIsJobEnabled || u.SelectedJob != null);
        }
    }
}
