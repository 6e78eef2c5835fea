/*
 * Builds a key from a group ID and a measure kind or group kind, and the key has value equality.
 * Distances of different kinds in one group therefore share one key. Two keys are equal when their
 * ID and group kind match, and the hash combines both, so the key works in dictionaries and sets.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;

    /// <summary>
    /// Identifies an observation group: the group ID of the sessions and the kind of measures it
    /// holds. Built from a measure kind, the key takes the group kind that kind belongs to.
    /// </summary>
    public sealed class GroupKey : IEquatable<GroupKey>
    {
        public GroupKey(long id, DatTypeGroup type)
        {
            ID = id;
            Type = type;
        }

        /// <summary>
        /// Example: ID 7 with Horizontal_Distance and ID 7 with Slope_Distance both give the key
        /// (7, Distance), and the two keys compare equal.
        /// </summary>
        public GroupKey(long id, DatTypeMeasure measureType)
            : this(id, GroupTypeOf(measureType))
        {
        }

        public long ID { get; private set; }

        public DatTypeGroup Type { get; private set; }

        /// <summary>Gets the group kind a measure kind belongs to.</summary>
        public static DatTypeGroup GroupTypeOf(DatTypeMeasure measureType)
        {
            // Kinds without a group, NOTHING included, map to NOTHING instead of throwing.
            switch (measureType)
            {
                case DatTypeMeasure.Direction_Angle:
                    return DatTypeGroup.DirectionAngle;
                case DatTypeMeasure.Slope_Distance:
                case DatTypeMeasure.Horizontal_Distance:
                case DatTypeMeasure.Horizontal_Distance_TargetPointHeight:
                    return DatTypeGroup.Distance;
                case DatTypeMeasure.Bearing:
                    return DatTypeGroup.Bearing;
                case DatTypeMeasure.Vertical_Angle:
                    return DatTypeGroup.VerticalAngle;
                case DatTypeMeasure.Height_Difference:
                    return DatTypeGroup.HeightDifference;
                case DatTypeMeasure.Easting_Coordinate:
                case DatTypeMeasure.Northing_Coordinate:
                    return DatTypeGroup.Coordinate;
                case DatTypeMeasure.Height:
                    return DatTypeGroup.Height;
                case DatTypeMeasure.EastingCoordinate_Transformation:
                case DatTypeMeasure.NorthingCoordinate_Transformation:
                    return DatTypeGroup.CoordinateTransformation;
                case DatTypeMeasure.Height_Transformation:
                    return DatTypeGroup.HeightTransformation;
                default:
                    return DatTypeGroup.NOTHING;
            }
        }

        public bool Equals(GroupKey other)
        {
            // A null key is never equal. The object overload routes through here, so anything that
            // is not a GroupKey also compares unequal.
            return other != null && other.ID == ID && other.Type == Type;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GroupKey);
        }

        public override int GetHashCode()
        {
            // The kind is moved into the upper bits so that keys with the same ID but different
            // kinds hash differently. For ID 5 and Distance (2) the hash is 5 ^ (2 << 24) =
            // 33554437.
            return ID.GetHashCode() ^ ((int)Type << 24);
        }
    }
}
