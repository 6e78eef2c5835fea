// Stand-in for the map platform's style converter (standard to enhanced layer styles); the host here draws standard styles only, so nothing is converted.
using System;
using System.Text.RegularExpressions;

namespace Autodesk.Gis.Utility
{
    public class StyleConverter : IDisposable
    {
        public StyleConverter(string drawingFileName)
        {
        }

        /// <summary>Whether the layer definition holds point, line or area styles of the standard kind.</summary>
        public bool HasStandardStyle(string layerDefinitionXml)
        {
            return Regex.IsMatch(layerDefinitionXml ?? string.Empty, "<(PointTypeStyle|LineTypeStyle|AreaTypeStyle)\\b");
        }

        public string ConvertStandardToEnhancedStyles(string layerDefinitionXml)
        {
            throw new NotSupportedException("The host draws standard styles only; styles are not converted.");
        }

        public void Dispose()
        {
        }
    }
}
