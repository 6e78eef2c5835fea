using System.Collections;
using Autodesk.Gis.Map.SpatialReferenceMgd;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class EPSGCodesCollection
    {
        /// <summary>EPSG code to description, of the systems that the map's library knows.</summary>
        private static readonly Hashtable _EPSGCodes = new Hashtable();

        private static void LoadEPSG()
        {
            foreach (AcMapCoordinateSystemCatalog.Entry entry in AcMapCoordinateSystemCatalog.Entries)
            {
                _EPSGCodes[entry.Epsg] = entry.Description;
            }
        }
    }
}
