// Stand-in for the framework's converter dimensionality: 2D or 3D output.
namespace Autodesk.Map.IM.GeometryConverter.API
{
    public enum Dimensionality
    {
        Two_Dim,
        Three_Dim,
        Dim2D = Two_Dim,
        Dim3D = Three_Dim,
        _2D = Two_Dim,
        _3D = Three_Dim
    }
}
