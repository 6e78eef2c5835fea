// Stand-in for the map server's error reported by a feature data provider.
namespace OSGeo.MapGuide
{
    public class MgFdoException : MgException
    {
        public MgFdoException(string message) : base(message)
        {
        }
    }
}
