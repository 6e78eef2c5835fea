/*
 * Supplies the 16-pixel icons of the display model dialog; each property asks WPFIcons for its
 * icon by name on every read, and nothing is cached in this class.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System.Windows.Media;

    using Autodesk.Map.IM.ImageResources.Desktop;

    /// <summary>
    /// The icons of the display model dialog's trees and buttons.
    /// </summary>
    internal static class DisplayModelImageResources
    {
        public static ImageSource DisplayModelIcon
        {
            get { return WPFIcons.GetIcon(IconNames.DisplayModel, 16); }
        }

        /// <summary>
        /// Uses the general Error icon from the icon set, at the same 16-pixel size as the others.
        /// </summary>
        public static ImageSource DisplayModelLoadError
        {
            get { return WPFIcons.GetIcon(IconNames.Error, 16); }
        }

        public static ImageSource LayerIcon
        {
            get { return WPFIcons.GetIcon(IconNames.Layer, 16); }
        }

        public static ImageSource ReferencedLayerIcon
        {
            get { return WPFIcons.GetIcon(IconNames.ReferencedLayer, 16); }
        }

        public static ImageSource ExpandIcon
        {
            get { return WPFIcons.GetIcon(IconNames.Expand, 16); }
        }

        public static ImageSource CollapseIcon
        {
            get { return WPFIcons.GetIcon(IconNames.Collapse, 16); }
        }
    }
}
