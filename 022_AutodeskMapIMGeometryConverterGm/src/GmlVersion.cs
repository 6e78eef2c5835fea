namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// The GML versions the converter writes and reads; Unknown is only the unset value.
    /// </summary>
    public enum GmlVersion
    {
        Unknown,
        Gml300,
        Gml320
    }
}
