// Stand-in for the framework's map interface service contract: hands out the map interface of the application.
namespace Autodesk.Map.IM.Map.MapServices.MapInterfaceService
{
    public interface IMapInterfaceService : IMapService
    {
        MapInterface MapInterface { get; }
    }
}
