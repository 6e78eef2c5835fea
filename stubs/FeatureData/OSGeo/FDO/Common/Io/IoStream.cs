// Stand-in for the feature data objects stream: a stream of bytes.
using System;
using System.IO;

namespace OSGeo.FDO.Common.Io
{
    public abstract class IoStream : IDisposable
    {
        internal abstract Stream Stream { get; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}
