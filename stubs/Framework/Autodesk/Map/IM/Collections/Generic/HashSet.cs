// Stand-in for the framework's hash set.
namespace Autodesk.Map.IM.Collections.Generic
{
    public class HashSet<T> : System.Collections.Generic.HashSet<T>
    {
    }
}
