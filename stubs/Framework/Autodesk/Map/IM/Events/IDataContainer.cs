// Stand-in for the framework's carrier of the data feature rules hand on from the before-event of an edit to its after-event.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Events
{
    public interface IDataContainer
    {
        /// <summary>Values the rules keep by name; null when none were handed on.</summary>
        IDictionary<string, object> DataDictionary { get; }
    }
}
