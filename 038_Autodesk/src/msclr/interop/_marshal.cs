/*
 * Defines the nodes that own unmanaged memory while strings are passed to native code.
 * UnicodeStringBufferNode copies a managed string into unmanaged memory and hands the caller a
 * char pointer into it, and NativeBufferNode frees a native buffer when it is disposed. Both
 * implement IDisposable, so a marshal_context can release them together.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal unsafe class NativeBufferNode : context_node_base, IDisposable
    {
        private sbyte* _ptr;

        private void FreeBuffer()
        {
            Module1.NativeFree(_ptr);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both branches release the same native buffer; the non-disposing path goes through
        /// FreeBuffer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Module1.NativeFree(_ptr);
                GC.KeepAlive(this);
            }
            else
            {
                FreeBuffer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal unsafe partial class UnicodeStringBufferNode : context_node_base, IDisposable
    {
        private IntPtr _ip;

        private void FreeNativeString()
        {
            // Setting _ip back to zero after freeing means a second call frees nothing.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        public UnicodeStringBufferNode(char** toObject, string fromObject)
        {
            // StringToHGlobalUni copies the string as null-terminated UTF-16, and a null string
            // gives IntPtr.Zero, which leaves the caller with a null pointer. The memory remains
            // valid until this node is disposed.
            _ip = Marshal.StringToHGlobalUni(fromObject);
            *toObject = (char*)_ip.ToPointer();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The disposing flag is ignored: the unmanaged string is freed either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            FreeNativeString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
