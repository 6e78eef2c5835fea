/*
 * Gives the style editor's localized tooltip texts, each read by key through one shared
 * ResourceManager.
 */
using System.Resources;

namespace Autodesk.Gis.UI.EnhancedStyleEditor
{
    /// <summary>
    /// The editor's localized strings, from Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Autodesk.Gis.UI.EnhancedStyleEditor.Resource", typeof(Resource).Assembly);

        internal static string TooltipParameterName
        {
            // Without a culture argument, each read uses the current UI culture of that moment.
            get { return resourceManager.GetString("TooltipParameterName"); }
        }

        internal static string TooltipExpression
        {
            get { return resourceManager.GetString("TooltipExpression"); }
        }
    }
}
