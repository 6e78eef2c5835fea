// Stand-in for the framework's range rule: a number within a minimum and a maximum (unset values, double.MinValue, pass).
using System;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    public class RangeDoubleValidationRuleAttribute : ValidationRuleAttribute
    {
        public RangeDoubleValidationRuleAttribute(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }

        public override string Check(object value)
        {
            double number = Convert.ToDouble(value);
            if (number == double.MinValue || (number >= Minimum && number <= Maximum))
            {
                return null;
            }

            return ErrorMessage ?? string.Format("The value must be between {0} and {1}.", Minimum, Maximum);
        }
    }
}
