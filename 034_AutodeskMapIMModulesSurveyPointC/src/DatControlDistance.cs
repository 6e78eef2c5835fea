namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A distance measured with a tape between two points of the project, to check the adjusted
    /// positions: its Fs value is the measured minus the adjusted distance.
    /// </summary>
    [DebuggerDisplay("{this.GetType().FullName}, ID: {ID}")]
    public class DatControlDistance
    {
        public DatControlDistance()
        {
            ID = -1;
            Distance = DoubleUnitData.Empty;
        }

        public long ID { get; set; }

        public DatCoordinate FromPoint { get; set; }

        public DatCoordinate ToPoint { get; set; }

        /// <summary>Gets or sets the measured distance.</summary>
        public DoubleUnitData Distance { get; set; }

        public bool IsFromPoint
        {
            get { return FromPoint != null; }
        }

        public bool IsToPoint
        {
            get { return ToPoint != null; }
        }

        /// <summary>Gets the measured distance minus the distance between the adjusted points (meters); NaN without both points.</summary>
        internal double CalculateFs()
        {
            if (!IsFromPoint || !IsToPoint)
            {
                return double.NaN;
            }
            double adjusted = Tool.CalculateHorizontalDistance(
                FromPoint[DatCoordinate.Axis.East], FromPoint[DatCoordinate.Axis.North],
                ToPoint[DatCoordinate.Axis.East], ToPoint[DatCoordinate.Axis.North]);
            return Tool.ToStandardValue(Distance) - adjusted;
        }

        /// <summary>Gets the bearing from the first to the second point (radians); NaN without both points.</summary>
        internal double CalculateBearing()
        {
            if (!IsFromPoint || !IsToPoint)
            {
                return double.NaN;
            }
            return Tool.CalculateBearing(FromPoint[DatCoordinate.Axis.East], FromPoint[DatCoordinate.Axis.North],
                                         ToPoint[DatCoordinate.Axis.East], ToPoint[DatCoordinate.Axis.North]);
        }
    }
}
