// Stand-in for the map server's coordinate system: its code and well known text, kept in the factory's catalogue.
namespace OSGeo.MapGuide
{
    public class MgCoordinateSystem
    {
        public MgCoordinateSystem(string csCode, string wkt)
        {
            CsCode = csCode;
            Wkt = wkt;
            MgCoordinateSystemFactory.Catalogue[csCode] = wkt;
        }

        public string CsCode { get; }

        public string Wkt { get; }
    }
}
