// Stand-in for the map server's byte source: bytes handed over to be read through a byte reader.
namespace OSGeo.MapGuide
{
    public class MgByteSource : MgDisposable
    {
        private readonly byte[] bytes;

        /// <summary>Takes the first length bytes of the buffer.</summary>
        public MgByteSource(byte[] buffer, int length)
        {
            bytes = new byte[length];
            System.Array.Copy(buffer, bytes, length);
        }

        public string MimeType { get; set; } = "text/xml";

        public MgByteReader GetReader() => new MgByteReader(bytes, MimeType);
    }
}
