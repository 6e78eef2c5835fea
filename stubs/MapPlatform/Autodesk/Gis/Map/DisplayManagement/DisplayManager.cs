// Stand-in for the map display manager of a project: finds (or makes) the map list of the project's drawing.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Project;

namespace Autodesk.Gis.Map.DisplayManagement
{
    public class DisplayManager
    {
        private DisplayManager()
        {
        }

        public static DisplayManager Create(ProjectModel project) => new DisplayManager();

        /// <summary>The id of the map list of the project's drawing; made when asked to and missing, else null.</summary>
        public ObjectId MapManagerId(ProjectModel project, bool createIfNotExists)
        {
            Database database = project.Database;
            var root = (DBDictionary)database.NamedObjectsDictionaryId.GetObject(OpenMode.ForRead);
            if (root.Contains("AcMapDmMapManager"))
                return root.GetAt("AcMapDmMapManager");
            return createIfNotExists ? root.SetAt("AcMapDmMapManager", new MapManager()) : ObjectId.Null;
        }
    }
}
