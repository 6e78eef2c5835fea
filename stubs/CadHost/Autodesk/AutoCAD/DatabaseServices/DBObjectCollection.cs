// Stand-in for the CAD host's list of database objects.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBObjectCollection : Collection<DBObject>
    {
    }
}
