namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Class for providing positions of a data record of a Leica "*.RO" file. The positions are devided in AreaStart and AreaEnd, to ensure that the last position is not higher than the record length.
    /// Base on documentation from Heerbrugg Switzerland
    /// </summary>
    internal class ROConstants
    {
        /// <summary>
        /// Expected record length; every field below must end within it.
        /// </summary>
        internal static readonly int measureLineLength = 72;

        /// <summary>
        /// Positions are zero-based offsets into the raw line; a position plus its length, e.g. 15
        /// + 9 = 24, marks where the field ends.
        /// </summary>
        internal static readonly int basePointIdentifierStartPos = 5;

        internal static readonly int newPointIdentifierStartPos = 15;

        internal static readonly int identifierLength = 9;

        internal static readonly int fieldCodeStartPos = 25;

        internal static readonly int measurementFieldCodeLength = 5;

        internal static readonly int coordinateFieldCodeLength = 3;

        internal static readonly int coordinatePointTypeStartingPos = 29;

        internal static readonly int coordinatePointTypeLength = 1;

        /// <summary>
        /// East ends at 42 and north starts at 43, so the fields do not overlap.
        /// </summary>
        internal static readonly int eastCoordinateStartPos = 31;

        internal static readonly int eastCoordinateLength = 11;

        internal static readonly int northCoordinateStartPos = 43;

        internal static readonly int northCoordinateLength = 11;

        /// <summary>
        /// Height occupies 64 to 71, exactly reaching the 72 character record length.
        /// </summary>
        internal static readonly int heightCoordinateStartPos = 64;

        internal static readonly int heightCoordinateLength = 8;

        internal static readonly int horizontalAngleStartPos = 55;

        internal static readonly int horizontalAngleLength = 8;

        /// <summary>
        /// Distance and horizontal angle share offsets with coordinate fields, so which fields are
        /// read depends on the line type.
        /// </summary>
        internal static readonly int distanceStartPos = 45;

        internal static readonly int distanceLength = 9;

        /// <summary>
        /// Same span as the height coordinate, used by measurement lines instead of coordinate
        /// lines.
        /// </summary>
        internal static readonly int verticalInfoStartPos = 64;

        internal static readonly int verticalInfoLength = 8;

        internal static readonly int controlDistanceFromIdentifierStartPos = 5;

        /// <summary>
        /// Both field codes of a control distance sit after the distance value, each read with the
        /// measurement field code length of 5.
        /// </summary>
        internal static readonly int controlDistanceFromFieldCodeStartPos = 55;

        internal static readonly int controlDistanceToIdentifierStartPos = 15;

        internal static readonly int controlDistanceToFieldCodeStartPos = 61;

        internal static readonly int controlDistanceDistanceMeasuredStartPos = 43;

        internal static readonly int controlDistanceDistanceMeasuredLength = 11;
    }
}
