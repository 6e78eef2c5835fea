// Stand-in for the CAD host's draw context of one viewport: the viewport drawn, and what was drawn into it.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class ViewportDraw
    {
        public ViewportDraw(ObjectId viewportObjectId)
        {
            ViewportObjectId = viewportObjectId;
        }

        /// <summary>The viewport being drawn; null for the model space view.</summary>
        public ObjectId ViewportObjectId { get; }

        /// <summary>The drawables drawn into this context, in order.</summary>
        public IList<Drawable> Drawn { get; } = new List<Drawable>();
    }
}
