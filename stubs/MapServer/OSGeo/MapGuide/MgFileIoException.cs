// Stand-in for the map server's exception for a file that could not be read or written.
namespace OSGeo.MapGuide
{
    public class MgFileIoException : MgException
    {
        public MgFileIoException(string message) : base(message)
        {
        }
    }
}
