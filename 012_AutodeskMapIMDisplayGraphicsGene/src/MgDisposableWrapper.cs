/*
 * Wraps a non-null MgDisposable so it can be used in a using block, with Dispose passed straight
 * on to the wrapped object.
 */
using OSGeo.MapGuide;
using System;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal partial class MgDisposableWrapper<T> : IDisposable where T : MgDisposable
    {
        public T MgDisposable { get; private set; }

        public MgDisposableWrapper(T mgDisposable)
        {
            if (mgDisposable == null)
            {
                throw new ArgumentNullException("mgDisposable");
            }

            MgDisposable = mgDisposable;
        }

        public void Dispose()
        {
            MgDisposable.Dispose();
        }
    }
}
