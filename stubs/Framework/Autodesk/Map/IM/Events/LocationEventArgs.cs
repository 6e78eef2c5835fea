// Stand-in for the framework's event data of a selected location definition: the definition.
using System;

namespace Autodesk.Map.IM.Events
{
    public class LocationEventArgs : EventArgs
    {
        public LocationEventArgs(Data.Doc.LocationDef location)
        {
            Location = location;
        }

        public Data.Doc.LocationDef Location { get; }
    }
}
