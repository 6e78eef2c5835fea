using System.Drawing;

namespace Autodesk.Gis.Publish.UI.Properties
{
    /// <summary>
    /// The part's images; the application icon is a blank placeholder made at run time.
    /// </summary>
    internal class Resources
    {
        private static Icon app;

        internal static Icon App
        {
            get
            {
                if (app == null)
                {
                    using (Bitmap bitmap = new Bitmap(16, 16))
                    {
                        app = Icon.FromHandle(bitmap.GetHicon());
                    }
                }
                return app;
            }
        }
    }
}
