/*
 * Builds a WPF tooltip whose content is parsed at runtime from a XAML template filled with a
 * label, the parameter name, a second label and the expression text.
 */
using System.Windows;
using System.Windows.Markup;
using System.IO;
namespace Autodesk.Gis.UI.EnhancedStyleEditor.View.Controls
{
    internal class ParameterTooltip : Autodesk.Internal.Windows.ControlToolTip
    {
        /// <summary>
        /// Placeholders {0} to {3} are filled by string.Format, so any literal brace added to this
        /// markup would have to be doubled.
        /// </summary>
        private static readonly string toolTipXaml =
            @"<Grid xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" 
                          xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
              <StackPanel Margin=""8"">
                <TextBlock><Bold>{0} ({1})</Bold></TextBlock>
                <TextBlock><Bold>{2}</Bold></TextBlock>
                <TextBlock>{3}</TextBlock>
              </StackPanel>
              </Grid>";

        public ParameterTooltip(string parameterName, string expression)
        {
            // Underscores are stripped, then XML special characters are escaped so the values
            // cannot break the markup, e.g. "a<b_c" becomes "a&lt;bc"; null or empty values skip
            // this and format as empty text.
            if (!string.IsNullOrEmpty(parameterName))
                parameterName = System.Security.SecurityElement.Escape(parameterName.Replace("_", ""));
            if (!string.IsNullOrEmpty(expression))
                expression = System.Security.SecurityElement.Escape(expression);
            string xaml = string.Format(toolTipXaml, Resource.TooltipParameterName, parameterName,
                Resource.TooltipExpression, expression);
            // XamlReader.Load reads a stream here, so the formatted markup is first encoded to
            // UTF-8 bytes.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xaml));
            this.Content = XamlReader.Load(stream);
        }
    }
}
