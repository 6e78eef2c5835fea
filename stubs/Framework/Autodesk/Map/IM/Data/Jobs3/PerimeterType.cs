// Stand-in for the framework's kinds of job perimeter.
namespace Autodesk.Map.IM.Data.Jobs3
{
    public enum PerimeterType
    {
        MainPerimeter
    }
}
