// Stand-in for the framework's service contract that controls the map feature listener: whether it raises the framework's events for map edits.
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.Data.Services
{
    public interface IFeatureServiceListenerControllerService : IService
    {
        /// <summary>On while the listener handles map edits; switching it off lets them pass unchecked.</summary>
        BoolFlag Enabled { get; }
    }
}
