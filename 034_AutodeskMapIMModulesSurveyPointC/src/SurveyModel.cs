namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// The observation equation of one measure at the current approximate values: the misclosure
    /// l = observed − computed, the weight 1/σ² and the coefficients ∂computed/∂unknown.
    /// <para>
    /// Units follow the adjustment's unknowns: lengths in millimeters, angles in cc (1/4,000,000
    /// of a circle), scale factors in ppm.
    /// </para>
    /// </summary>
    internal abstract class SurveyModel
    {
        /// <summary>cc per radian.</summary>
        protected const double Rho = 636619.7723675814;

        protected readonly DatMeasure observation;

        protected readonly DatSessions sessions;

        protected readonly bool isHorizontal;

        private readonly Dictionary<long, int> unknownCoordPos;

        private readonly List<MatrixValue> values = new List<MatrixValue>();

        private double residual = double.NaN;

        private double weight = double.NaN;

        protected SurveyModel(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
        {
            this.observation = observation;
            this.unknownCoordPos = unknownCoordPos;
            this.sessions = sessions;
            this.isHorizontal = isHorizontal;
        }

        /// <summary>Builds the equation from the current approximate values.</summary>
        internal void Calculate()
        {
            values.Clear();
            double standardDeviation;
            residual = ComputeResidual(out standardDeviation);
            weight = 1.0 / (standardDeviation * standardDeviation);
        }

        internal double GetApproximateResidual()
        {
            return residual;
        }

        internal double GetObservationWeight()
        {
            return weight;
        }

        internal List<MatrixValue> GetCompensationValues()
        {
            return values;
        }

        /// <summary>
        /// Returns the misclosure and its standard deviation (both in mm or cc) and adds the
        /// coefficients through <see cref="AddCoordinate"/> and <see cref="AddColumn"/>.
        /// </summary>
        protected abstract double ComputeResidual(out double standardDeviation);

        /// <summary>Adds a coefficient for a point's axis, if the point is an unknown.</summary>
        protected void AddCoordinate(DatCoordinate coordinate, DatCoordinate.Axis axis, double coefficient)
        {
            int position;
            if (coordinate == null || !unknownCoordPos.TryGetValue(coordinate.ID, out position))
            {
                return;
            }
            AddColumn(isHorizontal ? position * 2 + (axis == DatCoordinate.Axis.North ? 1 : 0) : position, coefficient);
        }

        /// <summary>Adds a coefficient for a column; a column below 0 (no unknown) is skipped.</summary>
        protected void AddColumn(int column, double coefficient)
        {
            if (column < 0)
            {
                return;
            }
            foreach (MatrixValue value in values)
            {
                if (value.colPos == column)
                {
                    value.matrixValue += coefficient;
                    return;
                }
            }
            values.Add(new MatrixValue(column, coefficient));
        }

        /// <summary>
        /// Adds the coefficients of the bearing from one point to another (cc per mm) and returns
        /// that bearing (radians).
        /// </summary>
        protected double AddBearingCoefficients(DatCoordinate from, DatCoordinate to)
        {
            double deltaEast = to[DatCoordinate.Axis.East] - from[DatCoordinate.Axis.East];
            double deltaNorth = to[DatCoordinate.Axis.North] - from[DatCoordinate.Axis.North];
            double factor = Rho / 1000 / (deltaEast * deltaEast + deltaNorth * deltaNorth);
            AddCoordinate(from, DatCoordinate.Axis.East, -deltaNorth * factor);
            AddCoordinate(from, DatCoordinate.Axis.North, deltaEast * factor);
            AddCoordinate(to, DatCoordinate.Axis.East, deltaNorth * factor);
            AddCoordinate(to, DatCoordinate.Axis.North, -deltaEast * factor);
            return Tool.CalculateBearing(from[DatCoordinate.Axis.East], from[DatCoordinate.Axis.North],
                                         to[DatCoordinate.Axis.East], to[DatCoordinate.Axis.North]);
        }

        /// <summary>Gets the column of the orientation unknown of a terrestrial session.</summary>
        protected int OrientationColumn(DatSession session)
        {
            return unknownCoordPos.Count * 2 + session.MetaSession.OrientationUnknownPosition;
        }

        /// <summary>Gets the observed value in meters or radians.</summary>
        protected double ObservedValue()
        {
            return Tool.ToStandardValue(observation.Observation.Value);
        }

        /// <summary>Gets the standard deviation of the observed value in meters or radians.</summary>
        protected double ObservedStandardDeviation()
        {
            return Tool.ToStandardValue(observation.Observation.StdValue);
        }

        /// <summary>Brings an angle difference into (−π, π].</summary>
        protected static double WrapAngle(double angle)
        {
            double wrapped = Tool.TrimRadianCircleAngle(angle);
            return wrapped > System.Math.PI ? wrapped - 2 * System.Math.PI : wrapped;
        }

        protected static double ValueOr(double value, double fallback)
        {
            return double.IsNaN(value) ? fallback : value;
        }
    }
}
