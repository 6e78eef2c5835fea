namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;

    /// <summary>
    /// An observation group: measures of one kind that share their a-priori accuracy. The
    /// adjustment adds each observation's weighted squared residual and redundancy share to it.
    /// </summary>
    public class DatGroup
    {
        public DatGroup(GroupKey id)
        {
            ID = id ?? throw new ArgumentNullException("id");
            StandardDeviation1 = double.NaN;
            StandardDeviation2 = double.NaN;
            StandardDeviation3 = double.NaN;
            EccentricityError = double.NaN;
        }

        public GroupKey ID { get; private set; }

        /// <summary>Gets or sets the first part of the a-priori standard deviation (meters or radians).</summary>
        public double StandardDeviation1 { get; set; }

        /// <summary>Gets or sets the second part of the a-priori standard deviation (distances).</summary>
        public double StandardDeviation2 { get; set; }

        /// <summary>Gets or sets the third part of the a-priori standard deviation (distances).</summary>
        public double StandardDeviation3 { get; set; }

        /// <summary>Gets or sets the centring error.</summary>
        public double EccentricityError { get; set; }

        /// <summary>Gets the number of observations added since the last <see cref="Clear"/>.</summary>
        public int ObservationsCount { get; private set; }

        /// <summary>Gets the sum of the weighted squared residuals (v'Pv) of the group.</summary>
        public double SumPowNormResiduals { get; private set; }

        /// <summary>Gets the sum of the redundancy shares (zi) of the group.</summary>
        public double Redundancy { get; private set; }

        internal void Clear()
        {
            ObservationsCount = 0;
            SumPowNormResiduals = 0.0;
            Redundancy = 0.0;
        }

        internal void AddValues(double weight, double residual, double redundancyShare)
        {
            ObservationsCount++;
            SumPowNormResiduals += weight * residual * residual;
            Redundancy += redundancyShare;
        }
    }
}
