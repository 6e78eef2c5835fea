// Stand-in for the CAD host's map from the ids of cloned objects to the ids of their clones.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class IdMapping : IDisposable
    {
        internal Dictionary<ObjectId, ObjectId> Clones { get; } = new Dictionary<ObjectId, ObjectId>();

        public void Dispose()
        {
        }
    }
}
