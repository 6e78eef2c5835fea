// Stand-in for the framework's validation mediator: validates the bindings of the controls it holds.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.Map.IM.Forms.WpfControls.Validation
{
    public class ValidationRuleMediator : ContentControl
    {
        /// <summary>Pushes every binding of the observed controls to its source so that its rules run.</summary>
        public void Mediate()
        {
            ValidateObservedControls();
        }

        /// <summary>Runs the validation of every binding below the content; true when none has an error.</summary>
        public bool ValidateObservedControls()
        {
            return Validate(Content as DependencyObject);
        }

        private static bool Validate(DependencyObject element)
        {
            if (element == null)
                return true;
            bool valid = true;
            var enumerator = element.GetLocalValueEnumerator();
            while (enumerator.MoveNext())
            {
                BindingExpression expression = BindingOperations.GetBindingExpression(element, enumerator.Current.Property);
                if (expression != null)
                {
                    expression.UpdateSource();
                    if (expression.HasError)
                        valid = false;
                }
            }
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                if (!Validate(child as DependencyObject))
                    valid = false;
            }
            return valid;
        }
    }
}
