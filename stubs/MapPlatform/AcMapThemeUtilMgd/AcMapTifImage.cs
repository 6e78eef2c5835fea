// Stand-in for the map platform's themed image loader: an image resource, or a blank placeholder made at run time.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace AcMapThemeUtilMgd
{
    public static class AcMapTifImage
    {
        public static Image LoadFromResourceThemeAware(ResourceManager resourceManager, string name, CultureInfo culture, bool fShowErrorMessage)
        {
            return resourceManager.GetObject(name, culture) as Image ?? new Bitmap(16, 16);
        }
    }
}
