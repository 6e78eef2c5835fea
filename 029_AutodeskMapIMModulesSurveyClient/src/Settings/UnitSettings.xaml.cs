/*
 * Panel for choosing the survey units. Its DataContext is the application's SurveySettings, and
 * six combo boxes get lists of translated units to choose from. The constructor sets the
 * DataContext first and then fills the ItemsSource of each box. The two length boxes, two angle
 * boxes, the temperature box and the pressure box each receive their own list instance.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;


namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    /// <summary>
    /// Interaction logic for UnitSettings.xaml
    /// </summary>
    internal partial class UnitSettings : WrapPanel
    {
        #region Private Members

        /// <summary>
        /// Cached on the first read of SurveySettings.
        /// </summary>
        private SurveySettings surveySettings;
        /// <summary>
        /// One list object per combo box: the two length boxes and the two angle boxes each get a
        /// separate instance of the same list type.
        /// </summary>
        private API.TranslatedSurveyDistanceUnit translatedSurveyDistanceUnitCategory1;
        private API.TranslatedSurveyDistanceUnit translatedSurveyDistanceUnitCategory2;
        private API.TranslatedSurveyAngleUnit translatedSurveyAngleUnitCategory1;
        private API.TranslatedSurveyAngleUnit translatedSurveyAngleUnitCategory2;
        private API.TranslatedSurveyTemperatureUnit translatedSurveyTemperatureUnit;
        private API.TranslatedSurveyPressureUnit translatedSurveyPressureUnit;

        #endregion Private Members

        #region Constructor

        public UnitSettings()
        {
            InitializeComponent();
            InitializeDataContext();
            InitializeItemsSource();
        }

        #endregion Constructor

        #region Private Methods

        private void InitializeDataContext()
        {
            if (SurveySettings != null)
            {
                // If no settings are available, the panel's own DataContext is left unset.
                this.DataContext = SurveySettings;
            }
        }

        private void InitializeItemsSource()
        {
            // The null checks build each list only if it does not exist yet; when this runs from
            // the constructor every field is still null, so all six lists are created there.
            if (translatedSurveyDistanceUnitCategory1 == null)
            {
                translatedSurveyDistanceUnitCategory1 = new API.TranslatedSurveyDistanceUnit();
            }
            if (translatedSurveyDistanceUnitCategory2 == null)
            {
                translatedSurveyDistanceUnitCategory2 = new API.TranslatedSurveyDistanceUnit();
            }
            if (translatedSurveyAngleUnitCategory1 == null)  
            {
                translatedSurveyAngleUnitCategory1 = new API.TranslatedSurveyAngleUnit();
            }
            if (translatedSurveyAngleUnitCategory2 == null)
            {
                translatedSurveyAngleUnitCategory2 = new API.TranslatedSurveyAngleUnit();
            }
            if (translatedSurveyTemperatureUnit == null)
            {
                translatedSurveyTemperatureUnit = new API.TranslatedSurveyTemperatureUnit();
            }
            if (translatedSurveyPressureUnit == null)
            {
                translatedSurveyPressureUnit = new API.TranslatedSurveyPressureUnit();
            }

            Category1LengthValues.ItemsSource = translatedSurveyDistanceUnitCategory1;
            Category2LengthSmallUnitValues.ItemsSource = translatedSurveyDistanceUnitCategory2;
            Category1AngleValues.ItemsSource = translatedSurveyAngleUnitCategory1;
            Category2AngleSmallUnitValues.ItemsSource = translatedSurveyAngleUnitCategory2;
            TemperatureComboBox.ItemsSource = translatedSurveyTemperatureUnit;
            PressureComboBox.ItemsSource = translatedSurveyPressureUnit;
        }

        #endregion Private Methods

        #region Private Properties

        private SurveyApplication SurveyApplication
        {
            get
            {
                // Resolved on every read rather than stored in a field.
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        /// <summary>
        /// Public, so the value can be read from outside the panel. It loads the settings from the
        /// application's DataObject on first access and returns the same object afterwards; a null
        /// result is not cached, so the next read tries again.
        /// </summary>
        public SurveySettings SurveySettings
        {
            get
            {
                if (this.surveySettings == null)
                {
                    this.surveySettings = this.SurveyApplication.DataObject.SurveySettings;
                }
                return this.surveySettings;
            }
        }

        #endregion Private Properties
    }
}
