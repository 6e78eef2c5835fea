// Stand-in for the framework's registry service: tells which service registry is the active one.
namespace Autodesk.Map.IM.Services
{
    public interface IRegistryService : IService
    {
        ServiceRegistry Active { get; }
    }
}
