namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;

    /// <summary>
    /// One observation of a session: its kind, the point it is taken from and the point it aims
    /// at, the observed value with its standard deviation, and the value reduced for the
    /// calculation. Measures of one session that share a group ID belong to one pointing (e.g.
    /// direction, distance and vertical angle to one target).
    /// <para>
    /// A vertical angle is the elevation above the horizon. A measure on a single point (a
    /// coordinate or a height) has no own target; its target is its point.
    /// </para>
    /// </summary>
    [DebuggerDisplay("{this.GetType().FullName}, ID: {ID}, Type: {Type}")]
    public class DatMeasure
    {
        private MeasurePoint toPoint;

        public DatMeasure()
        {
            ID = -1;
            GroupID = -1;
            Type = DatTypeMeasure.NOTHING;
            Observation = new ObservationValue();
            ReducedObservation = double.NaN;
            ReducedStdObservation = double.NaN;
        }

        public long ID { get; set; }

        public DatTypeMeasure Type { get; set; }

        /// <summary>Gets or sets the ID of the pointing the measure belongs to.</summary>
        public long GroupID { get; set; }

        public ObservationValue Observation { get; set; }

        public MeasurePoint FromPoint { get; set; }

        /// <summary>Gets or sets the target; a measure on a single point gives its point.</summary>
        public MeasurePoint ToPoint
        {
            get { return toPoint ?? FromPoint; }
            set { toPoint = value; }
        }

        /// <summary>Gets the session the measure was added to.</summary>
        internal DatSession Session { get; set; }

        /// <summary>Gets or sets the observation as used in the calculation (a distance reduced to the horizontal and the projection, a vertical angle as height difference), in meters.</summary>
        internal double ReducedObservation { get; set; }

        /// <summary>Gets or sets the standard deviation of <see cref="ReducedObservation"/>.</summary>
        internal double ReducedStdObservation { get; set; }

        /// <summary>Gets whether the measure is a distance.</summary>
        internal bool IsDistance
        {
            get
            {
                return Type == DatTypeMeasure.Slope_Distance || Type == DatTypeMeasure.Horizontal_Distance
                    || Type == DatTypeMeasure.Horizontal_Distance_TargetPointHeight;
            }
        }

        /// <summary>Gets whether the measure aims from one point at another.</summary>
        internal bool HasTarget
        {
            get
            {
                return IsDistance || Type == DatTypeMeasure.Direction_Angle || Type == DatTypeMeasure.Bearing
                    || Type == DatTypeMeasure.Vertical_Angle || Type == DatTypeMeasure.Height_Difference;
            }
        }

        /// <summary>Gets whether the measure takes part in the position (horizontal) adjustment.</summary>
        internal bool IsPlanimetryObservation
        {
            get
            {
                switch (Type)
                {
                    case DatTypeMeasure.Direction_Angle:
                    case DatTypeMeasure.Bearing:
                    case DatTypeMeasure.Slope_Distance:
                    case DatTypeMeasure.Horizontal_Distance:
                    case DatTypeMeasure.Horizontal_Distance_TargetPointHeight:
                    case DatTypeMeasure.Easting_Coordinate:
                    case DatTypeMeasure.Northing_Coordinate:
                    case DatTypeMeasure.EastingCoordinate_Transformation:
                    case DatTypeMeasure.NorthingCoordinate_Transformation:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets whether the measure takes part in the height adjustment; a vertical angle does only
        /// once the approximation has turned it into a height difference.
        /// </summary>
        internal bool IsAltimetryObservation
        {
            get
            {
                switch (Type)
                {
                    case DatTypeMeasure.Vertical_Angle:
                        return !double.IsNaN(ReducedObservation);
                    case DatTypeMeasure.Height_Difference:
                    case DatTypeMeasure.Height:
                    case DatTypeMeasure.Height_Transformation:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets the vertical angle (in radians) measured in the same pointing, or NaN when there is
        /// none.
        /// </summary>
        internal double CalcVerticalAngle()
        {
            if (Session != null)
            {
                foreach (DatMeasure angle in Session.Measures.MeasuresGroup(GroupID, DatTypeMeasure.Vertical_Angle))
                {
                    return Tool.ToStandardValue(angle.Observation.Value);
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// Sets the reduced observation of a distance that has none yet: a horizontal distance as
        /// observed, a slope distance projected to the horizontal through the vertical angle of its
        /// pointing. A slope distance without a vertical angle throws
        /// <see cref="DatMeasureSlopeDistanceException"/>.
        /// </summary>
        internal void ReduceDistance()
        {
            if (!IsDistance || !double.IsNaN(ReducedObservation))
            {
                return;
            }
            double distance = Tool.ToStandardValue(Observation.Value);
            if (Type == DatTypeMeasure.Slope_Distance)
            {
                double verticalAngle = CalcVerticalAngle();
                if (double.IsNaN(verticalAngle))
                {
                    throw new DatMeasureSlopeDistanceException(ID);
                }
                ReducedObservation = System.Math.Cos(verticalAngle) * distance;
            }
            else
            {
                ReducedObservation = distance;
            }
        }

        /// <summary>Gets the bearing from the point to the target (radians), or NaN when one of them has no position.</summary>
        internal double CalculateBearing()
        {
            if (FromPoint == null || toPoint == null || FromPoint.Coordinate == null || toPoint.Coordinate == null
                || FromPoint.Coordinate.ID == toPoint.Coordinate.ID)
            {
                return double.NaN;
            }
            DatCoordinate from = FromPoint.Coordinate;
            DatCoordinate to = toPoint.Coordinate;
            if (!from.ExistCoordinate(DatCoordinate.Axis.East) || !from.ExistCoordinate(DatCoordinate.Axis.North)
                || !to.ExistCoordinate(DatCoordinate.Axis.East) || !to.ExistCoordinate(DatCoordinate.Axis.North))
            {
                return double.NaN;
            }
            return Tool.CalculateBearing(from[DatCoordinate.Axis.East], from[DatCoordinate.Axis.North],
                                         to[DatCoordinate.Axis.East], to[DatCoordinate.Axis.North]);
        }

        /// <summary>Returns the ID, as written to the result tables.</summary>
        public override string ToString()
        {
            return ID.ToString(CultureInfo.InvariantCulture);
        }
    }
}
