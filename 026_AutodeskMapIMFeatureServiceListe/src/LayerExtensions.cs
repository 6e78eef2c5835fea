using Autodesk.Gis.Map.Platform;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// How a map layer rotates the symbols of its features: the unit and turning sense of the rotation values the
    /// features hold.
    /// </summary>
    internal static class LayerExtensions
    {
        internal enum OrientationUnitType
        {
            Degrees,
            Grads,
            DgsPoint10Ths,
        }

        internal enum OrientationDirection
        {
            /// <summary>Counter-clockwise.</summary>
            Math,
            /// <summary>Clockwise.</summary>
            Compass,
        }

        /// <summary>Sets the layer's orientation settings.</summary>
        public static void SetOrientationProperties(AcMapLayer layer, AcMapLayerOrientationProperties properties)
        {
            layer.OrientationProperties = properties;
        }
    }
}
