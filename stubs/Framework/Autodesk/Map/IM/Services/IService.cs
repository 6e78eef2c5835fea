// Stand-in for the framework's service contract: what the service registry holds.
using System;

namespace Autodesk.Map.IM.Services
{
    public interface IService : IDisposable
    {
        /// <summary>Whether the given service may stand beside this one.</summary>
        bool IsCompatible(IService service);

        /// <summary>Registers the services this one needs; called when it is registered.</summary>
        void RegisterRequiredServices();
    }
}
