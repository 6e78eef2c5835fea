// Stand-in for the drawing-layer source of a display manager element: the layer (name) it shows.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class LayerDataSourceDescriptor : DataSourceDescriptor
    {
        private LayerDataSourceDescriptor()
        {
        }

        public static LayerDataSourceDescriptor Create() => new LayerDataSourceDescriptor();

        /// <summary>The drawing layers the element shows (a layer name).</summary>
        public string AcquisitionStatement { get; set; }
    }
}
