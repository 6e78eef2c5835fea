// Stand-in for the CAD host's database object: the base of everything a drawing holds.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBObject : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
