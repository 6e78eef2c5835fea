/*
 * Holds the settings of one WMS layer on top of the raster item it extends: coordinate code,
 * style, image format, background colour and flags. Its constructors set only a key, or a name,
 * extension and spatial context, or a description.
 */
using System.Drawing;
namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// WMS layer item class
    /// </summary>
    public class WMSLayerItem : RasterFileItem
    {

        public int IndexKey;

        public string LayerEPSGCode;
        public string LayerStyle;
        public string LayerFormat;
        public string LayerBackgroundColor;
        public bool Transparent;
        public bool IsAbstract;
        public bool UseTileCache;
        public bool IsCSUnknown;

        public string LayerOriginalName;// the original name of the wmslayer.

        /// <summary>
        /// SaveCIP uses this as the background colour only when Transparent is false.
        /// </summary>
        public Color ItemColor;

        public WMSLayerItem()
            : base()
        {
        }

        public WMSLayerItem(int key)
            : base()
        {
            this.IndexKey = key;
        }

        public WMSLayerItem(string name, string extension, SpatialContextInfo spatialContextInfo)
            : base()
        {
            this.Name = name;
            this.Extension = extension;
            this.SpatialContextInfo = spatialContextInfo;
            // This constructor and the description one start Order at -1; in SaveCIP, a negative
            // Order on the first combined layer counts as out of sequence.
            this.Order = -1;
        }

        public WMSLayerItem(string description)
            : base()
        {
            this.Description = description;
            this.Order = -1;
        }
    }
}
