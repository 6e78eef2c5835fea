/*
 * Edits a survey operator's name, shortcut and remark in a dialog, and leaves the operator
 * untouched until Save. The constructor copies those three values into a separate OperatorLayer,
 * and the form binds to that layer. Save asks EditOperatorMediator to validate the controls; only
 * if that passes does it copy the layer's values back and close. Cancel closes with the operator
 * unchanged, and every handler sends exceptions to the shared exception dialog.
 */
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for EditOperator.xaml
    /// </summary>
    internal partial class EditOperator : Window
    {
        #region Private Members

        /// <summary>
        /// Object passed in by the caller; it is written only on a successful Save.
        /// </summary>
        private SurveyOperator surveyOperator;
        /// <summary>
        /// Working copy that the controls edit, so abandoned edits never reach surveyOperator.
        /// </summary>
        private OperatorLayer operatorLayer;

        #endregion Private Members

        #region Constructor

        public EditOperator(SurveyOperator surveyOperator)
        {
            InitializeComponent();
            this.Icon = (System.Windows.Media.ImageSource)SurveyApplication.SurveyIcon;
            this.surveyOperator = surveyOperator;
            operatorLayer = new OperatorLayer();
            // The layer is filled before it becomes the DataContext, so the form opens showing the
            // operator's current values.
            InitializeOperatorLayer();
            TextBoxOperatorName.Focus();
            LayoutRoot.DataContext = operatorLayer;
        }

        #endregion Constructor

        #region Private Properties

        private SurveyApplication SurveyApplication
        {
            get
            {
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        #endregion Private Properties

        #region Private Methods

        private void InitializeOperatorLayer()
        {
            // With a null operator the layer keeps its defaults.
            if ((operatorLayer != null) && (surveyOperator != null))
            {
                operatorLayer.Name = surveyOperator.Name;

                operatorLayer.Shortcut = surveyOperator.Shortcut;
                operatorLayer.Remark = surveyOperator.Remark;
            }
        }

        /// <summary>
        /// Mirror of InitializeOperatorLayer: the same three properties are copied the other way.
        /// </summary>
        private void SaveOperatorSettingsInSurveyOperator()
        {
            if ((operatorLayer != null) && (surveyOperator != null))
            {
                this.surveyOperator.Name = operatorLayer.Name;
                surveyOperator.Shortcut = operatorLayer.Shortcut;
                surveyOperator.Remark = operatorLayer.Remark;
            }
        }
        #endregion Private Methods

        #region Event Handlers

        private void Save_Clicked(Object sender, RoutedEventArgs e)
        {
            try
            {
                // If validation fails, the dialog stays open and nothing is copied back.
                if (EditOperatorMediator.ValidateObservedControls())
                {
                    SaveOperatorSettingsInSurveyOperator();
                    Close();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void Cancel_Clicked(Object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnHelpClicked(Object sender, RoutedEventArgs args)
        {
            try
            {
                // Opens the help topic for this dialog through the host application of the current
                // document.
                SurveyApplication.Document.Application.ShowHelp(Client.Properties.Resources.Help_SurveyEditOperator);
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion Event Handlers
    }
}
