// Stand-in for the map platform's project of a drawing: its drawing, and its coordinate system (that of the drawing's current map).
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;

namespace Autodesk.Gis.Map.Project
{
    public class ProjectModel
    {
        internal ProjectModel(Database database)
        {
            Database = database;
        }

        /// <summary>The drawing of the project.</summary>
        public Database Database { get; }

        /// <summary>The code of the drawing's coordinate system; empty while none is assigned.</summary>
        public string Projection
        {
            get { return AcMapMap.GetMap(Database).CoordinateSystemId; }
        }
    }
}
