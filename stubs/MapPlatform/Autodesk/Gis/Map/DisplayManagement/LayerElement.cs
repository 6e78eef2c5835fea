// Stand-in for a display manager element showing drawing layers: its name and source.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.DisplayManagement
{
    public class LayerElement : DBObject
    {
        private LayerElement()
        {
        }

        public static LayerElement Create() => new LayerElement();

        public string Name { get; set; }

        public DataSourceDescriptor AcquisitionCriteria { get; set; }
    }
}
