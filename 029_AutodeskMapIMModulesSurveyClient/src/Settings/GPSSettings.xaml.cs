/*
 * Code-behind for the GPS instrument settings panel. After the XAML elements are built, it binds
 * the panel to a generic reference row read through the survey application's connection. It then
 * fills the measurement unit combo box with translated distance units.
 */
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    /// <summary>
    /// GPS Instrument Settings panel
    /// </summary>
    partial class GPSSettings
    {
        private TranslatedSurveyDistanceUnit translatedSurveyMeasurementUnit;

        public GPSSettings()
        {
            InitializeComponent();
            InitializeDataContext();
            // Must run after InitializeComponent, because that call creates
            // MeasurementUnitComboBox.
            InitializeItemsSource();
        }

        private void InitializeDataContext()
        {
            object row = SurveyGenericLayer.GetGenericReferenceRow(SurveyApplication.DataObject.TBConnection,
                                                                       "TB_SUR_INSTRUMENT",
                                                                       "TB_SUR_INSTRUMENT_GPS_REF");

            // When no reference row is found, DataContext is left as it was rather than being set
            // to null.
            if (row == null)
            {
                return;
            }

            DataContext = row;
        }

        private void InitializeItemsSource()
        {
            // The unit list is created only on the first call. Any later call reuses the same
            // instance as the ItemsSource.
            if(null == translatedSurveyMeasurementUnit)
            {
                translatedSurveyMeasurementUnit = new TranslatedSurveyDistanceUnit();
            }

            MeasurementUnitComboBox.ItemsSource = translatedSurveyMeasurementUnit;
        }

        /// <summary>
        /// Resolved through WeakSingleton on every access instead of being kept in a field.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }
    }
}
