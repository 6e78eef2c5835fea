// Stand-in for the map platform's project of a drawing: its coordinate system is that of the drawing's current map.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;

namespace Autodesk.Gis.Map.Project
{
    public class ProjectModel
    {
        private readonly Database database;

        internal ProjectModel(Database database)
        {
            this.database = database;
        }

        /// <summary>The code of the drawing's coordinate system; empty while none is assigned.</summary>
        public string Projection
        {
            get { return AcMapMap.GetMap(database).CoordinateSystemId; }
        }
    }
}
