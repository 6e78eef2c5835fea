/*
 * A WPF validation rule that accepts empty or null text and rejects text that splits into more
 * than MaxNumberOfRows lines on Environment.NewLine.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.ValidationRules
{
    public class NbOfRowValidationRule : ValidationRule
    {
        private const int MaxNumberOfRows = 8;

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string texureValue = value as string;

            if (string.IsNullOrEmpty(texureValue))
            {
                return new ValidationResult(true, null);
            }

            // The split count limit of 9 stops splitting early, so the reported count is at most
            // 9. For example, 12 lines give 9 pieces, and 8 lines give 8 pieces, which passes.
            int nbOfRow = texureValue.Split(new string[]{Environment.NewLine}, MaxNumberOfRows + 1, StringSplitOptions.None).Length;
            if (nbOfRow > MaxNumberOfRows)
            {
                // The message gets the limit (8) and the capped count.
                return new ValidationResult(false, string.Format(Resources.MaxRowsValidation, MaxNumberOfRows, nbOfRow));
            }

            return new ValidationResult(true, null);   
        }
    }
}
