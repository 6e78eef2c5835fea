// Stand-in for the map platform's event data of its create command on a layer: the layer, the kind of geometry (a MapActionTypes value), and whether a handler took the command over.
using System;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapCommandInvokedEventArgs : EventArgs
    {
        public AcMapCommandInvokedEventArgs(AcMapLayer layer, int actionType)
        {
            Layer = layer;
            ActionType = actionType;
        }

        public AcMapLayer Layer { get; }

        public int ActionType { get; }

        public bool Handled { get; private set; }

        public void SetHandled()
        {
            Handled = true;
        }
    }
}
