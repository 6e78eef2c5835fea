// Stand-in for the feature data objects exception: a provider's error.
namespace OSGeo.FDO.Common
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }
}
