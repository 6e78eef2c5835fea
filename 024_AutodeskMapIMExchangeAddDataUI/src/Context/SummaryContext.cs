/*
 * Builds the statistics summary from per-class feature counts. FeatureClassesContext adds up only
 * non-negative counts, and FeatureCountContext shows unknown-count text in place of a negative
 * count.
 */
using System.Collections.Generic;

using Autodesk.Map.IM.Exchange.AddData.UI.Properties;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    public class FeatureClassesContext
    {
        /// <summary>
        /// The total is computed once, in the constructor, so later changes to a FeatureCount do
        /// not affect Summary. For counts 5, -1 and 3 it is 8.
        /// </summary>
        private int _totalNumber = 0;
        private IEnumerable<FeatureCountContext> _contexts = new List<FeatureCountContext>();

        /// <summary>
        /// A collection of feature counts.
        /// </summary>
        public FeatureClassesContext(IEnumerable<FeatureCountContext> contexts)
        {
            // A null collection leaves the total at 0 and makes FeatureCountByFeatureClass return
            // null.
            _contexts = contexts;

            if (_contexts != null)
            {
                foreach(FeatureCountContext featContext in _contexts)
                {
                    if (featContext.FeatureCount >= 0)
                    {
                        _totalNumber += featContext.FeatureCount;
                    }
                }
            }
        }

        public IEnumerable<FeatureCountContext> FeatureCountByFeatureClass
        {
            get
            {
                return _contexts;
            }
        }

        public string Summary
        {
            get
            {
                return string.Format(Resources.StatisticsSummary, _totalNumber);
            }
        }
    }
    
    public class FeatureCountContext
    {
        public string TargetFeatureClassDisplayName
        {
            get;
            private set;
        }

        public string CountToBeDisplayed
        {
            get
            {
                return (FeatureCount >= 0) ? FeatureCount.ToString() : Resources.UnknownFeatureCount;
            }
        }

        public int FeatureCount 
        { 
            get; 
            set; 
        }
        
        public FeatureCountContext (string targetFeatureClassDisplayName, int count)
	    {
            TargetFeatureClassDisplayName = targetFeatureClassDisplayName;
            FeatureCount = count;
	    }
    }
}
