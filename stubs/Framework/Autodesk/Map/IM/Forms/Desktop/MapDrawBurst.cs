// Stand-in for the framework's map draw burst: holds the map's redraw while bulk changes run.
using System;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class MapDrawBurst : IDisposable
    {
        private DocumentMap map;

        internal MapDrawBurst(DocumentMap map)
        {
            this.map = map;
            map.DrawBurstCount++;
        }

        /// <summary>Ends the burst; a second call does nothing.</summary>
        public void Dispose()
        {
            if (map != null)
            {
                map.DrawBurstCount--;
                map = null;
            }
        }
    }
}
