using System;
using Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.MapUI.Events
{
    /// <summary>
    /// Provides data for events that take a <see cref="Viewport"/> as an argument
    /// </summary>
    [Obsolete("Not used anymore", true)]
    public class ViewportEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor. The error-level Obsolete attribute on the class makes every
        /// use of this type a compile error.
        /// </summary>
        private Viewport _viewport;

        /// <summary>
        /// Creates a new instance of <see cref="ViewportEventArgs"/>
        /// </summary>
        /// <param name="viewport"></param>
        public ViewportEventArgs(Viewport viewport)
        {
            _viewport = viewport;
        }

        /// <summary>
        /// The <see cref="Viewport"/> supplied to this event
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                return _viewport;
            }
        }
    }
}
