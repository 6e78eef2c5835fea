// Stand-in for the feature data objects exception.
namespace OSGeo.FDO.Common
{
    public class Exception : System.ApplicationException
    {
        public Exception(string message) : base(message)
        {
        }
    }
}
