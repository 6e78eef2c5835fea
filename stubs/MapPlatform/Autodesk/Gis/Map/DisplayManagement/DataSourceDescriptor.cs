// Stand-in for the source of a display manager element.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class DataSourceDescriptor
    {
    }
}
