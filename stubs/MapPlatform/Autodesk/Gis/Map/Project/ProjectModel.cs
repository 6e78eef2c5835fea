// Stand-in for the map project of a drawing.
using Autodesk.AutoCAD.DatabaseServices;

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
    }
}
