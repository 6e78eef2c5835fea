namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// Kind of a session. One member per kind; the other names are the spellings under which the
    /// approximation and count routines refer to the same kind.
    /// </summary>
    public enum DatTypeSession
    {
        /// <summary>No type assigned yet; such a session is refused.</summary>
        NOTHING = 0,

        /// <summary>Total station set-up: directions, distances and vertical angles from one station.</summary>
        Terrestrial = 1,
        SWA = Terrestrial,
        OrientationSessionOnly = Terrestrial,

        /// <summary>Satellite session: coordinates in a local frame, tied by a transformation.</summary>
        GPS = 2,
        Gps = GPS,
        CoordinateTransformation = GPS,
        TransformationSessionOnly = GPS,

        /// <summary>Levelling line: height differences.</summary>
        Level = 3,

        /// <summary>Digitised coordinates, tied by a transformation.</summary>
        Digitalisation = 4,
        SKA = Digitalisation,
        DigitaliserTransformation = Digitalisation,
        OrientationSessionWithTransformation = Digitalisation,
        Transformation = Digitalisation,

        /// <summary>Control distances measured with tape.</summary>
        ControlDistance = 5,

        /// <summary>Points given by coordinates (moveable fixpoints).</summary>
        Fixpoint = 6,
        NetworkSession = Fixpoint,
        Coordinate = Fixpoint
    }

    /// <summary>
    /// Kind of a measure. One member per kind; the other names are spellings used elsewhere for
    /// the same kind.
    /// </summary>
    public enum DatTypeMeasure
    {
        NOTHING = 0,
        Direction_Angle = 1,
        DirectAngle = Direction_Angle,
        DIRECTION_ANGLE = Direction_Angle,
        Slope_Distance = 2,
        SlopeDist = Slope_Distance,
        Horizontal_Distance = 3,
        HorizontalDist = Horizontal_Distance,
        Horizontal_Distance_TargetPointHeight = 4,
        HorizontalDistWithTargetHeight = Horizontal_Distance_TargetPointHeight,
        Bearing = 5,
        BEARING = Bearing,
        Vertical_Angle = 6,
        VerticalAngle = Vertical_Angle,
        VERTICAL_ANGLE = Vertical_Angle,
        Height_Difference = 7,
        HeightDiff = Height_Difference,
        Easting_Coordinate = 8,
        Easting = Easting_Coordinate,
        Northing_Coordinate = 9,
        Northing = Northing_Coordinate,
        Height = 10,
        EastingCoordinate_Transformation = 11,
        EastingTransform = EastingCoordinate_Transformation,
        NorthingCoordinate_Transformation = 12,
        NorthingTransform = NorthingCoordinate_Transformation,
        Height_Transformation = 13,
        HeightAboveSea = Height_Transformation
    }

    /// <summary>Kind of an observation group: the measure kinds that share one accuracy.</summary>
    public enum DatTypeGroup
    {
        NOTHING = 0,
        DirectionAngle,
        Distance,
        Bearing,
        VerticalAngle,
        HeightDifference,
        Coordinate,
        Height,
        CoordinateTransformation,
        HeightTransformation
    }

    /// <summary>How a session uses one transformation parameter.</summary>
    public enum SessionTransCalcPara
    {
        /// <summary>The parameter is not used.</summary>
        None = 0,

        /// <summary>The session gets its own value of the parameter.</summary>
        New = 1,

        /// <summary>The session shares the value of the session before it.</summary>
        Previous = 2
    }

    /// <summary>Parts of the project that an approximation determines.</summary>
    public enum Determinations
    {
        PlanimetryWithoutDistanceReduction,
        PlanimetryWithDistanceReduction,
        AltimetryWithoutDistanceReduction,
        AltimetryWithDistanceReduction,
        PlanimetryAltimetryWithDistanceReduction
    }

    /// <summary>Outcome of one approximation pass.</summary>
    internal enum ApproximationCalculationStatus
    {
        /// <summary>Every session is solved.</summary>
        AllFinished,

        /// <summary>The pass solved more sessions; another pass may solve more.</summary>
        Continue,

        /// <summary>The strict rules are stuck; the less strict rules are to be tried.</summary>
        ChangeToUnsafe,

        /// <summary>No progress is possible; some sessions stay unsolved.</summary>
        NotAllFinished
    }

    /// <summary>How the orientation of a terrestrial session can be found.</summary>
    internal enum OrientationType
    {
        UnKnown,
        NoDirection,
        DirectionKnownPoint,
        FreeStation
    }

    /// <summary>Transformation that the new parameters of a session call for.</summary>
    internal enum TransformationType
    {
        UnKnown,
        NoTransformation,
        Translation,
        Helmert,
        Affin
    }

    /// <summary>Level of a calculation message.</summary>
    public enum MessageLevel
    {
        Notice,
        Warning,
        Error
    }

    /// <summary>Kind of element a calculation message refers to.</summary>
    public enum ElementType
    {
        Project,
        Session,
        Measure,
        Coordinate,
        ControlDistanceMeasure
    }

    /// <summary>
    /// Result of the control distance test; a lower value is the worse result, so the overall
    /// result of a point is the lowest of its distances.
    /// </summary>
    public enum ControlDistanceResultType
    {
        None = 0,
        NotSuccessful = 1,
        NotSuccessfulGeometry = 2,
        Successful = 3
    }
}
