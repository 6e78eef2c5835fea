// Stand-in for the CAD host's transaction: objects live in memory, so they are changed in place.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);

        public void Commit()
        {
        }

        public void Dispose()
        {
        }
    }
}
