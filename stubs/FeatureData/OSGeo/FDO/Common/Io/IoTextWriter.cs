// Stand-in for the feature data objects text writer: writes UTF-8 text to a stream.
using System.Text;

namespace OSGeo.FDO.Common.Io
{
    public class IoTextWriter
    {
        private readonly IoStream stream;

        public IoTextWriter(IoStream stream)
        {
            this.stream = stream;
        }

        public void Write(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Stream.Write(bytes, 0, bytes.Length);
        }
    }
}
