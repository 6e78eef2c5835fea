// Stand-in for the CAD host's view independent draw context: keeps what was drawn into it.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class WorldDraw
    {
        /// <summary>The drawables drawn into this context, in order.</summary>
        public IList<Drawable> Drawn { get; } = new List<Drawable>();
    }
}
