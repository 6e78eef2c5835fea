/*
 * Lets the user choose a unit category (distance or angle), a unit within that category and a
 * number of decimals, and reports the choice through the dialog result. The constructor fills the
 * category combo. Picking a category swaps the unit combo's items to the matching translated unit
 * collection, and picking a unit enables the decimal control. After every selection change,
 * ValidateControlStatus decides whether OK is enabled. OK and Cancel set DialogResult and close
 * the window, so the caller can then read Unit and DecimalFormat. Any exception raised in a
 * handler is shown in the shared exception dialog rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for AddUnitFormat.xaml
    /// </summary>
    internal partial class AddUnitFormat
    {
        #region member variables

        /// <summary>
        /// Each translated unit collection is created the first time its category is selected and
        /// reused on later switches, so moving between categories does not rebuild it.
        /// </summary>
        private TranslatedSurveyAngleUnit translatedSurveyAngleUnit;
        private TranslatedSurveyDistanceUnit translatedSurveyDistanceUnit;
        /// <summary>
        /// Defaults to one decimal place. In this class it changes only through the DecimalFormat
        /// setter.
        /// </summary>
        private int decimalFormat = 1;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public AddUnitFormat()
        {
            InitializeComponent();
            this.Icon = SurveyApplication.SurveyIcon;

            // Categories are filled before Loaded fires, so the first validation sees the
            // populated combo.
            InitializeItemsSource();

            // Validation is deferred until the window has loaded, so OK starts in a state that
            // matches the controls.
            Loaded += OnAddUnitFormatLoaded;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the MeasuringUnit type
        /// </summary>
        public MeasuringUnit Unit
        {
            // When the combo exists, SelectedValue is cast directly, so this is meant to be read
            // after a unit has been chosen, which OK requires.
            get { return (UnitComboBox == null) ? default(MeasuringUnit) : (MeasuringUnit)UnitComboBox.SelectedValue; }
        }

        /// <summary>
        /// Gets or sets the number of digits after the decimal separator
        /// </summary>
        public int DecimalFormat
        {
            get { return decimalFormat; }
            set { decimalFormat = value; }
        }

        #endregion

        #region element initialization methods

        /// <summary>
        /// Set ItemsSource for all comboboxes.
        /// </summary>
        private void InitializeItemsSource()
        {
            List<UnitTypeDefinition> sortedDefinitions = new List<UnitTypeDefinition>();
            // Keeps only distance and angle definitions, in the order the sorted source returns
            // them. Every other unit type is skipped.
            foreach (UnitTypeDefinition definition in UnitTypeDefinitions.SortedUnitTypeDefs())
            {
                if (definition.UnitType == MeasuringUnitType.UNITTYPE_Distance)
                {
                    sortedDefinitions.Add(definition);
                }
                else if (definition.UnitType == MeasuringUnitType.UNITTYPE_Angle)
                {
                    sortedDefinitions.Add(definition);
                }
            }

            // With no matching definitions the category combo gets no items source. Nothing can
            // then be selected, so OK never becomes enabled.
            if (sortedDefinitions.Count > 0)
            {
                CategoryComboBox.ItemsSource = sortedDefinitions;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Performs controls validation
        /// </summary>
        private void ValidateControlStatus()
        {
            // All three must hold. A decimal value of 0 passes because the check is greater than
            // -1, not greater than 0.
            if ((CategoryComboBox.SelectedItem != null) && (UnitComboBox.SelectedItem != null) && (FormatNumericUpDown.Value > -1))
            {
                OkButton.IsEnabled = true;
            }
            else
            {
                OkButton.IsEnabled = false;
            }
        }

        #endregion

        #region event handles

        #region commands event handles

        /// <summary>
        /// Handles the OnAddUnitFormatLoaded method
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        private void OnAddUnitFormatLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets OK's initial enabled state from whatever is selected when the window loads.
                ValidateControlStatus();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region ui event handles

        /// <summary>
        /// Handles the CategoryComboBox.OnSelectionChanged event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event arguments</param>
        private void OnCategorySelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            try
            {
                if (CategoryComboBox.SelectedItem != null)
                {
                    // The `as` cast turns an item that is not a UnitTypeDefinition into null, and
                    // that case leaves the unit combo untouched.
                    UnitTypeDefinition selectedDefinition = CategoryComboBox.SelectedItem as UnitTypeDefinition;
                    if (selectedDefinition != null)
                    {
                        // Only angle and distance are handled, which matches the two types
                        // admitted into the category list.
                        switch (selectedDefinition.UnitType)
                        {
                            case MeasuringUnitType.UNITTYPE_Angle:
                                // Clearing the items source first drops any unit selected from the
                                // previously chosen category.
                                UnitComboBox.ItemsSource = null;
                                if (translatedSurveyAngleUnit == null)
                                {
                                    translatedSurveyAngleUnit = new TranslatedSurveyAngleUnit();
                                }
                                UnitComboBox.ItemsSource = translatedSurveyAngleUnit;
                                UnitComboBox.IsEnabled = true;
                                break;

                            case MeasuringUnitType.UNITTYPE_Distance:
                                UnitComboBox.ItemsSource = null;
                                if (translatedSurveyDistanceUnit == null)
                                {
                                    translatedSurveyDistanceUnit = new TranslatedSurveyDistanceUnit();
                                }
                                UnitComboBox.ItemsSource = translatedSurveyDistanceUnit;
                                UnitComboBox.IsEnabled = true;
                                break;
                        }
                    }
                }
                else
                {
                    // With no category selected, the unit combo is emptied and locked, so no stale
                    // unit can satisfy validation.
                    UnitComboBox.ItemsSource = null;
                    UnitComboBox.IsEnabled = false;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handles the UnitComboBox.OnSelectionChanged event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event arguments</param>
        private void OnUnitSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            try
            {
                // The decimal control is usable only while a unit is selected. For example,
                // switching category clears the unit and disables it again.
                if (UnitComboBox.SelectedItem != null)
                {
                    FormatNumericUpDown.IsEnabled = true;
                }
                else
                {
                    FormatNumericUpDown.IsEnabled = false;
                }

                // Revalidated here because the unit selection is one of the three conditions for
                // enabling OK.
                ValidateControlStatus();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        
        /// <summary>
        /// Handles the OkButton.OnClick event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The commandargs</param>
        private void OnOkClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // A true DialogResult tells the caller to read Unit and DecimalFormat. Cancel sets
                // false instead.
                this.DialogResult = true;
                Close();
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
        /// <param name="args">The commandargs</param>
        private void OnCancelClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                this.DialogResult = false;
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
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Opens the global settings help topic through the host application of the current
                // survey document.
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyGlobalSettings);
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
