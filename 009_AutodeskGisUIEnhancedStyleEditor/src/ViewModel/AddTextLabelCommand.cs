/*
 * Adds a rich-text label to the rule this command was constructed with. The command parameter does
 * not select the rule; it only serves as the owner window for a warning. Area rules hold at most
 * one label, and a further attempt is refused. Otherwise the label symbol gets label usage and
 * alignment parameters, plus rotation for line geometry. It is then wrapped in a label instance
 * with the rule's size context and added to the rule.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.Utility;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    internal class AddTextLabelCommand : ICommand
    {
        private CompositeRuleViewModel _rule;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            var rule = _rule;
            if (rule == null)
                return;

            // A second label on an area rule is refused and nothing is added.
            if (_rule.IsAreaRule && _rule.Labels.Count > 0)
            {
                // With a null parameter the refusal is silent.
                if (parameter != null)
                    ShowOnlyOneLabelWarning(parameter);
                return;
            }
            var ssd = DefaultSymbolizations.CreateRichTextSymbol();
            DefaultSymbolizations.AddUsageForLabels(ssd, rule.GeometryContextType, true);
            if (rule.GeometryContextType == GeometryContextType.Line)
            {
                // Line labels take their angle from the ROTATION parameter, which is declared
                // below with a default of 0.0.
                ssd.LineUsage.AngleControl = "'FromAngle'";
                ssd.LineUsage.Angle = "%ROTATION%";
                ssd.ParameterDefinition.Parameters.Add(DefaultSymbolizations.CreateParameter("LineUsage", "ROTATION", Gis.ObjectModels.SymbolDefinition.DataType.Double, "0.0"));
            }

            DefaultSymbolizations.AddHorizontalAlignmentParameter(ssd);
            DefaultSymbolizations.AddVerticalAlignmentParameter(ssd);

            Gis.ObjectModels.LayerDefinition.SymbolInstance instance = DefaultSymbolizations.CreateLabelInstance(ssd, rule.GeometryContextType);
            instance.SizeContext = rule.SizeContext;

            rule.AddLabel(instance);
        }

        /// <summary>
        /// Kept apart from Execute, so that labels are added where the window types cannot be loaded (Mono).
        /// </summary>
        private static void ShowOnlyOneLabelWarning(object parameter)
        {
            Window window = parameter as Window;
            if (window != null)
            {
                // The dialog comes from a resource in this assembly, and a null result means no
                // dialog is shown.
                Autodesk.Windows.TaskDialog dialog = Autodesk.Windows.TaskDialog.CreateFromFile(new Uri("/Autodesk.Gis.UI.EnhancedStyleEditor;component/View/TaskDialogs.xaml", UriKind.RelativeOrAbsolute), "OnlyOneLabelForPolygon", null);
                if (dialog != null)
                {
                    // The window's native handle makes it the dialog's owner.
                    var windowInteropHelper = new WindowInteropHelper(window);
                    dialog.Show(windowInteropHelper.Handle);
                }
            }
        }

        internal AddTextLabelCommand(CompositeRuleViewModel rule)
        {
            _rule = rule;
        }

        /// <summary>
        /// Owners call this to make WPF re-query CanExecute.
        /// </summary>
        internal void RaiseCanExecuteChangedEvent()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }
    }
}
