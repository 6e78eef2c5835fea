/*
 * Shows the application's survey instruments in a window where the user can pick, create, edit,
 * delete and save them, and adjust the units of the selected one. Instruments come from the lazily
 * loaded instrument collection and pass through a filtered, name-sorted ListCollectionView that is
 * handed to instrumentCollection. Selecting an instrument binds the group box to it and opens the
 * expander for its type. Three flags (creating, deleting, changing) keep the selection and unit
 * handlers from reacting to changes the window makes itself. Before the selection moves, a new
 * instrument is created, or the window closes, the user is asked whether to save pending changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit;
using System.Windows.Data;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for InstrumentManager.xaml
    /// </summary>
    internal partial class InstrumentManager : Window
    {
        #region Fields
        /// <summary>
        /// Instrument passed to the constructor; the Loaded handler selects it only if the combo
        /// box contains it.
        /// </summary>
        private readonly SurveyInstrument preselectedInstrument;
        /// <summary>
        /// Replaced by a fresh view each time InitializeAndFilterSurveyInstrumentsCollectionView
        /// runs, so earlier views are dropped.
        /// </summary>
        private ListCollectionView surveyInstrumentsCollectionView;
        /// <summary>
        /// Instrument currently shown and edited; the save prompt, validation and unit handlers all
        /// act on this field.
        /// </summary>
        private SurveyInstrument surveyInstrument;
        /// <summary>
        /// These translated-list fields are overwritten by their property getters on every read, so
        /// each one holds only the last instance handed out.
        /// </summary>
        private TranslatedSurveyInstrumentType translatedSurveyInstrumentType;
        private TranslatedSurveyDistanceUnit translatedSurveyMeasurementUnit;
        private TranslatedSurveyDistanceUnit translatedSurveyDistanceUnit;
        private TranslatedSurveyDistanceType translatedSurveyDistanceType;
        private TranslatedSurveyVerticalAngleType translatedSurveyVerticalAngleType;
        private TranslatedSurveyAngleUnit translatedSurveyAngleUnit;
        /// <summary>
        /// True while a newly created instrument is added and selected, so the selection handler
        /// does not prompt about the previous instrument a second time.
        /// </summary>
        private bool instrumentCurrentlyCreating;
        /// <summary>
        /// True while RemoveInstrument rebuilds the view, so selection changes raised by the
        /// rebuild do not prompt about the instrument being removed.
        /// </summary>
        private bool instrumentCurrentlyDeleting;
        /// <summary>
        /// True while SetExpanderStatus pushes the instrument's units into the combo boxes, so the
        /// unit handlers do not write those values back or show the unit-change message.
        /// </summary>
        private bool instrumentCurrentlyChanging;
        #endregion

        #region Constructor
        internal InstrumentManager(SurveyInstrument surveyInstrument)
        {
            // The view is built before Loaded is hooked, so the combo box items the Loaded handler
            // inspects are already in place.
            InitializeComponent();
            Icon = SurveyApplication.SurveyIcon;
            this.preselectedInstrument = surveyInstrument;
            this.LoadInstrumentData();
            this.Loaded += OnInstrumentManagerLoaded;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the SurveyApplication instance.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return Utils.WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// Gets the TranslatedSurveyInstrumentType instance.
        /// </summary>
        public TranslatedSurveyInstrumentType TranslatedSurveyInstrumentType
        {
            get
            {
                // Each read builds a new instance rather than reusing the field.
                this.translatedSurveyInstrumentType = new TranslatedSurveyInstrumentType();
                return this.translatedSurveyInstrumentType;
            }
        }
        /// <summary>
        /// Gets the TranslatedSurveyMeasurementUnit instance.
        /// </summary>
        public TranslatedSurveyDistanceUnit TranslatedSurveyMeasurementUnit
        {
            get
            {
                this.translatedSurveyMeasurementUnit = new TranslatedSurveyDistanceUnit();
                return this.translatedSurveyMeasurementUnit;
            }
        }

        /// <summary>
        /// Gets the TranslatedSurveyDistanceUnit instance.
        /// </summary>
        public TranslatedSurveyDistanceUnit TranslatedSurveyDistanceUnit
        {
            get
            {
                this.translatedSurveyDistanceUnit = new TranslatedSurveyDistanceUnit();
                return this.translatedSurveyDistanceUnit;
            }
        }

        /// <summary>
        /// Gets the TranslatedSurveyDistanceType instance.
        /// </summary>
        public TranslatedSurveyDistanceType TranslatedSurveyDistanceType
        {
            get
            {
                this.translatedSurveyDistanceType = new TranslatedSurveyDistanceType();
                // Unlike the other getters, this one calls SetFilter with Horizontal and Slope
                // before returning the new instance.
                this.translatedSurveyDistanceType.SetFilter(SurveyDistanceType.Horizontal, SurveyDistanceType.Slope);
                return this.translatedSurveyDistanceType;
            }
        }

        /// <summary>
        /// Gets the TranslatedSurveyVerticalAngleType instance.
        /// </summary>
        public TranslatedSurveyVerticalAngleType TranslatedSurveyVerticalAngleType
        {
            get
            {
                this.translatedSurveyVerticalAngleType = new TranslatedSurveyVerticalAngleType();
                return this.translatedSurveyVerticalAngleType;
            }
        }

        /// <summary>
        /// Gets the TranslatedSurveyAngleUnit instance.
        /// </summary>
        public TranslatedSurveyAngleUnit TranslatedSurveyAngleUnit
        {
            get
            {
                this.translatedSurveyAngleUnit = new TranslatedSurveyAngleUnit();
                return this.translatedSurveyAngleUnit;
            }
        }

        /// <summary>
        /// Gets if the instrument has been changed.
        /// </summary>
        private bool InstrumentModified
        {
            get
            {
                // Reports true when either the selected instrument changed or the collection as a
                // whole is modified, so an added or removed instrument also triggers the save
                // prompt. It reads surveyInstrument without a null check; every caller in this
                // window checks it first.
                if ((surveyInstrument.Changed) || (this.SurveyApplication.DataObject.SurveyInstrumentsLazy.Modified))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion 

        #region Private Methods
        /// <summary>
        /// Loads and filters the list of SurveyInstruments.
        /// </summary>
        private void LoadInstrumentData()
        {
            // When no SurveyApplication instance is available, no view is built and
            // instrumentCollection receives nothing.
            if (SurveyApplication != null)
            {
                this.InitializeAndFilterSurveyInstrumentsCollectionView();
            }
        }

        /// <summary>
        /// Initializes and filter the SurveyInstrumentsCollectionView.
        /// </summary>
        private void InitializeAndFilterSurveyInstrumentsCollectionView()
        {
            // A new view over the live collection is built on every call, so the filter and sort
            // are set up again each time and the displayed list reflects items added or removed
            // since the last build.
            this.surveyInstrumentsCollectionView =
                new ListCollectionView(this.SurveyApplication.DataObject.SurveyInstrumentsLazy) as ListCollectionView;
            if (this.surveyInstrumentsCollectionView != null)
            {
                if (this.surveyInstrumentsCollectionView.CanFilter)
                {
                    // Instruments with no type set are hidden from the list.
                    this.surveyInstrumentsCollectionView.Filter = this.FilterSurveyInstruments;
                }

                if (this.surveyInstrumentsCollectionView.CanSort)
                {
                    // Sorts by the property path "Name"; the string is resolved at run time, so
                    // renaming that property would not be caught by the compiler.
                    this.surveyInstrumentsCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
            }
            instrumentCollection.Collection = this.surveyInstrumentsCollectionView;
        }

        /// <summary>
        /// Filters out all SurveyInstruments whose type is not set.
        /// </summary>
        /// <param name="item">The item object.</param>
        /// <returns>True if item is valid, else false.</returns>
        private bool FilterSurveyInstruments(object item)
        {
            SurveyInstrument localSurveyInstrument = item as SurveyInstrument;
            // An item that is not a SurveyInstrument is hidden, and so is an instrument whose Type
            // is NotSet. A Tacheometer instrument passes and stays in the view.
            if ((localSurveyInstrument == null) || (localSurveyInstrument.Type == SurveyInstrumentType.NotSet))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks if the instrument has been changed and asks if the changes should be saved.
        /// </summary>
        private void InstrumentModifiedStatus()
        {
            // Answering Yes validates and saves; the validation only warns, so saving goes ahead
            // even for an invalid instrument. Answering No discards the changes in one of two
            // ways.
            if (InstrumentModified)
            {
                if (MessageBox.Show(string.Format(Properties.Resources.SavingCurrentInstrumentChanges, surveyInstrument.Name), Properties.Resources.SavingCurrentInstrumentChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.ValidCurrentSelectedInstrument();
                    this.SaveInstruments();
                }
                else
                {
                    // A new instrument is removed from the collection, and since RemoveInstrument
                    // saves, that removal is written at once. An existing instrument is reset and
                    // the view rebuilt so the list shows its restored values.
                    if (surveyInstrument.New)
                    {
                        this.RemoveInstrument(surveyInstrument);
                    }
                    else
                    {
                        surveyInstrument.Reset();
                        this.InitializeAndFilterSurveyInstrumentsCollectionView();
                    }
                }
            }
        }

        /// <summary>
        /// Saves instruments in db
        /// </summary>
        private void SaveInstruments()
        {
            // The save runs inside a draw burst from a using block, so the burst is disposed even
            // if the save throws. A SurveyDataException is shown as a data dialog here; any other
            // exception reaches the calling handler's catch.
            if (this.SurveyApplication.DataObject.SurveyInstrumentsLazy != null)
            {
                try
                {
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                    {
                        this.SurveyApplication.DataObject.SurveyInstrumentsLazy.SaveInTransaction();
                    }
                }
                catch (SurveyDataException surveyDataException)
                {
                    ExceptionHandlingManager.ShowDataDialog(surveyDataException, Properties.Resources.ErrorUnsuitableDataCanNotSaveThem);
                }
            }
        }

        /// <summary>
        /// Checks if currently selected instrument is valid
        /// </summary>
        private void ValidCurrentSelectedInstrument()
        {
            // Does nothing when no instrument is selected. Otherwise the message is the resource
            // text with the instrument's Error text appended.
            if (surveyInstrument != null && !surveyInstrument.IsValid)
            {
                MessageBox.Show(Properties.Resources.InvalidInstrumentMessage + surveyInstrument.Error, Properties.Resources.InvalidInstrumentTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Set Expander Status
        /// </summary>
        /// <param name="surveyInstrumentType"></param>
        private void SetExpanderStatus(SurveyInstrumentType surveyInstrumentType)
        {
            // The flag wraps the combo box assignments so their SelectionChanged handlers ignore
            // them. Types other than Tacheometer and LevelTransformation leave both expanders as
            // they were.
            instrumentCurrentlyChanging = true;
            switch (surveyInstrumentType)
            {
                case SurveyInstrumentType.Tacheometer:
                    //Set DistanceUnit and Angle Unit
                    this.DistanceUnitComboBox.SelectedValue = surveyInstrument.DistanceUnit;
                    // For a Tacheometer, the distance and angle combo boxes show the instrument's
                    // units, and only the tachymeter expander is open and enabled.
                    this.AngleUnitComboBox.SelectedValue = surveyInstrument.AngleUnit;

                    TransformationExpanderStatus(false, false);
                    TachymeterExpanderStatus(true, true);
                    break;

                case SurveyInstrumentType.LevelTransformation:
                    //Set Measurement Unit
                    this.MeasurementUnitComboBox.SelectedValue = surveyInstrument.DistanceUnit;

                    TransformationExpanderStatus(true, true);
                    TachymeterExpanderStatus(false, false);
                    break;
            }
            instrumentCurrentlyChanging = false;
        }

        /// <summary>
        /// Set the expander TransformationExpander status.
        /// </summary>
        /// <param name="isExpanded">If expanded.</param>
        /// <param name="isEnabled">If enabled.</param>
        private void TransformationExpanderStatus(bool isExpanded, bool isEnabled)
        {
            this.TransformationExpander.IsExpanded = isExpanded;
            this.TransformationExpander.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Set the expander TachymeterExpander status.
        /// </summary>
        /// <param name="isExpanded">If expanded.</param>
        /// <param name="isEnabled">If enabled.</param>
        private void TachymeterExpanderStatus(bool isExpanded, bool isEnabled)
        {
            this.TachymeterExpander.IsExpanded = isExpanded;
            this.TachymeterExpander.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Show message box if the unit has changed(only show when the instrument has been used)
        /// </summary>
        private void InformWhenUnitHasChanged()
        {
            // Informational only: the new unit has already been applied, and the message appears
            // just for instruments marked as used.
            if (surveyInstrument != null && surveyInstrument.IsUsed)
            {
                MessageBox.Show(Properties.Resources.InstrumentManagerChangeUnit, Properties.Resources.InstrumentManagerChangeUnitTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        #endregion  

        #region Handlers
        /// <summary>
        /// Handler for the instrument manager Loaded event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void OnInstrumentManagerLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // On load, the preselected instrument wins if it is in the list. Failing that, a
                // list of exactly two items gets its second entry (index 1) selected. In any other
                // case both expanders are collapsed.
                if (preselectedInstrument != null && this.SelectInstrumentComboBox.Items.Contains(preselectedInstrument))
                {
                    this.SelectInstrumentComboBox.SelectedItem = preselectedInstrument;
                }
                else if (this.SelectInstrumentComboBox.Items.Count == 2)
                {
                    this.SelectInstrumentComboBox.SelectedIndex = 1;
                }
                else
                {
                    TransformationExpander.IsExpanded = false;
                    TachymeterExpander.IsExpanded = false;
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the InstrumentList SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void OnInstrumentListChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // surveyInstrument still holds the previously selected instrument here, so the
                // prompt concerns the instrument being left; it is skipped while creating or
                // deleting.
                if (surveyInstrument != null && (!instrumentCurrentlyDeleting && !instrumentCurrentlyCreating))
                {
                    InstrumentModifiedStatus();
                }

                // With no selection, surveyInstrument becomes null, while the group box
                // DataContext and expanders keep their previous state.
                surveyInstrument = SelectInstrumentComboBox.SelectedItem as SurveyInstrument;
                if (surveyInstrument != null)
                {
                    InstrumentGroupBox.DataContext = surveyInstrument;
                    SetExpanderStatus(surveyInstrument.Type);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the InstrumentType SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void OnInstrumentTypeChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (surveyInstrument != null)
                {
                    // A type change re-runs the expander layout, which swaps the open expander and
                    // reloads the unit combo boxes for the new type.
                    SetExpanderStatus(surveyInstrument.Type);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the MeasurementUnit SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void OnMeasurementUnitChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only while the transformation expander is open, which SetExpanderStatus
                // arranges for LevelTransformation instruments, and not during SetExpanderStatus's
                // own updates.
                if (TransformationExpander.IsExpanded && !instrumentCurrentlyChanging)
                {
                    if (surveyInstrument != null)
                    {
                        // The selected measurement unit is written into DistanceUnit, the same
                        // property the tachymeter's distance combo box writes.
                        surveyInstrument.DistanceUnit = (Data.UnitSupport.MeasuringUnit)this.MeasurementUnitComboBox.SelectedValue;
                        InformWhenUnitHasChanged();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the DistanceUnit SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void OnDistanceUnitChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only while the tachymeter expander is open, so selections in the distance
                // combo box of a hidden section do not reach the instrument.
                if (TachymeterExpander.IsExpanded && !instrumentCurrentlyChanging)
                {
                    if (surveyInstrument != null)
                    {
                        surveyInstrument.DistanceUnit = (Data.UnitSupport.MeasuringUnit)this.DistanceUnitComboBox.SelectedValue;
                        InformWhenUnitHasChanged();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the AngleUnit SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The SelectionChangedEventArgs.</param>
        private void OnAngleUnitChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same guard as for the distance unit: only a Tacheometer instrument, and only for
                // user changes.
                if (TachymeterExpander.IsExpanded && !instrumentCurrentlyChanging)
                {
                    if (surveyInstrument != null)
                    {
                        surveyInstrument.AngleUnit = (Data.UnitSupport.MeasuringUnit)this.AngleUnitComboBox.SelectedValue;
                        InformWhenUnitHasChanged();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the Create Instrument click event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The RoutedEventArgs.</param>
        private void OnCreateNewInstrumentClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                if (this.surveyInstrument != null)
                {
                    // The current instrument's pending changes are settled before the create
                    // dialog opens.
                    InstrumentModifiedStatus();
                }

                CreateInstrument createInstrument = new CreateInstrument();
                createInstrument.Owner = this;
                createInstrument.ShowDialog();

                // A null SurveyInstrument after the dialog closes means nothing was created, and
                // nothing is added.
                if (createInstrument.SurveyInstrument != null)
                {
                    // The flag stays set while the view is rebuilt and the new item selected, so
                    // the selection handler binds the new instrument without prompting again. The
                    // instrument is only added to the collection here and is written to the
                    // database by a later save.
                    instrumentCurrentlyCreating = true;
                    this.SurveyApplication.DataObject.SurveyInstrumentsLazy.Add(createInstrument.SurveyInstrument);
                    this.InitializeAndFilterSurveyInstrumentsCollectionView();
                    SelectInstrumentComboBox.SelectedItem = createInstrument.SurveyInstrument;
                    instrumentCurrentlyCreating = false;
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the Delete Instrument click event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The RoutedEventArgs.</param>
        private void OnDeleteInstrumentClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // An instrument marked as used cannot be deleted. Otherwise deletion needs an
                // explicit Yes, and RemoveInstrument then saves immediately.
                if (SelectInstrumentComboBox.SelectedValue != null && surveyInstrument != null)
                {
                    if (surveyInstrument.IsUsed)
                    {
                        MessageBox.Show(Properties.Resources.InstrumentCannotBeDeleted, Properties.Resources.DeleteInstrumentWindowTitle, MessageBoxButton.OK);
                    }
                    else
                    {
                        if (MessageBox.Show(string.Format(Properties.Resources.DeleteCurrentInstrument, surveyInstrument.Name), Properties.Resources.DeleteInstrumentWindowTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            this.RemoveInstrument(surveyInstrument);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Handler for the Edit Instrument click event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The RoutedEventArgs.</param>
        private void OnEditInstrumentClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                if (surveyInstrument != null)
                {
                    // The edit dialog receives the selected instrument and runs modally, owned by
                    // this window; no save follows when it closes.
                    EditInstrument editInstrument = new EditInstrument(this.surveyInstrument);
                    editInstrument.Owner = this;
                    editInstrument.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// The Save-button is clicked.
        /// </summary>
        /// <param name="sender">The Object sender.</param>
        /// <param name="args">The Windows.RoutedEventArgs.</param>
        private void OnSave(object sender, RoutedEventArgs args)
        {
            try
            {
                // Nothing is saved unless the mediator's observed controls validate. After that,
                // the instrument validity check only warns and the save proceeds.
                if (this.InstrumentManagerMediator.ValidateObservedControls())
                {
                    this.ValidCurrentSelectedInstrument();
                    this.SaveInstruments();
                }
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// Remove instrument.
        /// </summary>
        /// <param name="surveyInstrument">The current survey instrument.</param>
        private void RemoveInstrument(SurveyInstrument surveyInstrument)
        {
            // The parameter shadows the field of the same name; the field is updated only by the
            // selection handler. Removal, rebuild and save happen in this order under the deleting
            // flag, then both expanders are collapsed and disabled and the description is cleared.
            instrumentCurrentlyDeleting = true;
            this.SurveyApplication.DataObject.SurveyInstrumentsLazy.Remove(surveyInstrument);
            this.InitializeAndFilterSurveyInstrumentsCollectionView();
            this.SaveInstruments();
            TransformationExpanderStatus(false, false);
            TachymeterExpanderStatus(false, false);
            DescriptionTextBox.Text = string.Empty;
            instrumentCurrentlyDeleting = false;
        }

        /// <summary>
        /// Window closing event.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The save prompt runs after the base handler. e.Cancel is never set here, so the
            // window closes whatever the user answers.
            base.OnClosing(e);
            if (surveyInstrument != null)
            {
                this.InstrumentModifiedStatus();
            }
        }
        /// <summary>
        /// The Close-Button is clicked. The modifed status is checked and then the window is closed.
        /// </summary>
        /// <param name="sender">The Object sender.</param>
        /// <param name="args">The Windows.RoutedEventArgs.</param>
        private void OnClose(object sender, RoutedEventArgs args)
        {
            try
            {
                // Close raises OnClosing, which is where the save prompt for the current
                // instrument happens.
                this.Close();
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }

        /// <summary>
        /// The Help-Button is clicked. The Help is shown.
        /// </summary>
        /// <param name="sender">The Object sender.</param>
        /// <param name="args">The Windows.RoutedEventArgs.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The help topic key comes from the resources and is passed to the host
                // application's help.
                SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyInstrumentManager);
            }
            catch (Exception exc)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exc);
            }
        }
        #endregion 
    }
}
