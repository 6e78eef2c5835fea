using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.Jobs3.Db;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
    /// <summary>
    /// Implements the processing for distribution job selection dialog window.
    /// </summary>
    internal partial class DistributionJobSelection
    {
        #region ----- Member Fields -----
        /// <summary>
        /// SurveyDistributionUnits data.
        /// </summary>
        private SurveyDistributionUnits surveyDistributionUnits;

        /// <summary>
        /// Temporary SurveyDistributionUnits that only contain
        /// the SurveyDistributionUnit objects that are on
        /// job enabled feature classes.
        /// </summary>
        private ArrayList tmpSurveyDistributionUnits;

        /// <summary>
        /// Indicates that the distribution unit were validated once.
        /// </summary>
        private bool validateDistributionUnitsOnce = false;

        #endregion
        #region ----- Constructor / Initialization -----

        /// <summary>
        /// Initializes a new instance of the DistributionJobSelection class.
        /// </summary>
        public DistributionJobSelection(ref SurveyDistributionUnits surveyDistributionUnits)
        {
            // The ref parameter is copied into a field. The dialog changes the objects inside the
            // collection, never which collection the caller holds.
            this.surveyDistributionUnits = surveyDistributionUnits;

            // The filtered list must exist before InitializeComponent, because the ListView binds
            // to SurveyDistributionUnits when the XAML loads.
            LoadSurveyDistributionUnitsData();

            InitializeComponent();

            // set the application icon
            Icon = SurveyApplication.SurveyIcon;

            // Handlers are attached after InitializeComponent, since the named elements do not
            // exist until then.
            JobSelectionListView.Loaded += OnJobSelectionListViewLoaded;
            Loaded += OnDistributionJobSelectionLoaded;
        }
        #endregion

        #region ----- Member Properties -----

        /// <summary>
        /// Gets the SurveyApplication Singleton instance.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get
            {
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        /// <summary>
        /// Gets the distribution units on job enabled feature classes.
        /// </summary>
        public ArrayList SurveyDistributionUnits
        {
            get
            {
                // Only units whose feature class uses jobs are listed. Validation still runs over
                // the full unfiltered collection.
                return tmpSurveyDistributionUnits;
            }
        }

        #endregion

        #region ----- Member Functions -----

        /// <summary>
        /// Loads the survey distribution units data.
        /// </summary>
        private void LoadSurveyDistributionUnitsData()
        {
            tmpSurveyDistributionUnits = new ArrayList();

            foreach (SurveyDistributionUnit distributionUnit in surveyDistributionUnits)
            {
                // Units on feature classes without jobs are left out of the list, so the user is
                // never asked to pick a job for them.
                if (distributionUnit.FeatureClassIsJobEnabled)
                {
                    tmpSurveyDistributionUnits.Add(distributionUnit);
                }
            }
        }

        /// <summary>
        /// Validate distribution unit.
        /// </summary>
        /// <returns>True if validate or false otherwise.</returns>
        private bool ValidateDistributionUnits()
        {
            // After the first validation, every later job change validates again; see
            // OnJobSelectionChanged.
            validateDistributionUnitsOnce = true;
            bool isValid = surveyDistributionUnits.IsValid();
            return isValid;
        }

        /// <summary>
        /// Update the Selected value within the data item
        /// </summary>
        private void SetSelectionToItemEditor()
        {
            Job jobSelection = null;

            // Selection events can fire while InitializeComponent is still building the tree,
            // before these named controls are assigned.
            if (DocumentTextBox != null &&
            FeatureClassNameTextBox != null &&
            JobsComboBox != null)
            {
                if (JobSelectionListView.SelectedItems.Count > 0)
                {
                    String selectedDocumentName = null;
                    String selectedFeatureClassName = null;
                    List<Job> selectedJobsList = null;

                    bool selectedJobValueSet = false;
                    Survey.API.BusinessLayer.SurveyDistributionUnit unitTmp;
                    foreach (Object obj in JobSelectionListView.SelectedItems)
                    {
                        unitTmp = (Survey.API.BusinessLayer.SurveyDistributionUnit)obj;

                        // Across a multi-selection, each field keeps its value only while all
                        // selected rows agree. The first mismatch sets it to empty. For example,
                        // rows in documents A, A and B show an empty document box.
                        if (selectedDocumentName != null)
                        {
                            if (!selectedDocumentName.Equals(unitTmp.DocumentName))
                            {
                                selectedDocumentName = String.Empty;
                            }
                        }
                        else
                        {
                            selectedDocumentName = unitTmp.DocumentName;
                        }

                        if (selectedFeatureClassName != null)
                        {
                            if (!selectedFeatureClassName.Equals(unitTmp.FeatureClassName))
                            {
                                selectedFeatureClassName = String.Empty;
                            }
                        }
                        else
                        {
                            selectedFeatureClassName = unitTmp.FeatureClassName;
                        }

                        // A job list that differs between rows turns into a new empty list, not
                        // null. The combo then ends up with no jobs and shows the no-shared-job
                        // text.
                        if (selectedJobsList != null)
                        {
                            if (!ListEquals(selectedJobsList, unitTmp.Jobs))
                            {
                                selectedJobsList = new List<Job>();
                            }
                        }
                        else
                        {
                            selectedJobsList = unitTmp.Jobs;
                        }

                        // A separate flag is needed because null is a valid shared job. A null
                        // first selection must not count as "not yet set".
                        if (selectedJobValueSet)
                        {
                            // Reference comparison: rows share a job only when they hold the very
                            // same Job instance.
                            if (jobSelection != unitTmp.SelectedJob)
                            {
                                jobSelection = null;
                            }
                        }
                        else
                        {
                            jobSelection = unitTmp.SelectedJob;
                            selectedJobValueSet = true;
                        }
                    }

                    DocumentTextBox.Text = selectedDocumentName;
                    FeatureClassNameTextBox.Text =
                        selectedFeatureClassName;

                    // ItemsSource must be cleared before Items.Clear, because WPF does not allow
                    // changing Items while ItemsSource is in use. This also removes any
                    // placeholder text added earlier.
                    JobsComboBox.ItemsSource = null;
                    JobsComboBox.Items.Clear();

                    if (selectedJobsList != null)
                    {
                        JobsComboBox.ItemsSource = selectedJobsList;
                    }
                }
                else
                {
                    DocumentTextBox.Text = string.Empty;
                    FeatureClassNameTextBox.Text = string.Empty;
                    JobsComboBox.ItemsSource = null;
                }

                if (JobsComboBox.Items.Count > 0)
                {
                    JobsComboBox.IsEnabled = true;
                    // A single candidate job is preselected. Setting it raises
                    // OnJobSelectionChanged, which assigns that job to every selected row.
                    if (JobsComboBox.Items.Count == 1)
                    {
                        JobsComboBox.SelectedIndex = 0;
                    }
                    else if (jobSelection != null)
                    {
                        JobsComboBox.SelectedValue = jobSelection.ID;
                    }
                }
                else
                {
                    // ItemsSource is cleared again so the placeholder text can be added directly
                    // to Items. The text is not a Job, so selecting it assigns nothing in
                    // OnJobSelectionChanged.
                    JobsComboBox.IsEnabled = false;
                    JobsComboBox.ItemsSource = null;

                    if (JobSelectionListView.SelectedItems.Count >= 2)
                    {
                        JobsComboBox.Items.Add(Properties.Resources.NoSharingSameJob);
                    }
                    else
                    {
                        JobsComboBox.Items.Add(Properties.Resources.NoJob);
                    }

                    JobsComboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Check that all the list contains exactly same elements.
        /// </summary>
        /// <param name="al1">The list one</param>
        /// <param name="al2">The list two</param>
        /// <returns>True if both lists contain the same elements or false otherwise.</returns>
        private bool ListEquals(List<Job> al1, List<Job> al2)
        {
            // Two null lists count as equal. Elements are compared by reference and in order, so
            // the same jobs in a different order are not equal.
            if (al1 == null && al2 == null)
                return true;

            if (al1 == null)
                return false;
            if (al2 == null)
                return false;

            if (al1.Count != al2.Count)
                return false;

            for (int index = 0; index < al1.Count; index++)
            {
                if (al1[index] != al2[index]) // Use '!=' operator till the object is a Job.
                    return false;
            }

            return true;
        }
        #endregion

        #region ----- Member Events -----

        /// <summary>
        /// Called when [Data Editor Loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnDistributionJobSelectionLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SetSelectionToItemEditor();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [list view selection changed]
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnListViewSelectionChanged(object sender,
            SelectionChangedEventArgs args)
        {
            try
            {
                SetSelectionToItemEditor();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [job selection list view loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnJobSelectionListViewLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SurveyDistributionUnit distributionUnit = JobSelectionListView.SelectedItem as SurveyDistributionUnit;
                // Only the CollectionContainer declared in XAML is filled here.
                // SetSelectionToItemEditor later replaces the combo's ItemsSource entirely.
                if ((distributionUnit != null) && (this.JobsCollection != null))
                {
                    this.JobsCollection.Collection = distributionUnit.Jobs;
                }
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [list view selection changed]
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnJobSelectionChanged(object sender,
            SelectionChangedEventArgs args)
        {
            try
            {
                // Check that the combo have a valid job,
                // because when any list view is selected the combo job is emptied so we don't pick the old value.
                if (this.JobsComboBox.SelectedItem != null &&
                    JobSelectionListView.SelectedItems.Count > 0)
                {
                    bool somethingSelected = false;

                    foreach (Object obj in JobSelectionListView.SelectedItems)
                    {
                        SurveyDistributionUnit distributionUnit = (SurveyDistributionUnit)obj;
                        // Only real Job items are assigned. The placeholder string from
                        // SetSelectionToItemEditor fails the cast and changes nothing.
                        Job job = this.JobsComboBox.SelectedItem as Job;
                        if (job != null)
                        {
                            somethingSelected = true;

                            // Set the current user selected Job object in the survey distribution unit object.
                            distributionUnit.SelectedJob = job;
                        }
                    }

                    // The Job column uses a plain DisplayMemberBinding, so rows are redrawn
                    // explicitly after SelectedJob changes.
                    if (somethingSelected)
                    {
                        // the rows need to be refreshed to show the selected job
                        JobSelectionListView.Items.Refresh();
                    }

                    // Validate the job choice every time that user change job if there is a validation when should OK
                    if (this.validateDistributionUnitsOnce)
                    {
                        // The result is not used here, so no message is shown. Only OnOkClicked
                        // reports an invalid state.
                        this.ValidateDistributionUnits();
                    }
                }
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [ok clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnOkClicked(object sender,
            RoutedEventArgs args)
        {
            try
            {
                // The dialog closes with true only if every unit in the full collection passes
                // IsValid. Otherwise it stays open after a warning.
                if(ValidateDistributionUnits())
                {
                    // Distrubion validation ok. close the dialog!
                    this.DialogResult = true;
                    Close();
                }
                else
                {
                    MessageBox.Show(Properties.Resources.AllJobEnabledFeatureClassNeedToSetJob,
                        Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [cancel clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnCancelClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [help clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyDistributionJobSelection);
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion

    }
}
