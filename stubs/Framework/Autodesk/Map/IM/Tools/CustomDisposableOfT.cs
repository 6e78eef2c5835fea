// Stand-in for the framework's disposable wrapper of a value: runs the given action on the value when disposed (once).
using System;

namespace Autodesk.Map.IM.Tools
{
    public class CustomDisposable<T> : IDisposable
    {
        private Action<T> dispose;

        public CustomDisposable(T value, Action<T> dispose)
        {
            Value = value;
            this.dispose = dispose;
        }

        public T Value { get; }

        public void Dispose()
        {
            Action<T> action = dispose;
            dispose = null;
            action?.Invoke(Value);
        }
    }
}
