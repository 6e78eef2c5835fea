// Stand-in for the map project of a drawing.
namespace Autodesk.Gis.Map.Project
{
    public class ProjectModel
    {
    }
}
