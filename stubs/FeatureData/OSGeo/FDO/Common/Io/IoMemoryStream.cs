// Stand-in for the feature data objects memory stream.
using System.IO;

namespace OSGeo.FDO.Common.Io
{
    public class IoMemoryStream : IoStream
    {
        private readonly MemoryStream stream;

        public IoMemoryStream(uint capacity)
        {
            stream = new MemoryStream((int)capacity);
        }

        internal override Stream Stream => stream;

        /// <summary>Goes back to the start of the stream.</summary>
        public void Reset()
        {
            stream.Position = 0;
        }
    }
}
