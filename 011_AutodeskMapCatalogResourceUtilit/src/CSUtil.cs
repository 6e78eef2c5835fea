/// <summary>
/// Native coordinate system record read by Module1's accessors: names as zero-ended ANSI text,
/// values as doubles, projection parameters numbered from 1.
/// </summary>
internal unsafe struct CSUtil
{
    public fixed sbyte Name[64];
    public fixed sbyte Unit[64];
    public fixed sbyte Datum[64];
    public fixed sbyte Ellipsoid[64];
    public fixed sbyte ProjectionCategory[64];
    public int UnitCode;
    public int ProjectionCode;
    public double SemiMajorAxis;
    public double Flattening;
    public double OriginLongitude;
    public double OriginLatitude;
    public double FalseEasting;
    public double FalseNorthing;
    public double ScaleFactor;
    public double LatitudeResolution;
    public double LongitudeResolution;
    public fixed double Parameters[24];
}
