// Stand-in for the CAD host's transient graphics manager: drawables shown on top of the drawing until removed (the console draws nothing, so they are only kept).
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class TransientManager
    {
        private readonly List<Drawable> transients = new List<Drawable>();

        public static TransientManager CurrentTransientManager { get; } = new TransientManager();

        /// <summary>Adds the drawable once; false when it is shown already.</summary>
        public bool AddTransient(Drawable drawable, TransientDrawingMode mode, int subDrawingMode, IntegerCollection viewportNumbers)
        {
            if (transients.Contains(drawable))
                return false;
            transients.Add(drawable);
            return true;
        }
    }
}
