using System.Globalization;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.ValidationRules
{
    /// <summary>
    /// A text must be entered; with trimming, blanks alone count as nothing.
    /// </summary>
    public class RequiredStringValidationRule : ValidationRule
    {
        private readonly string errorMessage;
        private readonly bool trim;

        /// <param name="errorMessage">The text shown when nothing is entered.</param>
        /// <param name="trim">Whether blanks alone count as nothing.</param>
        /// <param name="validatesOnTargetUpdated">Whether the rule also runs when the value is shown.</param>
        public RequiredStringValidationRule(string errorMessage, bool trim, bool validatesOnTargetUpdated)
        {
            this.errorMessage = errorMessage;
            this.trim = trim;
            ValidatesOnTargetUpdated = validatesOnTargetUpdated;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string;
            if (text != null && trim)
            {
                text = text.Trim();
            }

            return string.IsNullOrEmpty(text) ? new ValidationResult(false, errorMessage) : ValidationResult.ValidResult;
        }
    }
}
