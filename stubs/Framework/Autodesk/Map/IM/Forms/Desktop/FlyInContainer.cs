// Stand-in for the framework's group of fly-in panels (switch panels, add-on panels).
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class FlyInContainer
    {
        public IList<FlyIn> FlyIns { get; } = new List<FlyIn>();
    }
}
