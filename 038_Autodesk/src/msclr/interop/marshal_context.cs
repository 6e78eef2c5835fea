/*
 * Keeps a list of nodes created during marshalling. Disposing the context calls Dispose on each
 * node in the list that implements IDisposable and skips any that do not. Because the buffer nodes
 * own unmanaged memory, disposing the context is what releases the native strings handed out
 * through it.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
    // Base class for the nodes kept in the marshalling context's cleanup list.
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        private void DisposeNodes()
        {
            foreach (object node in _clean_up_list)
            {
                IDisposable disposableNode = node as IDisposable;
                if (disposableNode != null)
                {
                    disposableNode.Dispose();
                }
            }
        }

        /// <summary>
        /// Only a call with true releases the nodes; a call with false leaves them untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeNodes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
