// Stand-in for the framework's collection that disposes its items with itself.
namespace Autodesk.Map.IM.Collections.Generic
{
    public interface IDisposableCollection<T>
    {
    }
}
