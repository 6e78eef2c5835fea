// Stand-in for the map platform's event data of a create entry of a layer's context menu: the layer, the kind of geometry (a MapActionTypes value), and whether a handler suppressed the entry.
using System;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapContextMenuItemEventArgs : EventArgs
    {
        public AcMapContextMenuItemEventArgs(AcMapLayer layer, int actionType)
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
