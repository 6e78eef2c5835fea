/*
 * Code-behind for the global survey settings window. The constructor sets the window icon and
 * wires the Loaded event of each tab to a handler that calls that tab's validation rule mediator.
 * The handlers for the tabs and for the Close and Help buttons catch any exception and show it
 * through ExceptionHandlingManager rather than letting it escape. Closing first writes the boolean
 * true/false values back to the survey settings and only then closes the window.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for GlobalSettings.xaml
    /// </summary>
    partial class GlobalSettings
    {
        public GlobalSettings()
        {
            InitializeComponent();

            // SurveyIcon is cast to ImageSource so it can be used as the window icon.
            Icon = (ImageSource)SurveyApplication.SurveyIcon;

            // Mediators run on Loaded rather than here, so each tab's validation rules are applied
            // every time that tab raises Loaded, not once at construction.
            TabItemDefaultTachmeterSettings.Loaded += OnTabItemDefaultTachmeterSettingsLoaded;
            TabItemDefaultGPSSettings.Loaded += OnTabItemDefaultGPSSettingsLoaded;
            TabItemDefaultControlDistanceSettings.Loaded += OnTabItemDefaultControlDistanceSettings_Loaded;
            TabItemDefaultProjectSettings.Loaded += OnTabItemDefaultProjectSettingsLoaded;
            TabItemDefaultCalculationSettings.Loaded += OnTabItemDefaultCalculationSettingsLoaded;

            // These tabs use the same pattern, each bound to its own mediator.
            TabItemBooleanSettings.Loaded += OnTabItemBooleanSettingsLoaded;
            TabItemUnitSettings.Loaded += OnTabItemUnitSettingsLoaded;
            TabItemUnitFormat.Loaded += OnTabItemUnitFormatLoaded;
        }

        /// <summary>
        /// Copies BooleanTrueValue and BooleanFalseValue from the boolean settings control into its
        /// SurveySettings. Otherwise the settings are left unchanged.
        /// </summary>
        private void RestoreBooleanValues()
        {
            // Both conditions must hold: BooleanValuesEquals must be true and SurveySettings must
            // exist. Because && short-circuits, SurveySettings is not read when
            // BooleanValuesEquals is false.
            if (BooleanSettingsCtrl.BooleanValuesEquals && BooleanSettingsCtrl.SurveySettings != null)
            {
                var surveySettings = BooleanSettingsCtrl.SurveySettings;
                surveySettings.TrueValue = BooleanSettingsCtrl.BooleanTrueValue;
                surveySettings.FalseValue = BooleanSettingsCtrl.BooleanFalseValue;
            }
        }

        /// <summary>
        /// Each tab handler calls one mediator. A failure is shown in a dialog and does not
        /// propagate out of the Loaded event.
        /// </summary>
        private void OnTabItemDefaultTachmeterSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TachymeterSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemDefaultGPSSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                GPSSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemDefaultControlDistanceSettings_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ControlDistanceSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemDefaultProjectSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ProjectSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemDefaultCalculationSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculationSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemBooleanSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BooleanValuesValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemUnitSettingsLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UnitSettingsValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnTabItemUnitFormatLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UnitFormatValidationRuleMediator.Mediate();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Runs before Close, while the control is still available. If restoring throws,
                // Close is skipped and the window stays open with the error shown.
                RestoreBooleanValues();
                Close();
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The help topic key comes from resources. The topic is opened through the host
                // application of the survey document.
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyGlobalSettings);
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }
    }
}
