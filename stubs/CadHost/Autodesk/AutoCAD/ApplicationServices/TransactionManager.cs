// Stand-in for the CAD host's transaction manager of an open drawing: the database's transactions, plus the graphics flush of the drawing's view.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class TransactionManager : DatabaseServices.TransactionManager
    {
        /// <summary>Whether changes are drawn on the screen when <see cref="FlushGraphics"/> is called.</summary>
        public bool GraphicsFlushEnabled { get; private set; }

        /// <summary>Number of times changed entities were drawn on the screen.</summary>
        public int FlushCount { get; private set; }

        public void EnableGraphicsFlush(bool doIt)
        {
            GraphicsFlushEnabled = doIt;
        }

        public void FlushGraphics()
        {
            if (GraphicsFlushEnabled)
                FlushCount++;
        }
    }
}
