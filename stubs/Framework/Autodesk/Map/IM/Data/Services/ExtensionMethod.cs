// Stand-in for the framework's service-registry extensions for the undo service.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Data.Services
{
    public static class ExtensionMethod
    {
        public static bool TryGetUndoService(this ServiceRegistry registry, out IUndoService undoService)
        {
            undoService = registry?.GetService<IUndoService>();
            return undoService != null;
        }

        /// <summary>True when an undo service is registered and its recording is on.</summary>
        public static bool UndoRecordingEnabled(this ServiceRegistry registry)
        {
            IUndoService undoService;
            return registry.TryGetUndoService(out undoService) && undoService.UndoRecordingEnabled.Value;
        }
    }
}
