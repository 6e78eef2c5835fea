// Stand-in for the framework's undo service contract: whether data changes are recorded for undo.
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.Data.Services
{
    public interface IUndoService : IService
    {
        ValueHolder<bool> UndoRecordingEnabled { get; }
    }
}
