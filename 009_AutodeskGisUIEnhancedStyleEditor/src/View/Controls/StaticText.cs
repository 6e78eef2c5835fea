/*
 * Empty type whose instances MarkupTemplateSelector maps to StaticTextTemplate.
 */
namespace Autodesk.Gis.UI.EnhancedStyleEditor.View.Controls
{
    internal class StaticText
    {
    }
}
