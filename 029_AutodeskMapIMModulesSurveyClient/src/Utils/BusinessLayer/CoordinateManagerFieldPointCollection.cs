using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Wrapper class for the CoordinateManagerFieldPointCollection class. 
    /// </summary>
    internal class CoordinateManagerFieldPointCollection<T> : API.Util.TypedListListBase<T>
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="CoordinateManagerFieldPointCollection{T}"/>
        /// </summary>
        internal CoordinateManagerFieldPointCollection()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="CoordinateManagerFieldPointCollection{T}"/>
        /// </summary>
        /// <param name="capacity">Initialize the collection with this capacity.</param>
        internal CoordinateManagerFieldPointCollection(int capacity)
            : base(capacity)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether you can add items to the <see cref="T:Autodesk.Map.IM.Collections.GenericCollection"/>. 
        /// </summary>
        public override bool AllowNew
        {
            get
            {
                // The list never accepts new items through the binding API, so bound grids cannot
                // offer a new-row entry.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether you can remove items from the <see cref="T:Autodesk.Map.IM.Collections.GenericCollection"/>. 
        /// </summary>
        public override bool AllowRemove
        {
            get
            {
                // The list never allows removal through the binding API, so bound controls cannot
                // delete rows from it.
                return false;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called by <see cref="M:Autodesk.Map.IM.Collections.GenericCollection`1.RemoveItem(System.Int32)">RemoveItem</see> 
        /// before removing the item. 
        /// Gives you an opportunity to do processing before the removal. 
        /// </summary>
        /// <param name="index">The zero-based index of the item about to be removed.</param>
        /// <param name="value">The value of the item about to be removed.</param>
        protected override void OnRemove(int index, T value)
        {
            // Removal needs no extra processing here; the body is empty, so the base removal goes
            // ahead unchanged.
            return;
        }
        #endregion
    }
}
