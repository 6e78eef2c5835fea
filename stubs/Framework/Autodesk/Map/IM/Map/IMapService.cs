// Stand-in for the framework's map service contract: a service the map connector offers.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Map
{
    public interface IMapService : IService
    {
    }
}
