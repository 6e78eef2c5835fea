using System;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Represents a event args that active source is changed.
    /// </summary>
    public class ActiveSourceChangedArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old value.</value>
        public IAddDataSource OldValue { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public IAddDataSource NewValue { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="Autodesk.Map.IM.Exchange.AddData.UI.ActiveSourceChangedArgs"/> 
        /// that determines if Gis Exchange should handle active source change event .
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled { get; set; }
    }
}
