// Stand-in for the embedded drawing engine's schema: the databases a drawing holds or names.
using System.Collections.Generic;

namespace Autodesk.IDM.Embedded.Schema
{
    public class EmbeddedDrawingFiles
    {
        private readonly List<EmbeddedDrawingFilesDatabase> databases = new List<EmbeddedDrawingFilesDatabase>();

        public ICollection<EmbeddedDrawingFilesDatabase> Databases
        {
            get { return databases; }
        }

        public void AddDatabase(EmbeddedDrawingFilesDatabase database)
        {
            databases.Add(database);
        }
    }
}
