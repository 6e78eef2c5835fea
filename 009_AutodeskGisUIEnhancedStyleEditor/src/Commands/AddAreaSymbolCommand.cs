/*
 * Adds a default area symbol to the composite rule passed as the command parameter, but only when
 * that rule is an area rule. The symbol is built with area usage, wrapped in an instance for the
 * rule's geometry context, given the rule's size context and handed to the rule.
 */
using System;
using System.Windows.Input;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.Utility;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.Commands
{
    internal class AddAreaSymbolCommand : ICommand
    {
        /// <summary>
        /// Always true, so the command stays enabled and all filtering happens in Execute.
        /// </summary>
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

            if (!rule.IsAreaRule)
                return;

            SimpleSymbolDefinition ssd = DefaultSymbolizations.CreateAreaSymbol();
            DefaultSymbolizations.AddAreaUsage(ssd);

            var si = DefaultSymbolizations.CreateInstance(ssd, rule.GeometryContextType);
            // Copies the rule's size context so the new symbol sizes like the rule's existing
            // symbols.
            si.SizeContext = rule.SizeContext;

            rule.AddSymbol(si);
        }
    }
}
