using System;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Represents a event args that active target is changed.
    /// </summary>
    public class ActiveTargetChangedArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public IAddDataTarget OldValue { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public IAddDataTarget NewValue { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Autodesk.Map.IM.Exchange.AddData.UI.ActiveTargetChangedArgs"/> 
        /// that determines if Gis Exchange should handle active target change event .
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled { get; set; }
    }
}
