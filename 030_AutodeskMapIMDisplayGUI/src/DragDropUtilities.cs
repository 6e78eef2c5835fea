using System;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Util;
using Autodesk.Map.IM.Display;
using Autodesk.Map.IM.Display.GUI;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// Drag drop utilities class.
    /// </summary>
    public static class DragDropUtilities
    {
        #region Methods

        /// <summary>
        /// Determine whether current position is moving.
        /// </summary>
        /// <param name="initialMousePosition">Initial position.</param>
        /// <param name="currentPosition">Current position.</param>
        /// <returns>positon is moving or not.</returns>
        public static bool IsDragMove(Point initialMousePosition, Point currentPosition)
        {
            // Movement on either axis alone is enough; with a threshold of 4, a move of (3, 5)
            // counts because of Y.
            return (Math.Abs(currentPosition.X - initialMousePosition.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }
        #endregion Methods
    }
}
