/*
 * Adds a default point symbol to the composite rule passed as the command parameter, and only to
 * point rules. The definition gets point usage, is wrapped in an instance for the rule's geometry
 * context, takes the rule's size context and is appended to the rule.
 */
using System;
using System.Windows.Input;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.Utility;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.Commands
{
    internal class AddPointSymbolCommand : ICommand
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

            // Line and area rules are ignored, so this command never changes them.
            if (!rule.IsPointRule)
                return;

            SimpleSymbolDefinition ssd = DefaultSymbolizations.CreatePointSymbol();
            DefaultSymbolizations.AddPointUsage(ssd);  

            var si = DefaultSymbolizations.CreateInstance(ssd, rule.GeometryContextType);
            si.SizeContext = rule.SizeContext;

            rule.AddSymbol(si);
        }
    }
}
