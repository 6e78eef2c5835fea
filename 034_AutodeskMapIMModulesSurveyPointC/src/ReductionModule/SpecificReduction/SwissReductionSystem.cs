namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule.SpecificReduction
{
    /// <summary>
    /// Reduction for the Swiss oblique conformal cylindrical projection: the projection sphere
    /// has the radius 6378815.904 m and the scale grows with the square of the distance y from
    /// the central easting, m = 1 + y² / (2 R²).
    /// </summary>
    internal class SwissReductionSystem : SphereReductionSystem
    {
        private const double SwissSphereRadius = 6378815.904;

        private readonly double centralEasting;

        internal SwissReductionSystem(string id, string description, double centralEasting)
            : base(id, description, SwissSphereRadius)
        {
            this.centralEasting = centralEasting;
        }

        protected override double ProjectionScale(double east, double north)
        {
            if (double.IsNaN(east))
            {
                return 1.0;
            }
            double y = east - centralEasting;
            return 1.0 + y * y / (2 * EarthRadius * EarthRadius);
        }
    }
}
