// Stand-in for the framework's validation rule attributes: a rule a property's value must meet.
using System;
using System.Reflection;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public abstract class ValidationRuleAttribute : Attribute
    {
        /// <summary>The text reported when the rule fails; a rule makes its own text when it is not set.</summary>
        public string ErrorMessage { get; set; }

        /// <summary>The error of the value under this rule, or null when it meets it.</summary>
        public abstract string Check(object value);

        /// <summary>The first error of the value under the property's rules, or null.</summary>
        internal static string Validate(PropertyInfo property, object value)
        {
            foreach (ValidationRuleAttribute rule in property.GetCustomAttributes(typeof(ValidationRuleAttribute), true))
            {
                string error = rule.Check(value);
                if (error != null)
                {
                    return error;
                }
            }

            return null;
        }
    }
}
