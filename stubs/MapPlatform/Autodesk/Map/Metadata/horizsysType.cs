// Stand-in for the map platform's FGDC metadata class horizsysType: horizontal coordinate system; Items holds a geographic or planar system.
namespace Autodesk.Map.Metadata
{
    public class horizsysType
    {
        public object[] Items;
        public geodeticType geodetic;
    }
}
