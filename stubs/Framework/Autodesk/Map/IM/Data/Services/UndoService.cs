// Stand-in for the framework's undo service: holds whether undo recording is on (off at start); no undo is recorded here.
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.Data.Services
{
    public class UndoService : IUndoService
    {
        public ValueHolder<bool> UndoRecordingEnabled { get; } = new ValueHolder<bool>(false);

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
