// Stand-in for the framework's event suppression of a feature class: while a controller is open, the class raises no edit events for the features the controller names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class EventSuppression
    {
        private readonly List<Func<long, bool>> filters = new List<Func<long, bool>>();

        /// <summary>Suppresses the events of the features the filter accepts until the result is disposed.</summary>
        public IDisposable GetController(Func<long, bool> suppressed)
        {
            filters.Add(suppressed);
            return new Controller(() => filters.Remove(suppressed));
        }

        /// <summary>Whether the events of the feature are suppressed now.</summary>
        public bool IsSuppressed(long fid) => filters.Any(f => f(fid));

        private sealed class Controller : IDisposable
        {
            private Action release;

            public Controller(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                release?.Invoke();
                release = null;
            }
        }
    }
}
