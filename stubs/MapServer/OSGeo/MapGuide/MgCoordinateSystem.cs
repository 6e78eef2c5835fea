// Stand-in for the map server's coordinate system: a system of the coordinate system library by its code.
namespace OSGeo.MapGuide
{
    public class MgCoordinateSystem
    {
        public MgCoordinateSystem(string csCode)
        {
            CsCode = csCode;
        }

        public string CsCode { get; }
    }
}
