using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// This class hides and restores the Navbar visibility.
    /// </summary>
    internal class NavbarVisibilitySetter : System.IDisposable
    {
        private const string Navbar = "NAVBARDISPLAY";

        private readonly short navbarval;

        public NavbarVisibilitySetter()
        {
            try
            {
                // If reading or setting the variable fails, the error is swallowed and navbarval
                // stays 0, so Dispose restores nothing.
                this.navbarval = (short)Application.GetSystemVariable(Navbar);

                // Turn Navbar off when GRAPHICS_GENERATION has been started. Otherwise Navbar may be partially covered by the Autodesk Collboration UI.
                if (this.navbarval != 0)
                {
                    Application.SetSystemVariable(Navbar, 0);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }
        }

        public void Dispose()
        {
            // Only restores when the bar was on at construction, leaving an already hidden bar
            // untouched.
            if (this.navbarval != 0)
            {
                Application.SetSystemVariable(Navbar, this.navbarval);
            }
        }
    }
}
