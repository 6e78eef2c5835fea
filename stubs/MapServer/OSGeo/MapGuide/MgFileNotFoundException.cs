// Stand-in for the map server's exception for a file that does not exist.
namespace OSGeo.MapGuide
{
    public class MgFileNotFoundException : MgException
    {
        public MgFileNotFoundException(string message) : base(message)
        {
        }
    }
}
