using System;
using System.Collections;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Framework
{
    /// <summary>
    /// Maps the values of a source property to those of a target property: the value lists of both sides, and the
    /// mapping as an expression, edited in a dialog.
    /// </summary>
    public interface IPropertyMappingControl
    {
        Uri IconUri { get; set; }

        string ExpressionValue { get; set; }

        void SetSourcePropertyList(IEnumerable properties);

        void SetTargetPropertyList(IEnumerable properties);

        bool SourceIsDigital { get; set; }

        bool TargetIsDigital { get; set; }

        string SourcePropertyName { get; set; }

        string TargetPropertyName { get; set; }

        string SourcePropertyDisplayName { get; set; }

        string TargetPropertyDisplayName { get; set; }

        /// <summary>Shows the dialog; true when the mapping was confirmed.</summary>
        bool ShowDialog();
    }
}
