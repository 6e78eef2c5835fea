// Stand-in for the map platform's question whether features may be edited and cloned now: a handler answers and marks the answer handled.
using System;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapEditingCloningSupportedEventArgs : EventArgs
    {
        /// <summary>The answer; supported until a handler says otherwise.</summary>
        public bool EditingCloningSupported { get; private set; } = true;

        public bool Handled { get; private set; }

        public void SetEditingCloningSupported(bool supported)
        {
            EditingCloningSupported = supported;
        }

        public void SetHandled(bool handled)
        {
            Handled = handled;
        }
    }
}
