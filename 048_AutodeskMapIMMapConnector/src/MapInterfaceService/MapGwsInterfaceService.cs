using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.MapInterfaceService;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.MapConnector.MapInterfaceService
{
    /// <summary>
    /// The map interface service of the CAD host: hands out the application's <see cref="MapGWSInterface"/>.
    /// </summary>
    public class MapGwsInterfaceService : IMapInterfaceService
    {
        private MapGWSInterface mapInterface;

        public MapGwsInterfaceService(Forms.Application application)
        {
            mapInterface = new MapGWSInterface(application);
        }

        public MapInterface MapInterface => mapInterface;

        /// <summary>There is one map interface per application, so no other such service may stand beside this one.</summary>
        public bool IsCompatible(IService service)
        {
            return !(service is IMapInterfaceService);
        }

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
            if (mapInterface != null)
            {
                mapInterface.Dispose();
                mapInterface = null;
            }
        }
    }
}
