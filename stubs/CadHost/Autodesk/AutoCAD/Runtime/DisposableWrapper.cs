// Stand-in for the CAD host's base of managed wrappers: disposable.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : IDisposable
    {
        public bool IsDisposed { get; private set; }

        private System.Runtime.InteropServices.GCHandle handle;

        /// <summary>A pointer that stands for this object (a handle the host's native code finds it by, see <see cref="FromUnmanagedObject"/>).</summary>
        public System.IntPtr UnmanagedObject
        {
            get
            {
                if (!handle.IsAllocated)
                    handle = System.Runtime.InteropServices.GCHandle.Alloc(this, System.Runtime.InteropServices.GCHandleType.Weak);
                return System.Runtime.InteropServices.GCHandle.ToIntPtr(handle);
            }
        }

        /// <summary>The object a pointer from <see cref="UnmanagedObject"/> stands for; null when it is gone.</summary>
        public static DisposableWrapper FromUnmanagedObject(System.IntPtr unmanagedObject)
        {
            return unmanagedObject == System.IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(unmanagedObject).Target as DisposableWrapper;
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
