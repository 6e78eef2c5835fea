// Stand-in for the framework's map draw burst: holds the map's redraw while bulk changes run; the map redraws what changed when the last burst ends.
using System;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM
{
    public class MapDrawBurst : IDisposable
    {
        private DocumentMap map;

        internal MapDrawBurst(DocumentMap map)
        {
            this.map = map;
            map.BeginDrawBurst();
        }

        /// <summary>Ends the burst; a second call does nothing.</summary>
        public void Dispose()
        {
            if (map != null)
            {
                map.EndDrawBurst();
                map = null;
            }
        }
    }
}
