// Stand-in for the CAD host's InfoCenter connection: hands out the one InfoCenter palette manager of the session.
using Autodesk.Internal.InfoCenter;

namespace Autodesk.AutoCAD.AcInfoCenterConn
{
    public class InfoCenterManager
    {
        static readonly PaletteManager paletteManager = new PaletteManager();

        public PaletteManager PaletteManager => paletteManager;
    }
}
