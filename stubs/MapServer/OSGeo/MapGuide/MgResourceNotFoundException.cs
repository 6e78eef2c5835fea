// Stand-in for the map server's error of a resource (or resource data) that does not exist.
namespace OSGeo.MapGuide
{
    public class MgResourceNotFoundException : MgException
    {
        public MgResourceNotFoundException(string message) : base(message)
        {
        }
    }
}
