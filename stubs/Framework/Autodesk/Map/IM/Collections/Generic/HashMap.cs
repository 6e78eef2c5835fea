// Stand-in for the framework's hash map: a dictionary.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public class HashMap<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
