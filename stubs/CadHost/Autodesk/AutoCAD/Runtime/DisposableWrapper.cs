// Stand-in for the CAD host's base of managed wrappers: disposable.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
