// Stand-in for the map platform's tool icons: blank placeholders made at run time.
using System.Drawing;

namespace Autodesk.Gis.Map.ToolUtils
{
    public static class Icons
    {
        private static Icon mapIcon;

        /// <summary>The icon of the map's dialogs.</summary>
        public static Icon MapIcon => mapIcon ?? (mapIcon = Icon.FromHandle(new Bitmap(16, 16).GetHicon()));
    }
}
