// Stand-in for the framework's error of a service that a caller needs and nobody registered.
namespace Autodesk.Map.IM.Services
{
    public class ServiceNotRegisteredException : System.Exception
    {
        public ServiceNotRegisteredException()
            : base("A required service is not registered.")
        {
        }
    }
}
