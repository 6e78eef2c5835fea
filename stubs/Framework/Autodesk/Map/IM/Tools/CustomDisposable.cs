// Stand-in for the framework's disposable that runs the given action when disposed (once).
using System;

namespace Autodesk.Map.IM.Tools
{
    public class CustomDisposable : IDisposable
    {
        private Action dispose;

        public CustomDisposable(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            Action action = dispose;
            dispose = null;
            action?.Invoke();
        }
    }
}
