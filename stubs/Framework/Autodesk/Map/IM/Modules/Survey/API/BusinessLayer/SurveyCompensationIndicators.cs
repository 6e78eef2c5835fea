// Stand-in for the survey module's quality indicators of an adjustment: for each indicator its verdict and the elements that miss the criterion most.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public abstract class SurveyCompensationIndicators
    {
        /// <summary>The verdict of the chi-square test of the adjustment's variance factor.</summary>
        public SurveyCompensationResult Chi2Test { get; set; }

        /// <summary>True when the reliability of a coordinate could not be told (no tolerance given).</summary>
        public bool CoordReliabilityNoTolerance { get; set; }

        /// <summary>True when a coordinate is not controlled (infinite reliability value).</summary>
        public bool CoordReliabilityInfinite { get; set; }

        /// <summary>The verdict on the normalized residuals (w-test) of the observations.</summary>
        public SurveyCompensationResult NormalizedResidual { get; set; }

        /// <summary>The verdict on the local reliability (redundancy shares) of the observations.</summary>
        public SurveyCompensationResult LocalReliability { get; set; }

        /// <summary>The verdict on the precision of the coordinates.</summary>
        public SurveyCompensationResult CoordPrecision { get; set; }

        /// <summary>The verdict on the reliability of the coordinates.</summary>
        public SurveyCompensationResult CoordReliability { get; set; }

        public List<SurveyMeasureBaseElement> NormalizedResidualMaxList { get; } = new List<SurveyMeasureBaseElement>();

        public List<SurveyMeasureBaseElement> LocalReliabilityMaxList { get; } = new List<SurveyMeasureBaseElement>();

        public List<SurveyDistribution> CoordPrecisionMaxList { get; } = new List<SurveyDistribution>();

        public List<SurveyDistribution> CoordReliabilityMaxList { get; } = new List<SurveyDistribution>();
    }
}
