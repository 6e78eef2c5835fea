// Stand-in for the CAD host's database object event data: the object concerned.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject)
        {
            DBObject = dbObject;
        }

        public DBObject DBObject { get; }
    }
}
