// Stand-in for the map server's byte reader: the text content of a resource.
namespace OSGeo.MapGuide
{
    public class MgByteReader
    {
        private readonly string contents;

        public MgByteReader(string contents, string mimeType)
        {
            this.contents = contents;
        }

        public override string ToString() => contents;
    }
}
