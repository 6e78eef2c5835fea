// Stand-in for the source of a display manager element.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.DisplayManagement
{
    public abstract class DataSourceDescriptor : DBObject
    {
    }
}
