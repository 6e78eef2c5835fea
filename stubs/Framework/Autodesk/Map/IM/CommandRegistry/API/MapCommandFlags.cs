// Stand-in for the framework's flags a command carries into the host's command map.
using System;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    [Flags]
    public enum MapCommandFlags
    {
        None = 0,
        DisableCommandOnEmptyMap = 1,
    }
}
