// Stand-in for the embedded drawing engine's reader interface: the schema and databases a drawing holds.
using System;
using System.Collections.Generic;
using Autodesk.IDM.Embedded.Schema;

namespace Autodesk.IDM.Embedded
{
    public interface IEmbeddedFileReader : IDisposable
    {
        ICollection<string> ReadAllKeys();

        EmbeddedDrawingFiles ReadEmbeddedSchema();

        void ReadAndDecompressSqLiteDatabase(string id, string fileName, Action<double> progress);
    }
}
