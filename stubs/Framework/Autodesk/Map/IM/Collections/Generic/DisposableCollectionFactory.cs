// Stand-in for the framework's factory of disposing collections.
namespace Autodesk.Map.IM.Collections.Generic
{
    public class DisposableCollectionFactory<T>
    {
    }
}
