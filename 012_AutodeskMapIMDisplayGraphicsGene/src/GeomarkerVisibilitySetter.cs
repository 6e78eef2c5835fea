using System;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// A class used to turn off geomarkers in the drawing.
    /// </summary>
    internal class GeomarkerVisibilitySetter : IDisposable
    {
        const string Geomarkervisibility = "GEOMARKERVISIBILITY";

        readonly short currentValue;
        /// <summary>
        /// Reads GEOMARKERVISIBILITY and sets it to 0 when nonzero; Dispose restores the stored value.
        /// </summary>
        public GeomarkerVisibilitySetter()
        {
            try
            {
                // Store the current value of the system variable.
                this.currentValue = (short)Application.GetSystemVariable(Geomarkervisibility);

                if (currentValue != 0) // only change it if it has a non-zero value
                    Application.SetSystemVariable(Geomarkervisibility, 0); // turns off any geomarkers in the drawing before thumbnail generation.
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // If command is not availabe, just continue on.
            }
        }

        public void Dispose()
        {
            if (this.currentValue != 0)
                Application.SetSystemVariable(Geomarkervisibility, this.currentValue);
        }
    }
}
