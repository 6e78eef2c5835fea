// Stand-in for the framework's validating object that hands its errors and rules to WPF bindings.
using System.Collections.Generic;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    /// <remarks>
    /// Its WPF-typed members are not virtual and it implements no WPF-typed interface, so records
    /// deriving from it still load where WPF is absent (Mono).
    /// </remarks>
    public abstract class ValidationBaseProvider : ValidationBaseNotify
    {
        /// <summary>True: the errors list every property rule error as well; false: only the object's own error.</summary>
        public bool AllValidationErrors { get; set; } = true;

        public ICollection<ValidationError> ValidationErrors
        {
            get
            {
                var errors = new List<string>();
                if (AllValidationErrors)
                {
                    ValidateAllProperties();
                    string propertyError = base.Error;
                    if (propertyError != null)
                    {
                        errors.Add(propertyError);
                    }
                }

                string own = Error;
                if (!string.IsNullOrEmpty(own) && !errors.Contains(own))
                {
                    errors.Add(own);
                }

                var result = new List<ValidationError>();
                foreach (string error in errors)
                {
                    result.Add(new ValidationError(new DataErrorValidationRule(), this, error, null));
                }

                return result;
            }
        }

        /// <summary>The binding rules of a property: the object's own error check (IDataErrorInfo) when the property carries rules.</summary>
        public ICollection<ValidationRule> GetValidationRules(string methodName)
        {
            var rules = new List<ValidationRule>();
            var property = GetType().GetProperty(methodName);
            if (property != null && property.IsDefined(typeof(ValidationRuleAttribute), true))
            {
                rules.Add(new DataErrorValidationRule());
            }

            return rules;
        }
    }
}
