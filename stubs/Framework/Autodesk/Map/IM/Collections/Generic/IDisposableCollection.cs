// Stand-in for the framework's collection that disposes its items when it is disposed.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public interface IDisposableCollection<T> : ICollection<T>, IDisposable
    {
    }
}
