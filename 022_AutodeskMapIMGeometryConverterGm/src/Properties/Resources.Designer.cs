using System.Globalization;
using System.Resources;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Properties
{
    /// <summary>
    /// The strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Autodesk.Map.IM.GeometryConverter.Gml.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>The GML geometry type {0} is not supported.</summary>
        internal static string errorGmlGeometryNotSupported => ResourceManager.GetString("errorGmlGeometryNotSupported", Culture);

        /// <summary>The GML geometry is not valid.</summary>
        internal static string errorGmlGeometryNotValid => ResourceManager.GetString("errorGmlGeometryNotValid", Culture);
    }
}
