// Stand-in for the map server's error of a call that the object does not support.
namespace OSGeo.MapGuide
{
    public class MgNotImplementedException : MgException
    {
        public MgNotImplementedException(string message) : base(message)
        {
        }
    }
}
