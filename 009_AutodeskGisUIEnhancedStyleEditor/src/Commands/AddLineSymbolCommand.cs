/*
 * Adds a default line symbol to the composite rule passed as the command parameter. Both line and
 * area rules accept it. The definition gets line usage, becomes an instance for the rule's
 * geometry context with the rule's size context, and is appended to the rule.
 */
using System;
using System.Windows.Input;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.Utility;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.Commands
{
    internal class AddLineSymbolCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var rule = parameter as CompositeRuleViewModel;
            if (rule == null)
                return;

            // Point rules are rejected here, while area rules are let through alongside line
            // rules.
            if (!rule.IsLineRule && !rule.IsAreaRule)
                return;

            SimpleSymbolDefinition ssd = DefaultSymbolizations.CreateLineSymbol();
            DefaultSymbolizations.AddLineUsage(ssd);  

            // The instance follows the rule's geometry context, so on an area rule it is created
            // for area geometry.
            var si = DefaultSymbolizations.CreateInstance(ssd, rule.GeometryContextType);
            si.SizeContext = rule.SizeContext;

            rule.AddSymbol(si);
        }
    }
}
