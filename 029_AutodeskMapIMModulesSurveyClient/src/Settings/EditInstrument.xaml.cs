/*
 * Edits the name, commentary and type of an existing survey instrument supplied by the caller. The
 * constructor copies those values into an InstrumentManagerLayer that the layout binds to. If the
 * instrument is already in use, the type combo is locked. Save runs the mediator's validation and,
 * only when it passes, copies back just the fields whose values differ and closes. Cancel drops
 * the layer and closes, leaving the instrument unchanged. Handler exceptions go to the shared
 * exception dialog.
 */
using System;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for EditInstrument.xaml
    /// </summary>
    internal partial class EditInstrument
    {
        #region member variables

        /// <summary>
        /// The caller's instrument, modified in place by Save.
        /// </summary>
        private SurveyInstrument surveyInstrument;
        private InstrumentManagerLayer instrumentManagerLayer;
        /// <summary>
        /// Overwritten with a new instance on every read of the TranslatedSurveyInstrumentType
        /// property.
        /// </summary>
        private TranslatedSurveyInstrumentType translatedSurveyInstrumentType;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EditInstrument(SurveyInstrument surveyInstrument)
        {
            InitializeComponent();
            this.Icon = SurveyApplication.SurveyIcon;

            // Stored before the layer is initialised, because InitializeInstrumentManagerLayer
            // reads it.
            this.surveyInstrument = surveyInstrument;

            instrumentManagerLayer = new InstrumentManagerLayer();
            // The layer is filled before it becomes the DataContext, so the controls open with the
            // instrument's current values.
            InitializeInstrumentManagerLayer();

            InstrumentNameTextBox.Focus();

            // An instrument that is in use keeps its type: the combo is disabled, so the layer's
            // Type stays the copied value and Save finds no difference to write.
            if (this.surveyInstrument.IsUsed)
            {
                InstrumentTypeComboBox.IsEnabled = false;
            }

            LayoutRoot.DataContext = instrumentManagerLayer;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the TranslatedSurveyInstrumentType
        /// </summary>
        public TranslatedSurveyInstrumentType TranslatedSurveyInstrumentType
        {
            get
            {
                // Each get returns a freshly built collection rather than a cached one.
                translatedSurveyInstrumentType = new TranslatedSurveyInstrumentType();
                return translatedSurveyInstrumentType;
            }
        }

        /// <summary>
        /// Gets the Survey Application instance
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        #endregion

        #region element initialization methods

        /// <summary>
        /// Initializes the various elements of the InstrumentManagerLayer
        /// </summary>
        private void InitializeInstrumentManagerLayer()
        {
            // With a null instrument the layer keeps its default values.
            if ((instrumentManagerLayer != null) && (surveyInstrument != null))
            {
                instrumentManagerLayer.Name = surveyInstrument.Name;
                instrumentManagerLayer.Commentary = surveyInstrument.Commentary;
                instrumentManagerLayer.Type = surveyInstrument.Type;
            }
        }

        #endregion

        #region methods 

        /// <summary>
        /// Saves the instrument manager settings in the SurveyInstrument
        /// </summary>
        private void SaveInstrumentManagerSettingsInSurveyInstrument()
        {
            if ((instrumentManagerLayer != null) && (surveyInstrument != null))
            {
                // Each setter runs only when the edited value differs from the stored one. For
                // example, changing only the commentary assigns Commentary and leaves Name and
                // Type unset.
                if (surveyInstrument.Name != instrumentManagerLayer.Name)
                {
                    surveyInstrument.Name = instrumentManagerLayer.Name;
                }

                if (surveyInstrument.Commentary != instrumentManagerLayer.Commentary)
                {
                    surveyInstrument.Commentary = instrumentManagerLayer.Commentary;
                }

                if (surveyInstrument.Type != instrumentManagerLayer.Type)
                {
                    surveyInstrument.Type = instrumentManagerLayer.Type;
                }
            }
        }
        #endregion

        #region event handles

        #region commands event handles

        /// <summary>
        /// Handles the OnSaveClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The System.Windows.RoutedEventArgs</param>
        private void OnSaveClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // If validation fails the dialog stays open and the instrument is not touched.
                if (EditInstrumentMediator.ValidateObservedControls())
                {
                    SaveInstrumentManagerSettingsInSurveyInstrument();
                    Close();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handles the OnCancelClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The System.Windows.RoutedEventArgs</param>
        private void OnCancelClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Dropping the layer discards the edits. The instrument was never written to, so
                // it keeps its original values.
                instrumentManagerLayer = null;
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region help event handles

        /// <summary>
        /// Handles the OnHelpClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The commandargs</param>
        private void OnHelpClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            try
            {
                // Opens the edit-instrument help topic through the host application.
                this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyEditInstrument);
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion
        #endregion

    }
}
