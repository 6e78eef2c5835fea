// Stand-in for the map server's coordinate system factory: converts the codes of the coordinate systems made here to their well known text.
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgCoordinateSystemFactory
    {
        internal static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>();

        public string ConvertCoordinateSystemCodeToWkt(string csCode)
        {
            string wkt;
            if (!Catalogue.TryGetValue(csCode, out wkt))
                throw new MgUnclassifiedException("Unknown coordinate system code: " + csCode);
            return wkt;
        }
    }
}
