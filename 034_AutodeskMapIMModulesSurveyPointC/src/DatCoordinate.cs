namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A point of the project: its given coordinates, whether they are fixed, its approximate
    /// coordinates from the approximation and its compensated coordinates from the adjustment.
    /// <para>
    /// A fixed point keeps its given coordinates. Any other point is an unknown of the adjustment;
    /// a base point starts from its given coordinates, any other from the approximation.
    /// </para>
    /// </summary>
    [DebuggerDisplay("{this.GetType().FullName}, ID: {ID}")]
    public class DatCoordinate
    {
        /// <summary>The axes of a coordinate.</summary>
        public enum Axis
        {
            East,
            North,
            Height
        }

        private long id = -1;
        private double easting = double.NaN;
        private double northing = double.NaN;
        private double height = double.NaN;
        private double eastingApproximation = double.NaN;
        private double northingApproximation = double.NaN;
        private double heightApproximation = double.NaN;
        private double eastingCompensation = double.NaN;
        private double northingCompensation = double.NaN;
        private double heightCompensation = double.NaN;

        public DatCoordinate()
        {
        }

        public DatCoordinate(long id, double easting, double northing, double height)
        {
            this.id = id;
            this.easting = easting;
            this.northing = northing;
            this.height = height;
        }

        /// <summary>Gets or sets the database ID of the point.</summary>
        public long ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>Gets the project the point was added to.</summary>
        internal ProProject Project { get; set; }

        /// <summary>Gets or sets the point name.</summary>
        public string Name { get; set; }

        public double Easting
        {
            get { return easting; }
            set { easting = value; }
        }

        public double Northing
        {
            get { return northing; }
            set { northing = value; }
        }

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>Gets or sets whether the position is fixed (no unknown of the adjustment).</summary>
        public bool IsFixed { get; set; }

        /// <summary>Gets or sets whether the height is fixed (no unknown of the adjustment).</summary>
        public bool IsAltimetryFixed { get; set; }

        /// <summary>
        /// Gets or sets whether the point is a base point: its given coordinates are known and
        /// serve as approximation, but the adjustment may move it.
        /// </summary>
        public bool IsBasePoint { get; set; }

        /// <summary>Gets whether the point is a base point or fixed.</summary>
        public bool IsBaseOrFixed
        {
            get { return IsBasePoint || IsFixed; }
        }

        /// <summary>
        /// Gets a coordinate value: the given value of a fixed axis, else the approximation (the
        /// adjustment keeps it current), else the given value; NaN when there is none.
        /// </summary>
        public double this[Axis axis]
        {
            get
            {
                switch (axis)
                {
                    case Axis.East:
                        return IsFixed ? easting : (double.IsNaN(EastingApproximation) ? easting : EastingApproximation);
                    case Axis.North:
                        return IsFixed ? northing : (double.IsNaN(NorthingApproximation) ? northing : NorthingApproximation);
                    default:
                        return IsAltimetryFixed ? height : (double.IsNaN(HeightApproximation) ? height : HeightApproximation);
                }
            }
        }

        /// <summary>Gets or sets the approximate easting; a base point starts from its given value.</summary>
        public double EastingApproximation
        {
            get { return double.IsNaN(eastingApproximation) && IsBasePoint ? easting : eastingApproximation; }
            set { eastingApproximation = value; }
        }

        public double NorthingApproximation
        {
            get { return double.IsNaN(northingApproximation) && IsBasePoint ? northing : northingApproximation; }
            set { northingApproximation = value; }
        }

        public double HeightApproximation
        {
            get { return double.IsNaN(heightApproximation) && IsBasePoint ? height : heightApproximation; }
            set { heightApproximation = value; }
        }

        public double EastingCompensation
        {
            get { return eastingCompensation; }
            internal set { eastingCompensation = value; }
        }

        public double NorthingCompensation
        {
            get { return northingCompensation; }
            internal set { northingCompensation = value; }
        }

        public double HeightCompensation
        {
            get { return heightCompensation; }
            internal set { heightCompensation = value; }
        }

        /// <summary>Gets whether the point has an approximate position.</summary>
        public bool IsApproximated
        {
            get { return !double.IsNaN(EastingApproximation) && !double.IsNaN(NorthingApproximation); }
        }

        /// <summary>Gets whether the point has an approximate height.</summary>
        public bool IsAltimetryApproximated
        {
            get { return !double.IsNaN(HeightApproximation); }
        }

        /// <summary>Gets whether the position is known: fixed or approximated.</summary>
        public bool IsKnown
        {
            get { return IsFixed || IsApproximated; }
        }

        /// <summary>Gets whether the height is known: fixed or approximated.</summary>
        public bool IsAltimetryKnown
        {
            get { return IsAltimetryFixed || IsAltimetryApproximated; }
        }

        /// <summary>Gets whether the adjustment has given the point a position or a height.</summary>
        public bool IsCompensed
        {
            get { return !double.IsNaN(eastingCompensation) || !double.IsNaN(heightCompensation); }
        }

        /// <summary>Gets whether the point has a value on the axis.</summary>
        public bool ExistCoordinate(Axis axis)
        {
            return !double.IsNaN(this[axis]);
        }

        /// <summary>Drops the compensated coordinates, for a new calculation.</summary>
        internal void ResetCompensation()
        {
            eastingCompensation = double.NaN;
            northingCompensation = double.NaN;
            heightCompensation = double.NaN;
        }

        public override string ToString()
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
