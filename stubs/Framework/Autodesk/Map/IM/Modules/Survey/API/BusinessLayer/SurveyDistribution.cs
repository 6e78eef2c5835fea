// Stand-in for the survey module's point to distribute: a calculated new point of a calculation project with the feature class and document its field code distributes it to.
using System.ComponentModel;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistribution : INotifyPropertyChanged
    {
        private bool distribute;
        private bool distributePlani;
        private bool distributeHeight;

        public SurveyDistribution(SurveyFieldPoint fieldPoint, SurveyFieldCodeDistribution fieldCodeDistribution, string document, bool isDistributed)
        {
            FieldPointFID = fieldPoint.FID;
            Identifier = fieldPoint.Identifier;
            FieldCode = fieldPoint.FieldCode;
            E = fieldPoint.E;
            N = fieldPoint.N;
            H = fieldPoint.H;
            IsNew = fieldPoint.PlaniType == PointCalcType.NewPoint || fieldPoint.AltiType == PointCalcType.NewPoint;
            IsDistributed = isDistributed;
            Document = document;
            if (fieldCodeDistribution != null)
            {
                FeatureClassName = fieldCodeDistribution.FeatureClassName;
                UseIdentifier = fieldCodeDistribution.UseIdentifier;
            }

            distributePlani = E != double.MinValue && N != double.MinValue;
            distributeHeight = H != double.MinValue;
            distribute = !string.IsNullOrEmpty(FeatureClassName) && !string.IsNullOrEmpty(Document) && !isDistributed;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public long FieldPointFID { get; }

        /// <summary>The calculated point the row is of (its field point).</summary>
        public long FIDCalculationPoint
        {
            get { return FieldPointFID; }
        }

        public string Identifier { get; }

        public string FieldCode { get; }

        /// <summary>The name of the document the point goes to.</summary>
        public string Document { get; }

        public string FeatureClassName { get; }

        public bool UseIdentifier { get; }

        public bool IsNew { get; }

        public bool IsDistributed { get; }

        public double E { get; }

        public double N { get; }

        public double H { get; }

        /// <summary>Standard deviation of the position (major semi-axis of the error ellipse); double.MinValue before an adjustment.</summary>
        public double EMA { get; set; } = double.MinValue;

        /// <summary>Standard deviation of the height; double.MinValue before an adjustment.</summary>
        public double EMH { get; set; } = double.MinValue;

        /// <summary>Reliability of the position (smallest detectable error); double.MinValue before an adjustment.</summary>
        public double NA { get; set; } = double.MinValue;

        /// <summary>Reliability of the height; double.MinValue before an adjustment.</summary>
        public double NH { get; set; } = double.MinValue;

        /// <summary>The tolerances the point's accuracy and reliability are held to (from its field code's distribution); double.MaxValue when none is given.</summary>
        public double ToleranceAccuracyPosition { get; set; } = double.MaxValue;

        public double ToleranceAccuracyHeight { get; set; } = double.MaxValue;

        public double ToleranceReliabilityPosition { get; set; } = double.MaxValue;

        public double ToleranceReliabilityHeight { get; set; } = double.MaxValue;

        /// <summary>True when the position's standard deviation is unknown or within its tolerance.</summary>
        public bool IsInToleranceAccuracyPosition
        {
            get { return EMA == double.MinValue || EMA <= ToleranceAccuracyPosition; }
        }

        public bool IsInToleranceAccuracyHeight
        {
            get { return EMH == double.MinValue || EMH <= ToleranceAccuracyHeight; }
        }

        public bool IsInToleranceReliabilityPosition
        {
            get { return NA == double.MinValue || NA <= ToleranceReliabilityPosition; }
        }

        public bool IsInToleranceReliabilityHeight
        {
            get { return NH == double.MinValue || NH <= ToleranceReliabilityHeight; }
        }

        /// <summary>Whether the point is distributed.</summary>
        public bool Distribute
        {
            get { return distribute; }
            set { distribute = value; Notify("Distribute"); }
        }

        public bool DistributePlani
        {
            get { return distributePlani; }
            set { distributePlani = value; Notify("DistributePlani"); }
        }

        public bool DistributeHeight
        {
            get { return distributeHeight; }
            set { distributeHeight = value; Notify("DistributeHeight"); }
        }

        private void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
