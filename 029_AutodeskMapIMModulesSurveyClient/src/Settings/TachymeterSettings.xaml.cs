/*
 * Instrument settings window. Its DataContext is the generic reference row read from
 * TB_SUR_INSTRUMENT, and four combo boxes are filled with translation lists for distance type,
 * distance unit, vertical angle type and angle unit. Each list is created only while its field is
 * still null, then kept in that field and assigned as ItemsSource. The distance type list is
 * filtered to horizontal and oblique distances only.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;


namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    ///<summary>
    /// Interaction logic for TachymeterSettings.xaml
    ///</summary>
    internal partial class TachymeterSettings
    {
        #region Fields
        // Translation objects: a translation between an ID and a value
        private TranslatedSurveyDistanceType translatedSurveyDistanceType;
        /// <summary>
        /// Each translation list lives in a field so the combo boxes keep the same instance across
        /// calls.
        /// </summary>
        private TranslatedSurveyDistanceUnit translatedSurveyDistanceUnit;
        private TranslatedSurveyVerticalAngleType translatedSurveyVerticalAngleType;
        private TranslatedSurveyAngleUnit translatedSurveyAngleUnit;
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        public TachymeterSettings()
        {
            InitializeComponent();

            // The data row is assigned before the item sources so the combo box bindings find
            // their row when the lists arrive.
            InitializeDataContext();

            InitializeItemsSource();
        }
        #endregion


        #region Props and Funcs

        #region InitializeDataContext

        /// <summary>
        /// Initializes the properties values
        /// </summary>
        private void InitializeDataContext()
        {
            var _row = SurveyGenericLayer.GetGenericReferenceRow(SurveyApplication.DataObject.TBConnection, "TB_SUR_INSTRUMENT", "TB_SUR_INSTRUMENT_REF");

            // Without a row, DataContext is left as it was and the combo boxes still get their
            // item lists below.
            if (_row == null)
            {
                return;
            }

            DataContext = _row;
        }
        #endregion

        #region InitializeItemsSource

        /// <summary>
        /// Initializes the combo box items
        /// </summary>
        private void InitializeItemsSource()
        {
            // Lazy creation means a second call reuses the existing lists; the constructor calls
            // this once.
            if (translatedSurveyDistanceType == null)
            {
                translatedSurveyDistanceType = new TranslatedSurveyDistanceType();
                // SetFilter limits the choices to the two listed distance types, so no other
                // SurveyDistanceType can be picked here.
                translatedSurveyDistanceType.SetFilter(new Enum[]
                {
                    SurveyDistanceType.HorizontalDistance,
                    SurveyDistanceType.ObliqueDistance
                });
            }
            ComboBoxDistanceType.ItemsSource = translatedSurveyDistanceType;

            // The other three lists are not filtered and offer every entry their translation type
            // provides.
            if (translatedSurveyDistanceUnit == null)
            {
                translatedSurveyDistanceUnit = new TranslatedSurveyDistanceUnit();
            }
            DistanceUnitComboBox.ItemsSource = translatedSurveyDistanceUnit;

            if (translatedSurveyVerticalAngleType == null)
            {
                translatedSurveyVerticalAngleType = new TranslatedSurveyVerticalAngleType();
            }
            ComboBoxAngleType.ItemsSource = translatedSurveyVerticalAngleType;

            if (translatedSurveyAngleUnit == null)
            {
                translatedSurveyAngleUnit = new TranslatedSurveyAngleUnit();
            }
            AngleUnitComboBox.ItemsSource = translatedSurveyAngleUnit;
        }
        #endregion

        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }
        #endregion

    }
}
