using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Gis.UI.CoordinateSystem.Controls;
using Autodesk.Gis.UI.CoordinateSystem.ViewModel;

using Autodesk.Map.IM.Tools.DataValidation.BusinessClassBase;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for CalculationProjectSettings.xaml
    /// </summary>
    internal partial class CalculationProjectSettings : SurveyWizardBasePage
    {
        /// <summary>
        /// Indicates whether this is the first time when the SurveyCalculationProject is modified or not.
        /// </summary>
        private bool dynamicLayerContinueFirstTime = false;

        #region Initialization and destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalculationProjectSettings()
        {
            // The XAML elements must exist before the wrapper is assigned as their DataContext.
            this.InitializeComponent();
            InitializeDynamicWrapper();

            // Unloaded detaches the PreSetValue handler that the constructor attaches.
            Loaded += new RoutedEventHandler(OnLoaded);
            Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        /// <summary>
        /// Sets the DataContext of the XAML objects to the DynamicLayerWrapper object associated with SurveyCalculationProject.
        /// </summary>
        private void InitializeDynamicWrapper()
        {
            // Reads the cached project when the page is built, so a project must already be in the
            // cache; the wrapper keeps this project even if the cache later changes.
            DynamicLayerWrapper wrapper = new DynamicLayerWrapper(SurveyApplication.DataObject.Cache.SurveyCalculationProject);
            // Every edit through the wrapper first asks OnPresetValue, which can cancel it.
            wrapper.PreSetValue += OnPresetValue;
            OptionsGBox.DataContext = wrapper;
            AdvancedOptionsExpander.DataContext = wrapper;
        }

        /// <summary>
        /// Asks the user if it is OK to delete the computed results by modifying input parameters and, if yes,
        /// modifies the SurveyCalculationProject to the value it had before the last calculation.
        /// </summary>
        /// <returns>True when the user does not mind losing his calculation results.</returns>
        private bool ContinueModifyingData()
        {
            bool result = false;

            // Below Calculated there are no results to lose, so the edit is allowed without
            // asking.
            if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Calculated)
            {
                if (MessageBox.Show(Properties.Resources.InvalidateComputationModifyData,
                    Properties.Resources.InvalidateComputationModifyDataTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (SurveyApplication != null)
                    {
                        // Computed results are discarded and the navigation is rebuilt so pages
                        // that need them can no longer be reached.
                        SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetCalculationStep();
                        SurveyApplication.UpdateNavigationLinks();
                        result = true;
                    }
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Process the result of the ContinueModifyingData() call.
        /// If it is OK to modify the SurveyCalculationProject, the CancelEventArgs.Cancel property is set to false; otherwise, its value is true.
        /// </summary>
        /// <param name="e">The CancelEventArgs object Cancel property of which will be modified depending on the result of the ContinueModifyingData() call.</param>
        private void CallContinueModifyingData(System.ComponentModel.CancelEventArgs e)
        {
            // A null argument is allowed; the flag below is still set.
            if (ContinueModifyingData())
            {
                if (e != null)
                    e.Cancel = false;
            } 
            else
            {
                if (e != null)
                    e.Cancel = true;
            }

            // Set whether or not the edit was allowed; OnTextBoxTextChanged consumes it once so
            // the pending text is pushed to the target after the prompt.
            dynamicLayerContinueFirstTime = true;
        }

        private IList<string> ExtractValidationErrorsAsStrings(IEnumerable<ValidationError> tmpErrors)
        {
            IList<string> errors = new List<string>();
            foreach (var error in tmpErrors)
            {
                // Only string error contents are kept; other kinds of content are skipped and
                // never reported.
                if (error.ErrorContent is string)
                {
                    errors.Add(error.ErrorContent.ToString());
                }
            }
            return errors;
        }
        #endregion

        #region SurveyWizardBasePage abstract members

        protected override void ChangeInformationVisibility(Visibility visibility)
        {
        }

        /// <summary>
        /// None means the settings page always counts as reached, so the base class shows
        /// information whenever a project exists.
        /// </summary>
        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.None;
        }

        public override void InitSurveyUI()
        {
            // Finishing is not allowed from the settings page.
            if (FinishButton.IsEnabled)
            {
                DisableFinishButton();
            }
        }

        protected override void OnValidateSemanticalErrorsAndWarnings(ref IList<string> validationErrors, ref IList<string> validationWarnings)
        {
            IValidationRuleProvider provider = new DynamicLayerWrapper(SurveyApplication.DataObject.Cache.SurveyCalculationProject);
            if (provider != null)
            {
                // Switching the flag off before reading ValidationErrors changes which errors the
                // provider reports.
                if (provider.AllValidationErrors)
                {
                    provider.AllValidationErrors = false;
                }

                System.Collections.Generic.ICollection<ValidationError> tmpErrors = provider.ValidationErrors;

                System.ComponentModel.INotifyPropertyChanged propChanged = SurveyApplication.DataObject.Cache.SurveyCalculationProject;
                if (propChanged != null)
                {
                    if ((tmpErrors != null) && (tmpErrors.Count > 0))
                    {
                        // extract information from ValidationError objects
                        validationErrors = ExtractValidationErrorsAsStrings(tmpErrors);

                        // The flag keeps the handler from being attached twice while errors
                        // remain; it is removed once validation passes.
                        if (!propertyChangedValidateSemanticHandlerExists)
                        {
                            propChanged.PropertyChanged += OnPropertyChangedValidateSemantic;
                            this.propertyChangedValidateSemanticHandlerExists = true;
                        }
                    }
                    else
                    {
                        propChanged.PropertyChanged -= OnPropertyChangedValidateSemantic;
                        this.propertyChangedValidateSemanticHandlerExists = false;
                    }
                }
            }
            base.OnValidateSemanticalErrorsAndWarnings(ref validationErrors, ref validationWarnings);
        }
        #endregion

        #region UI Events

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked.Value throws on an indeterminate state; the exception is then shown as
                // a dialog.
                if (reduceDistCheckBox.IsChecked.Value && SurveyApplication.DataObject.Cache.SurveyCalculationProject.ReductionSystemID == null)
                    reductionExpander.IsExpanded = true;
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DynamicLayerWrapper wrapper = AdvancedOptionsExpander.DataContext as DynamicLayerWrapper;
                if (wrapper != null)
                {
                    wrapper.PreSetValue -= OnPresetValue;
                }
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        private void OnReduceDistanceChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.ReductionSystemID == null)
                    reductionExpander.IsExpanded = true;
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        private void OnReductionSystemBrowseButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only projected systems may be chosen; a cancelled selection returns before the
                // user is asked about losing results.
                OSGeo.MapGuide.MgCoordinateSystem cSys = CoordinateSystemLibrary.SelectLibraryEntity<OSGeo.MapGuide.MgCoordinateSystem>(DefinitionType.Projected, false);
                if (cSys == null)
                    return;

                if (!ContinueModifyingData())
                    return;

                // Assigned straight on the project, not through the wrapper, so the check above
                // replaces the PreSetValue prompt.
                SurveyApplication.DataObject.Cache.SurveyCalculationProject.ReductionSystemID = cSys.CsCode;
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        private void OnPresetValue(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                CallContinueModifyingData(e);
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }
        #endregion

        #region XAML input/property changed events

        // This event is put instead of an eventual additional code after SetBinding.
        // If there's additional code, the task executed after input field property changed event (after SetBinding)
        // would be: SetValue(); additional code; UpdateSource()
        // After that the updated value would be overwritten by the wrong, old value.
        private void OnNameChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SurveyApplication.UpdateTitle();
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        // Modifies the SurveyCalculationProject to the value it had before the calculation and deletes the computated values
        // only if the user agrees to this.
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                // Runs only after a prompt has allowed an edit of a calculated project, and only
                // once per prompt because the flag is cleared.
                if (textBox != null && 
                    SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Calculated && 
                    dynamicLayerContinueFirstTime)
                {
                    DynamicLayerWrapperUtil.UpdateTextBoxTarget(textBox);
                    dynamicLayerContinueFirstTime = false;
                }
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }

        // Modifies the SurveyCalculationProject to the value it had before the calculation and deletes the computated values
        // only if the user agrees to this.
        private void OnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox != null)
                {
                    DynamicLayerWrapperUtil.UpdateCheckBoxTarget(checkBox);
                }
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }
        #endregion
    }
}
