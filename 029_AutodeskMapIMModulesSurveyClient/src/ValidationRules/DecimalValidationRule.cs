/*
 * A WPF validation rule that accepts empty input or text that converts to a decimal, and rejects
 * anything else with a number-format message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.ValidationRules
{
    public class DecimalValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                // null, "" and any value that is not a string fail the cast and pass as valid.
                if (string.IsNullOrEmpty(value as string))
                {
                    return new ValidationResult(true, null);
                }

                // The result is thrown away; the rule only needs to know whether conversion
                // throws.
                Convert.ToDecimal(value);
                return new ValidationResult(true, null);
            }
            catch (System.Exception)
            {
                return new ValidationResult(false, Resources.ErrorValueIsNotACorrectNumberFormat);
            }
        }
    }
}
