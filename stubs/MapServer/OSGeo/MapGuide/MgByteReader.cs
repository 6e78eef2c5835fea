// Stand-in for the map server's byte reader: the bytes of a text or of a binary value, held in memory.
using System;
using System.Text;

namespace OSGeo.MapGuide
{
    public class MgByteReader : IDisposable
    {
        private readonly byte[] bytes;

        /// <summary>Reads the text as UTF-8 bytes.</summary>
        public MgByteReader(string contents, string mimeType)
        {
            bytes = Encoding.UTF8.GetBytes(contents ?? string.Empty);
        }

        public MgByteReader(byte[] contents, string mimeType)
        {
            bytes = contents;
        }

        internal byte[] Bytes => bytes;

        /// <summary>The bytes as UTF-8 text.</summary>
        public override string ToString()
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public void Dispose()
        {
        }
    }
}
