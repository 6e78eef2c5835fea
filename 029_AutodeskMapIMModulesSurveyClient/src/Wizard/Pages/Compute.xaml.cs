/*
 * Drives the compute step of the survey wizard: it runs the network adjustment in a background job
 * and then shows the quality indicators for the planimetric and height networks on two tabs. The
 * task button starts ComputeCompensationBackgroundJob under a modal status form. For networks with
 * fewer than MAXNUMBER_OF_OBSERVATIONS observations, that job also reads the planimetry and
 * altimetry result objects into the page. Networks at or above the limit get their indicators
 * through the explicit compute-indicators handlers instead. EnableDisableTabItems then fills the
 * selected tab once per computation, guarded by the two initialized flags, while the two failed
 * flags stop a tab from being filled after its last indicator run raised an error. Grid columns
 * are given unit types from stored data grid settings, so the value columns are shown as factors,
 * angles or distances.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Formatting;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    using Exception = System.Exception;
    partial class Compute : SurveyWizardBasePage
    {
        #region Private Constants

        /// <summary>
        /// Size limit for the automatic indicator computation, compared with a strict less-than in
        /// the compute job and both Loaded handlers. For example, a network with 249 planimetric
        /// observations gets its indicators read right after the adjustment. One with 250 does not,
        /// and its indicators are left to the on-demand compute handlers.
        /// </summary>
        private const long MAXNUMBER_OF_OBSERVATIONS = 250;
        #endregion

        //------------------------------------------------------------------------------

        #region Private Members

        private SurveyCalculation surveyCalculation;
        /// <summary>
        /// Taken from the application cache in InitializeComputeTask and never reassigned, so it
        /// stays null when the page was built without a SurveyApplication. Every indicator status
        /// and every observation count on this page is read from it.
        /// </summary>
        private SurveyCalculationProject surveyCalculationProject;

        /// <summary>
        /// Set once the planimetry tab's status texts, icons and list views have been filled for
        /// the current computation. EnableDisableTabItems then skips repeated work each time the
        /// tab receives focus. It is cleared after each successful compute so that new results are
        /// shown.
        /// </summary>
        private bool planimetryControlInitialized;
        /// <summary>
        /// Altimetry counterpart of planimetryControlInitialized, with the same life cycle: it is
        /// set when the height tab is filled and cleared after each successful compute.
        /// </summary>
        private bool altimetryControlInitialized;

        /// <summary>
        /// True when the latest planimetry indicator job ended with a NoCompensationDoneException
        /// or a SurveyDataException. While it is set, focus and Loaded events do not try to fill
        /// the planimetry tab.
        /// </summary>
        private bool planimetryComputeIndicatorsFailed;
        /// <summary>
        /// Altimetry counterpart of planimetryComputeIndicatorsFailed, reset at the start of every
        /// altimetry indicator run.
        /// </summary>
        private bool altimetryComputeIndicatorsFailed;
        #endregion

        //------------------------------------------------------------------------------

        #region Constructors

        public Compute()
        {
            // Builds the XAML-defined controls first, because every later step in the constructor
            // touches named tab items, grid views or stack panels.
            this.InitializeComponent();

            // Both tabs start unfilled, so the first focus or Loaded event after a computation can
            // populate them.
            this.planimetryControlInitialized = false;
            this.altimetryControlInitialized = false;

            // No indicator run has happened yet, so neither tab is blocked from being filled.
            this.planimetryComputeIndicatorsFailed = false;
            this.altimetryComputeIndicatorsFailed = false;

            // Must run before InitializeGridViews: it captures the calculation project that the
            // tabs bind to, and the grid setup relies on the same SurveyApplication.
            InitializeComputeTask();
            // Assigns unit types and column bindings to all eight result grid views before any
            // data is bound to them.
            InitializeGridViews();

            // The Loaded handlers are the entry points that compute and show indicators
            // automatically when a tab's content first appears after a computation.
            this.MainPlanimetryStackPanel.Loaded += new RoutedEventHandler(this.OnMainPlanimetryStackPanelLoaded);
            this.MainAltimetryStackPanel.Loaded += new RoutedEventHandler(this.OnMainAltimetryStackPanelLoaded);
        }

        #endregion

        //------------------------------------------------------------------------------

        #region Public Properties
        #endregion

        //------------------------------------------------------------------------------

        #region Private Properties

        private SurveyCalculation SurveyCalculation
        {
            // Backing object created in InitializeComputeTask; CalculateCompensation is called on
            // it by the compute background job.
            get { return this.surveyCalculation; }
        }

        private SurveyCalculationProject SurveyCalculationProject
        {
            get { return this.surveyCalculationProject; }
        }

        /// <summary>
        /// Null until the compute job or the planimetry indicator job has read the project's
        /// planimetry result. SetListViewSource and EnableDisableTabItems treat null as "nothing to
        /// show yet". Both jobs clear it first, so a failed or skipped read leaves it null rather
        /// than stale.
        /// </summary>
        private SurveyCompensationResultPlanimetry SurveyCompensationResultPlanimetry { get; set; }

        /// <summary>
        /// Height-network counterpart of SurveyCompensationResultPlanimetry, set by the compute job
        /// when there are fewer than the limit of height observations, or by the altimetry
        /// indicator job.
        /// </summary>
        private SurveyCompensationResultAltimetry SurveyCompensationResultAltimetry { get; set; }
        #endregion

        //------------------------------------------------------------------------------

        #region Protected Methods

        protected override void OnBeforeTask()
        {
            // Clears any warning from a previous failed compute before the next task run starts.
            // This also lets ChangeInformationVisibility control the information box again.
            this.HideWarningGroupBox();
        }

        /// <summary>
        /// Changes the information box only when it actually differs and when the warning section
        /// is not showing. This keeps the two boxes from being visible together: while a compute
        /// warning is up, requests to show the information box are ignored.
        /// </summary>
        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            if (
                this.GroupBoxInformation.Visibility != visibility
                && this.warningSection.Visibility != Visibility.Visible
                )
            {
                this.GroupBoxInformation.Visibility = visibility;
            }
        }

        /// <summary>
        /// Ties this page to the Compute step. UpdateNavigation compares that value with the
        /// project's current step.
        /// </summary>
        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.Compute;
        }

        /// <summary>
        /// Enables the finish button first and then lets UpdateNavigation decide. If the project is
        /// currently at the Compute step the button is disabled again, so it stays enabled only
        /// when the current step is a different one.
        /// </summary>
        public override void InitSurveyUI()
        {
            this.EnableFinishButton();
            this.UpdateNavigation();
        }

        protected override void UpdateNavigation()
        {
            // At the Compute step the next step is still ahead, so finishing is blocked, the
            // navigation links are refreshed and the Next button gets keyboard focus when the
            // wizard has one.
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == this.GetCalculationStep())
            {
                DisableFinishButton();
                this.SurveyApplication.UpdateNavigationLinks();

                // The wizard control may have no Next button; focusing is skipped in that case
                // rather than failing.
                if (this.SurveyApplication.DataObject.WizardControl.NextButton != null)
                {
                    this.SurveyApplication.DataObject.WizardControl.NextButton.Focus();
                }
            }
            // if the user goes back to one of the previous steps, he has to pass the following steps again before he can finish
            else if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.AdustImportChanges
                || this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.Selection)
            {
                // Going back to the import adjustment or selection step invalidates later results.
                // The controller disables the links to the following steps so they must be passed
                // again in order.
                base.Controller.DisableFollowingNavigationLinks();
            }
        }
        #endregion

        //------------------------------------------------------------------------------

        #region Private Methods

        private void InitializeComputeTask()
        {
            // The page can be constructed without a SurveyApplication. In that case the
            // calculation objects stay null, and the tabs bind to a null project.
            if (this.SurveyApplication != null)
            {
                // The calculation works on the cached calculation project and the application's
                // open documents; it is created once per page instance.
                this.surveyCalculation = new SurveyCalculation(this.SurveyApplication.DataObject.Cache.SurveyCalculationProject, this.SurveyApplication.Document.Application.Documents);
                this.surveyCalculationProject = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject;
            }

            // Both tabs bind to the same project object, so their XAML bindings read the
            // planimetry and altimetry results from one source.
            TabItemPlanimetry.DataContext = this.SurveyCalculationProject;
            TabItemAltimetry.DataContext = this.SurveyCalculationProject;

            // GotFocus is a bubbling routed event, so these handlers also run when any control
            // inside a tab receives focus. The initialized flags keep that cheap.
            this.TabItemPlanimetry.GotFocus += new RoutedEventHandler(this.TabItemPlanimetry_GotFocus);
            this.TabItemAltimetry.GotFocus += new RoutedEventHandler(this.TabItemAltimetry_GotFocus);
        }

        /// <summary>
        /// Fills the currently selected tab with indicator statuses and result lists, at most once
        /// per computation for each tab. A tab is filled when the caller says indicators were
        /// computed on demand (true) or when a result object was already loaded, and only if the
        /// project exists and the tab is not yet initialized. Called with false from focus, Loaded
        /// and post-compute paths, and with true after a successful compute-indicators click.
        /// </summary>
        private void EnableDisableTabItems(bool indicatorsManuallyComputed)
        {
            // Only the selected tab is handled. The other tab is filled later, when it is selected
            // and one of these paths calls back in.
            if (this.TabItemPlanimetry.IsSelected && this.SurveyCalculationProject != null && !this.planimetryControlInitialized)
            {
                // With false and no loaded planimetry result, such as a network of 250 or more
                // observations, nothing happens and the tab keeps its compute link enabled.
                if (indicatorsManuallyComputed || this.SurveyCompensationResultPlanimetry != null)
                {
                    // Once indicators are shown, the on-demand compute link is disabled and the
                    // indicator panel made visible, so the same result is not computed twice.
                    this.PlanimetryComputeIndicatorsHyperlink.IsEnabled = false;
                    this.PlanimetryComputeIndicatorsStackPanel.Visibility = Visibility.Visible;

                    // Status texts and icons are set before the result lists are bound. Both read
                    // the same project result.
                    this.SetIndicatorsStatus(true);

                    this.SetListViewSource(true);

                    // Marking the tab as filled stops later focus events from repeating this work
                    // until OnTaskBtnClicked clears the flag.
                    this.planimetryControlInitialized = true;
                    // Returning here skips the altimetry check for this call. Only one tab can be
                    // selected at a time, so the altimetry branch would find its tab unselected
                    // anyway.
                    return;
                }
            }
            // Same rules as the planimetry branch, applied to the height tab and its own
            // initialized flag and result object.
            if (this.TabItemAltimetry.IsSelected && this.SurveyCalculationProject != null && !this.altimetryControlInitialized)
            {
                if (indicatorsManuallyComputed || this.SurveyCompensationResultAltimetry != null)
                {
                    this.AltimetryComputeIndicatorsHyperlink.IsEnabled = false;
                    this.AltimetryComputeIndicatorsStackPanel.Visibility = Visibility.Visible;

                    this.SetIndicatorsStatus(false);

                    this.SetListViewSource(false);

                    this.altimetryControlInitialized = true;
                }
            }
        }

        /// <summary>
        /// Binds and shows the per-indicator result lists for one network: planimetry when the
        /// argument is true, altimetry otherwise. It does nothing if that network's result object
        /// has not been loaded. For each of the four indicators, the status read from the project
        /// decides what happens. A missed criterion binds the list of worst values and shows it. A
        /// criterion that was met collapses it. When no measurements were found, the list is shown
        /// only if it still has entries. Any other status leaves the controls as they were.
        /// </summary>
        private void SetListViewSource(bool setPlanimetrySource)
        {
            // The null check is on the page's loaded result, while the statuses below are read
            // from the project's result property. The lists bound are always those of the loaded
            // object.
            if (setPlanimetrySource && this.SurveyCompensationResultPlanimetry != null)
            {
                // Normalized residuals: a missed criterion shows both the list and its message
                // container with the help texts that SetIndicatorsStatus filled in.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    // Visibility is assigned only when it differs, so an already visible list is
                    // left untouched apart from its new item source.
                    this.NormalizedResidualsListView.ItemsSource = this.SurveyCompensationResultPlanimetry.NormalizedResidualMaxList;
                    if (this.NormalizedResidualsListView.Visibility != Visibility.Visible)
                    {
                        this.NormalizedResidualsListView.Visibility = Visibility.Visible;
                    }

                    if (this.NormalizedResidualsMessageContainer.Visibility != Visibility.Visible)
                    {
                        this.NormalizedResidualsMessageContainer.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    // A met criterion hides both the list and its message, so no stale entries
                    // from an earlier computation stay visible.
                    this.NormalizedResidualsListView.Visibility = Visibility.Collapsed;
                    this.NormalizedResidualsMessageContainer.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    // With no measurements found, an empty list is hidden. For example, a count of
                    // 0 collapses both controls, while a count of 3 binds and shows the three
                    // entries.
                    if (this.SurveyCompensationResultPlanimetry.NormalizedResidualMaxList.Count > 0)
                    {
                        this.NormalizedResidualsListView.ItemsSource = this.SurveyCompensationResultPlanimetry.NormalizedResidualMaxList;
                        if (this.NormalizedResidualsListView.Visibility != Visibility.Visible)
                        {
                            this.NormalizedResidualsListView.Visibility = Visibility.Visible;
                        }

                        if (this.NormalizedResidualsMessageContainer.Visibility != Visibility.Visible)
                        {
                            this.NormalizedResidualsMessageContainer.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        // Collapses the list and its message, because an empty list would show
                        // only headers.
                        this.NormalizedResidualsListView.Visibility = Visibility.Collapsed;
                        this.NormalizedResidualsMessageContainer.Visibility = Visibility.Collapsed;
                    }
                }

                // Local reliability follows the same three-way rule as normalized residuals, with
                // its own list and message container.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.LocalReliabilityListView.ItemsSource = this.SurveyCompensationResultPlanimetry.LocalReliabilityMaxList;
                    if (this.LocalReliabilityListView.Visibility != Visibility.Visible)
                    {
                        this.LocalReliabilityListView.Visibility = Visibility.Visible;
                    }

                    if (this.LocalReliabilityMessageContainer.Visibility != Visibility.Visible)
                    {
                        this.LocalReliabilityMessageContainer.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.LocalReliabilityListView.Visibility = Visibility.Collapsed;
                    this.LocalReliabilityMessageContainer.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultPlanimetry.LocalReliabilityMaxList.Count > 0)
                    {
                        this.LocalReliabilityListView.ItemsSource = this.SurveyCompensationResultPlanimetry.LocalReliabilityMaxList;
                        if (this.LocalReliabilityListView.Visibility != Visibility.Visible)
                        {
                            this.LocalReliabilityListView.Visibility = Visibility.Visible;
                        }

                        if (this.LocalReliabilityMessageContainer.Visibility != Visibility.Visible)
                        {
                            this.LocalReliabilityMessageContainer.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.LocalReliabilityListView.Visibility = Visibility.Collapsed;
                        this.LocalReliabilityMessageContainer.Visibility = Visibility.Collapsed;
                    }
                }

                // Coordinate precision has no message container on this tab, so only the list
                // view's visibility is switched.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    // The worst-value list for coordinate precision is bound only when the
                    // criterion was missed or, with no measurements found, when it is non-empty.
                    this.CoordinatesPrecisionListView.ItemsSource = this.SurveyCompensationResultPlanimetry.CoordPrecisionMaxList;
                    if (this.CoordinatesPrecisionListView.Visibility != Visibility.Visible)
                    {
                        this.CoordinatesPrecisionListView.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.CoordinatesPrecisionListView.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    // An empty precision list is collapsed; a non-empty one is bound and shown
                    // even though the status reports no measurements.
                    if (this.SurveyCompensationResultPlanimetry.CoordPrecisionMaxList.Count > 0)
                    {
                        this.CoordinatesPrecisionListView.ItemsSource = this.SurveyCompensationResultPlanimetry.CoordPrecisionMaxList;
                        if (this.CoordinatesPrecisionListView.Visibility != Visibility.Visible)
                        {
                            this.CoordinatesPrecisionListView.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.CoordinatesPrecisionListView.Visibility = Visibility.Collapsed;
                    }
                }

                if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.CoordinatesReliabilityListView.ItemsSource = this.SurveyCompensationResultPlanimetry.CoordReliabilityMaxList;
                    if (this.CoordinatesReliabilityListView.Visibility != Visibility.Visible)
                    {
                        this.CoordinatesReliabilityListView.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.CoordinatesReliabilityListView.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultPlanimetry.CoordReliabilityMaxList.Count > 0)
                    {
                        this.CoordinatesReliabilityListView.ItemsSource = this.SurveyCompensationResultPlanimetry.CoordReliabilityMaxList;
                        if (this.CoordinatesReliabilityListView.Visibility != Visibility.Visible)
                        {
                            this.CoordinatesReliabilityListView.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.CoordinatesReliabilityListView.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else if (!setPlanimetrySource && this.SurveyCompensationResultAltimetry != null)
            {
                // Altimetry branch, mirroring the planimetry rules control for control on the
                // height tab's list views and message containers.
                if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryNormalizedResidualsListView.ItemsSource = this.SurveyCompensationResultAltimetry.NormalizedResidualMaxList;
                    if (this.AltimetryNormalizedResidualsListView.Visibility != Visibility.Visible)
                    {
                        this.AltimetryNormalizedResidualsListView.Visibility = Visibility.Visible;
                    }

                    if (this.AltimetryNormalizedResidualsMessageContainer.Visibility != Visibility.Visible)
                    {
                        this.AltimetryNormalizedResidualsMessageContainer.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryNormalizedResidualsListView.Visibility = Visibility.Collapsed;
                    this.AltimetryNormalizedResidualsMessageContainer.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultAltimetry.NormalizedResidualMaxList.Count > 0)
                    {
                        this.AltimetryNormalizedResidualsListView.ItemsSource = this.SurveyCompensationResultAltimetry.NormalizedResidualMaxList;
                        if (this.AltimetryNormalizedResidualsListView.Visibility != Visibility.Visible)
                        {
                            this.AltimetryNormalizedResidualsListView.Visibility = Visibility.Visible;
                        }

                        if (this.AltimetryNormalizedResidualsMessageContainer.Visibility != Visibility.Visible)
                        {
                            this.AltimetryNormalizedResidualsMessageContainer.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.AltimetryNormalizedResidualsListView.Visibility = Visibility.Collapsed;
                        this.AltimetryNormalizedResidualsMessageContainer.Visibility = Visibility.Collapsed;
                    }
                }

                // Height local reliability: missed shows list and message, met hides both, no
                // measurements shows them only for a non-empty list.
                if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryLocalReliabilityListView.ItemsSource = this.SurveyCompensationResultAltimetry.LocalReliabilityMaxList;
                    if (this.AltimetryLocalReliabilityListView.Visibility != Visibility.Visible)
                    {
                        this.AltimetryLocalReliabilityListView.Visibility = Visibility.Visible;
                    }

                    if (this.AltimetryLocalReliabilityMessageContainer.Visibility != Visibility.Visible)
                    {
                        this.AltimetryLocalReliabilityMessageContainer.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryLocalReliabilityListView.Visibility = Visibility.Collapsed;
                    this.AltimetryLocalReliabilityMessageContainer.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultAltimetry.LocalReliabilityMaxList.Count > 0)
                    {
                        this.AltimetryLocalReliabilityListView.ItemsSource = this.SurveyCompensationResultAltimetry.LocalReliabilityMaxList;
                        if (this.AltimetryLocalReliabilityListView.Visibility != Visibility.Visible)
                        {
                            this.AltimetryLocalReliabilityListView.Visibility = Visibility.Visible;
                        }

                        if (this.AltimetryLocalReliabilityMessageContainer.Visibility != Visibility.Visible)
                        {
                            this.AltimetryLocalReliabilityMessageContainer.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.AltimetryLocalReliabilityListView.Visibility = Visibility.Collapsed;
                        this.AltimetryLocalReliabilityMessageContainer.Visibility = Visibility.Collapsed;
                    }
                }

                // Height coordinate precision: as with planimetry, only the list view is toggled,
                // with no message container.
                if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryCoordinatesPrecisionListView.ItemsSource = this.SurveyCompensationResultAltimetry.CoordPrecisionMaxList;
                    if (this.AltimetryCoordinatesPrecisionListView.Visibility != Visibility.Visible)
                    {
                        this.AltimetryCoordinatesPrecisionListView.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryCoordinatesPrecisionListView.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultAltimetry.CoordPrecisionMaxList.Count > 0)
                    {
                        this.AltimetryCoordinatesPrecisionListView.ItemsSource = this.SurveyCompensationResultAltimetry.CoordPrecisionMaxList;
                        if (this.AltimetryCoordinatesPrecisionListView.Visibility != Visibility.Visible)
                        {
                            this.AltimetryCoordinatesPrecisionListView.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.AltimetryCoordinatesPrecisionListView.Visibility = Visibility.Collapsed;
                    }
                }

                // Height coordinate reliability, the last of the four indicators handled for the
                // altimetry tab.
                if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryCoordinatesReliabilityListView.ItemsSource = this.SurveyCompensationResultAltimetry.CoordReliabilityMaxList;
                    if (this.AltimetryCoordinatesReliabilityListView.Visibility != Visibility.Visible)
                    {
                        this.AltimetryCoordinatesReliabilityListView.Visibility = Visibility.Visible;
                    }
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryCoordinatesReliabilityListView.Visibility = Visibility.Collapsed;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    if (this.SurveyCompensationResultAltimetry.CoordReliabilityMaxList.Count > 0)
                    {
                        this.AltimetryCoordinatesReliabilityListView.ItemsSource = this.SurveyCompensationResultAltimetry.CoordReliabilityMaxList;
                        if (this.AltimetryCoordinatesReliabilityListView.Visibility != Visibility.Visible)
                        {
                            this.AltimetryCoordinatesReliabilityListView.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.AltimetryCoordinatesReliabilityListView.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the status text and icon of each indicator for one network: planimetry when the
        /// argument is true, altimetry otherwise. It does nothing if the project has no result for
        /// that network. A met criterion gives the success text and icon, a missed one the failure
        /// text and error icon, and no measurements found gives a "not possible" text with a
        /// warning icon. The chi-square test has only the met and missed cases. Any other status
        /// leaves the previous text and icon in place.
        /// </summary>
        private void SetIndicatorsStatus(bool setPlanimetryIndicatorsStatus)
        {
            // The null check here is on the project's result, unlike SetListViewSource, which
            // checks the result object loaded into the page.
            if (setPlanimetryIndicatorsStatus && this.SurveyCalculationProject.CompensationResultPlanimetry != null)
            {
                // Chi-square test: only two outcomes are mapped, so a "no measurements" status
                // keeps whatever the text block already showed.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.Chi2Test
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.ChiSquareTestMessageTextBlock.Text = Properties.Resources.ChiSquareTestSuccessful;
                    this.ChiSquareTestStatusIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.Chi2Test
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.ChiSquareTestMessageTextBlock.Text = Properties.Resources.ChiSquareTestNotSuccessful;
                    this.ChiSquareTestStatusIconImage.Source = WPFIcons.Error16 as ImageSource;
                }

                // Normalized residuals: on a missed criterion, four help lines are filled in
                // addition to the main message. The message container shown by SetListViewSource
                // displays them.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.NormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiSuccessful;
                    this.NormalizedResidualsIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    // The help texts are set only on this path. On a later met result they keep
                    // their old values, but SetListViewSource collapses their container then.
                    this.NormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiNotSuccessful;
                    this.NormalizedResidualsHelpMessage1TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp1;
                    this.NormalizedResidualsHelpMessage2TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp2;
                    this.NormalizedResidualsHelpMessage3TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp3;
                    this.NormalizedResidualsHelpMessage4TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp4;

                    this.NormalizedResidualsIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    // No measurements found gives a warning icon rather than an error, since the
                    // test could not be run at all.
                    this.NormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiNotPossible;
                    this.NormalizedResidualsIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                // Local reliability uses two help lines on a missed criterion, with the same
                // success, error and warning mapping.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.LocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiSuccessful;
                    this.LocalReliabilityIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.LocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiNotSuccessful;
                    this.LocalReliabilityHelpMessage1TextBlock.Text = Properties.Resources.ZiNotSuccessfulHelp1;
                    this.LocalReliabilityHelpMessage2TextBlock.Text = Properties.Resources.ZiNotSuccessfulHelp2;

                    this.LocalReliabilityIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.LocalReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    this.LocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiNotPossible;
                    this.LocalReliabilityIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                // Coordinate precision has no help lines; each outcome maps to one message and one
                // icon.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.CoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisSuccessful;
                    this.CoordinatesPrecisionIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.CoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisNotSuccessful;
                    this.CoordinatesPrecisionIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    this.CoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisNotPossible;
                    this.CoordinatesPrecisionIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                // Coordinate reliability adds a composed message for the no-measurements case
                // below.
                if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.CoorinatesReliabilityMessageTextBlock.Text = Properties.Resources.LengthReliabilityRectangleSuccessful;
                    this.CoordinatesReliabilityIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.CoorinatesReliabilityMessageTextBlock.Text = Properties.Resources.LengthReliabilityRectangleNotSuccessful;
                    this.CoordinatesReliabilityIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    // The message is built from two independent conditions. Starting from null
                    // means that when neither applies, the text block is not updated at all. Only
                    // the warning icon is set.
                    string reliabilityRectangleMessage = null;
                    // The no-tolerance text comes first, followed by a line break, so a second
                    // reason can be appended on its own line.
                    if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliabilityNoTolerance)
                    {
                         reliabilityRectangleMessage = Properties.Resources.LengthReliabilityRectangleNotPossible + Environment.NewLine;
                    }
                    // Concatenating onto null gives an empty start, so the infinite reason works
                    // alone as well. With both flags set, the result is the no-tolerance text, a
                    // newline, the infinite text and a newline.
                    if (this.SurveyCalculationProject.CompensationResultPlanimetry.CoordReliabilityInfinite)
                    {
                        reliabilityRectangleMessage = reliabilityRectangleMessage + Properties.Resources.LengthReliabilityRectangleNotPossible2 + Environment.NewLine;
                    }
                    // The trailing newline is removed before display. For example, with only the
                    // infinite flag set, the infinite text plus a newline shrinks back to just
                    // that text. The length check ensures there is something left after removing
                    // the newline.
                    if (!string.IsNullOrEmpty(reliabilityRectangleMessage) && reliabilityRectangleMessage.Length > Environment.NewLine.Length)
                    {
                        //remove last new line
                        this.CoorinatesReliabilityMessageTextBlock.Text = reliabilityRectangleMessage.Substring(0, reliabilityRectangleMessage.Length-Environment.NewLine.Length);
                    }
                    this.CoordinatesReliabilityIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }
            }
            else if (!setPlanimetryIndicatorsStatus && this.SurveyCalculationProject.CompensationResultAltimetry != null)
            {
                // Altimetry branch: the same message and icon mapping, applied to the height tab's
                // text blocks and icons.
                if (this.SurveyCalculationProject.CompensationResultAltimetry.Chi2Test
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryChiSquareTestMessageTextBlock.Text = Properties.Resources.ChiSquareTestSuccessful;
                    this.AltimetryChiSquareTestStatusIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.Chi2Test
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryChiSquareTestMessageTextBlock.Text = Properties.Resources.ChiSquareTestNotSuccessful;
                    this.AltimetryChiSquareTestStatusIconImage.Source = WPFIcons.Error16 as ImageSource;
                }

                if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryNormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiSuccessful;
                    this.AltimetryNormalizedResidualsIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryNormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiNotSuccessful;
                    this.AltimetryNormalizedResidualsHelpMessage1TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp1;
                    this.AltimetryNormalizedResidualsHelpMessage2TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp2;
                    this.AltimetryNormalizedResidualsHelpMessage3TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp3;
                    this.AltimetryNormalizedResidualsHelpMessage4TextBlock.Text = Properties.Resources.WiNotSuccessfulHelp4;

                    this.AltimetryNormalizedResidualsIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.NormalizedResidual
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    this.AltimetryNormalizedResidualsMessageTextBlock.Text = Properties.Resources.WiNotPossible;
                    this.AltimetryNormalizedResidualsIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryLocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiSuccessful;
                    this.AltimetryLocalReliabilityIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryLocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiNotSuccessful;
                    this.AltimetryLocalReliabilityHelpMessage1TextBlock.Text = Properties.Resources.ZiNotSuccessfulHelp1;
                    this.AltimetryLocalReliabilityHelpMessage2TextBlock.Text = Properties.Resources.ZiNotSuccessfulHelp2;

                    this.AltimetryLocalReliabilityIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.LocalReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    this.AltimetryLocalReliabilityMessageTextBlock.Text = Properties.Resources.ZiNotPossible;
                    this.AltimetryLocalReliabilityIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryCoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisSuccessful;
                    this.AltimetryCoordinatesPrecisionIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryCoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisNotSuccessful;
                    this.AltimetryCoordinatesPrecisionIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordPrecision
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    this.AltimetryCoordinatesPrecisionMessageTextBlock.Text = Properties.Resources.ErrorEllipseAxisNotPossible;
                    this.AltimetryCoordinatesPrecisionIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }

                if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionNotMissed))
                {
                    this.AltimetryCoorinatesReliabilityMessageTextBlock.Text = Properties.Resources.LengthReliabilityRectangleSuccessful;
                    this.AltimetryCoordinatesReliabilityIconImage.Source = WPFIcons.Success16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.SpecifiedCriterionMissed))
                {
                    this.AltimetryCoorinatesReliabilityMessageTextBlock.Text = Properties.Resources.LengthReliabilityRectangleNotSuccessful;
                    this.AltimetryCoordinatesReliabilityIconImage.Source = WPFIcons.Error16 as ImageSource;
                }
                else if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliability
                    .Equals(SurveyCompensationResult.NoMeasurementsFound))
                {
                    // Same null-started composition as the planimetry branch: the text is left
                    // unchanged when neither flag is set, and the trailing newline is stripped
                    // otherwise.
                    string reliabilityRectangleMessage = null;
                    if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliabilityNoTolerance)
                    {
                        reliabilityRectangleMessage = Properties.Resources.LengthReliabilityRectangleNotPossible + Environment.NewLine;
                    }
                    if (this.SurveyCalculationProject.CompensationResultAltimetry.CoordReliabilityInfinite)
                    {
                        reliabilityRectangleMessage = reliabilityRectangleMessage + Properties.Resources.LengthReliabilityRectangleNotPossible2 + Environment.NewLine;
                    }
                    // The trailing newline is dropped only when the message is longer than one
                    // newline, so the displayed text never ends on an empty line.
                    if (!string.IsNullOrEmpty(reliabilityRectangleMessage) && reliabilityRectangleMessage.Length > Environment.NewLine.Length)
                    {
                        //remove last new line
                        this.AltimetryCoorinatesReliabilityMessageTextBlock.Text = reliabilityRectangleMessage.Substring(0, reliabilityRectangleMessage.Length - Environment.NewLine.Length);
                    }
                    this.AltimetryCoordinatesReliabilityIconImage.Source = WPFIcons.Warning16 as ImageSource;
                }
            }
        }

        /// <summary>
        /// Shows the warning section and hides the information box. ChangeInformationVisibility
        /// then keeps the information box hidden until HideWarningGroupBox runs.
        /// </summary>
        private void ShowWarningGroupBox()
        {
            // Assignments happen only on a real change, matching the guard style used elsewhere on
            // this page.
            if (this.warningSection.Visibility != Visibility.Visible)
            {
                this.warningSection.Visibility = Visibility.Visible;
            }

            // The information box is collapsed so that only the warning is shown while a compute
            // failure is reported.
            if (this.GroupBoxInformation.Visibility == Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only collapses the warning. The information box comes back through
        /// ChangeInformationVisibility, not here.
        /// </summary>
        private void HideWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Collapsed)
            {
                this.warningSection.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Runs the planimetry indicator job under a modal status form and records whether it
        /// failed. ShowDialog blocks until the job ends, so callers can read
        /// planimetryComputeIndicatorsFailed right after this returns. Data errors are shown to the
        /// user and turned into the failed flag; any other wrapped error is rethrown to the caller.
        /// </summary>
        private void StartPlanimetryComputeIndicatorsBackgroundJob()
        {
            // The flag is reset before each run, so it describes only the run that follows.
            this.planimetryComputeIndicatorsFailed = false;

            // The job delegate is PlanimetryComputeIndicatorsBackgroundJob, which loads the
            // planimetry result into the page.
            BackgroundJob<object> backgroundJob = new BackgroundJob<object>(this.PlanimetryComputeIndicatorsBackgroundJob);
            // A continuous form shows a running status without a measured progress value while the
            // job executes.
            StatusForm<object> statusForm = StatusForm<object>.CreateContinuousForm(backgroundJob);

            // The user cannot cancel this run. Setting AbortThreadOnCancel still defines how a
            // cancel would be handled by the status form.
            statusForm.CancelButtonEnabled = false;
            statusForm.AbortThreadOnCancel = true;

            try
            {
                // Exceptions thrown by the job reach this point wrapped in a StatusFormException,
                // with the original error as its inner exception.
                statusForm.ShowDialog();
            }
            catch (StatusFormException sfex)
            {
                // A missing adjustment is reported with the planimetry error caption, and the tab
                // is then not filled by the callers.
                if (sfex.InnerException != null
                    && sfex.InnerException is NoCompensationDoneException)
                {
                    ExceptionHandlingManager.ShowDataDialog(sfex.InnerException,
                                                            Properties.Resources.ErrorCalculatingPlanimetryIndicators);

                    // The flag is cleared at the start of each run, so it only reflects the
                    // outcome of the latest computation.
                    this.planimetryComputeIndicatorsFailed = true;
                }
                else if (sfex.InnerException != null
                    && sfex.InnerException is SurveyDataException)
                {
                    // A survey data error while reading the result is handled the same way: a
                    // dialog is shown and the run is marked failed.
                    ExceptionHandlingManager.ShowDataDialog(sfex.InnerException,
                                                            Properties.Resources.ErrorCalculatingPlanimetryIndicators);

                    this.planimetryComputeIndicatorsFailed = true;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Altimetry counterpart of StartPlanimetryComputeIndicatorsBackgroundJob: it runs the
        /// height result job under a non-cancellable status form and maps
        /// NoCompensationDoneException and SurveyDataException to the altimetry failed flag. Any
        /// other error is rethrown.
        /// </summary>
        private void StartAltimetryComputeIndicatorsBackgroundJob()
        {
            // Cleared first so that the tab focus and Loaded paths see only the outcome of this
            // run.
            this.altimetryComputeIndicatorsFailed = false;

            BackgroundJob<object> backgroundJob = new BackgroundJob<object>(this.AltimetryComputeIndicatorsBackgroundJob);
            StatusForm<object> statusForm = StatusForm<object>.CreateContinuousForm(backgroundJob);

            statusForm.CancelButtonEnabled = false;
            statusForm.AbortThreadOnCancel = true;

            try
            {
                statusForm.ShowDialog();
            }
            catch (StatusFormException sfex)
            {
                if (sfex.InnerException != null
                    && sfex.InnerException is NoCompensationDoneException)
                {
                    ExceptionHandlingManager.ShowDataDialog(sfex.InnerException,
                                                            Properties.Resources.ErrorCalculatingAltimetryIndicators);
                    // Marks the height tab as not fillable until a later run succeeds.
                    this.altimetryComputeIndicatorsFailed = true;
                }
                else if (sfex.InnerException != null
                    && sfex.InnerException is SurveyDataException)
                {
                    ExceptionHandlingManager.ShowDataDialog(sfex.InnerException,
                                                            Properties.Resources.ErrorCalculatingAltimetryIndicators);

                    this.altimetryComputeIndicatorsFailed = true;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Configures each result grid view that exists: first its stored custom setting with
        /// column unit types, then its column bindings. A grid view absent from the visual tree is
        /// skipped.
        /// </summary>
        private void InitializeGridViews()
        {
            // The binding initialization runs after the setup method has assigned the grid's
            // custom setting.
            if (this.NormalizedResidualsGridView != null)
            {
                SetupPlanimetryNormalizedResidualsGridView();
                // When SurveyApplication is null, the setup call above assigns nothing, and the
                // binding is initialized without a stored setting.
                this.NormalizedResidualsGridView.InitializeGridViewColumnBinding();
            }

            if (this.LocalReliabilityGridView != null)
            {
                SetupPlanimetryLocalReliabilityGridView();
                this.LocalReliabilityGridView.InitializeGridViewColumnBinding();
            }

            if (this.CoordinatePrecisionGridView != null)
            {
                SetupPlanimetryCoordinatePrecisionGridView();
                this.CoordinatePrecisionGridView.InitializeGridViewColumnBinding();
            }

            if (this.CoordinateReliabilityGridView != null)
            {
                SetupPlanimetryCoordinateReliabilityGridView();
                this.CoordinateReliabilityGridView.InitializeGridViewColumnBinding();
            }

            if (this.AltimetryNormalizedResidualsGridView != null)
            {
                SetupAltimetryNormalizedResidualsGridView();
                this.AltimetryNormalizedResidualsGridView.InitializeGridViewColumnBinding();
            }

            if (this.AltimetryLocalReliabilityGridView != null)
            {
                SetupAltimetryLocalReliabilityGridView();
                this.AltimetryLocalReliabilityGridView.InitializeGridViewColumnBinding();
            }

            if (this.AltimetryCoordinatePrecisionGridView != null)
            {
                SetupAltimetryCoordinatePrecisionGridView();
                this.AltimetryCoordinatePrecisionGridView.InitializeGridViewColumnBinding();
            }

            if (this.AltimetryCoordinateReliabilityGridView != null)
            {
                SetupAltimetryCoordinateReliabilityGridView();
                this.AltimetryCoordinateReliabilityGridView.InitializeGridViewColumnBinding();
            }
        }

        /// <summary>
        /// Loads the stored custom setting for the planimetry normalized residuals grid and marks
        /// which column carries a value with a unit. Only the residual column is a Factor; the
        /// point, measure type and link columns are NotSet.
        /// </summary>
        private void SetupPlanimetryNormalizedResidualsGridView()
        {
            // Without an application there is no settings store, so the grid keeps its default
            // setting.
            if (this.SurveyApplication != null)
            {
                // The setting is looked up by the grid's enum key together with the grid view
                // itself.
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableWiPlanimetryView, this.NormalizedResidualsGridView);

                // Unit types are stored by column position. IndexOf finds each column's current
                // position in the Columns collection, so the mapping follows the columns as the
                // XAML declares them.
                dataGridCustomSetting.ColumnUnitType[this.NormalizedResidualsGridView.Columns.IndexOf(this.NormalizedResidualsStandpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.NormalizedResidualsGridView.Columns.IndexOf(this.NormalizedResidualsTargetpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.NormalizedResidualsGridView.Columns.IndexOf(this.NormalizedResidualsMeasureTypeGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The normalized residual value is formatted as a Factor, the only unit-bearing
                // column in this grid.
                dataGridCustomSetting.ColumnUnitType[this.NormalizedResidualsGridView.Columns.IndexOf(this.NormalizedResidualsWiGridViewColumn)] =
                    GridColumnUnitType.Factor;
                dataGridCustomSetting.ColumnUnitType[this.NormalizedResidualsGridView.Columns.IndexOf(this.NormalizedResidualsShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                // The configured setting is attached to the grid view; InitializeGridViews then
                // initializes the column bindings.
                this.NormalizedResidualsGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Same pattern for the planimetry local reliability grid, where the reliability column is
        /// typed as a RightAngle.
        /// </summary>
        private void SetupPlanimetryLocalReliabilityGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableZiPlanimetryView, this.LocalReliabilityGridView);

                dataGridCustomSetting.ColumnUnitType[this.LocalReliabilityGridView.Columns.IndexOf(this.LocalReliabilityStandpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.LocalReliabilityGridView.Columns.IndexOf(this.LocalReliabilityTargetpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.LocalReliabilityGridView.Columns.IndexOf(this.LocalReliabilityMeasureTypeGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The local reliability value uses the RightAngle unit type, in contrast to the
                // Factor used for normalized residuals.
                dataGridCustomSetting.ColumnUnitType[this.LocalReliabilityGridView.Columns.IndexOf(this.LocalReliabilityZiGridViewColumn)] =
                    GridColumnUnitType.RightAngle;
                dataGridCustomSetting.ColumnUnitType[this.LocalReliabilityGridView.Columns.IndexOf(this.LocalReliabilityShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                this.LocalReliabilityGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Planimetry coordinate precision grid: identifier and link columns are NotSet, and the
        /// value column is a Distance.
        /// </summary>
        private void SetupPlanimetryCoordinatePrecisionGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableErrorEllipseAxisView, this.CoordinatePrecisionGridView);

                dataGridCustomSetting.ColumnUnitType[this.CoordinatePrecisionGridView.Columns.IndexOf(this.CoordinatesPrecisionIdentifierGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The precision value is typed as a Distance.
                dataGridCustomSetting.ColumnUnitType[this.CoordinatePrecisionGridView.Columns.IndexOf(this.CoordinatesPrecisionEMAGridViewColumn)] =
                    GridColumnUnitType.Distance;
                dataGridCustomSetting.ColumnUnitType[this.CoordinatePrecisionGridView.Columns.IndexOf(this.CoordinatesPrecisionShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                this.CoordinatePrecisionGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Planimetry coordinate reliability grid, configured like the precision grid with a single
        /// Distance column.
        /// </summary>
        private void SetupPlanimetryCoordinateReliabilityGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableReliabilityRectangleView, this.CoordinateReliabilityGridView);

                dataGridCustomSetting.ColumnUnitType[this.CoordinateReliabilityGridView.Columns.IndexOf(this.CoordinatesReliabilityIdentifierGridViewColumn)]
                    = GridColumnUnitType.NotSet;
                // The reliability value column is the only Distance column here.
                dataGridCustomSetting.ColumnUnitType[this.CoordinateReliabilityGridView.Columns.IndexOf(this.CoordinatesReliabilityNAGridViewColumn)] =
                    GridColumnUnitType.Distance;
                dataGridCustomSetting.ColumnUnitType[this.CoordinateReliabilityGridView.Columns.IndexOf(this.CoordinatesReliabilityShowLinkGridViewColumn)]
                    = GridColumnUnitType.NotSet;

                this.CoordinateReliabilityGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Altimetry normalized residuals grid, with the same column layout and unit types as the
        /// planimetry one but its own stored setting key.
        /// </summary>
        private void SetupAltimetryNormalizedResidualsGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableWiAltimetryView, this.AltimetryNormalizedResidualsGridView);

                dataGridCustomSetting.ColumnUnitType[this.AltimetryNormalizedResidualsGridView.Columns.IndexOf(this.AltimetryNormalizedResidualsStandpointGridViewColumn)]
                    = GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryNormalizedResidualsGridView.Columns.IndexOf(this.AltimetryNormalizedResidualsTargetpointGridViewColumn)]
                    = GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryNormalizedResidualsGridView.Columns.IndexOf(this.AltimetryNormalizedResidualsMeasureTypeGridViewColumn)]
                    = GridColumnUnitType.NotSet;
                // As on the planimetry side, the residual value is the Factor column.
                dataGridCustomSetting.ColumnUnitType[this.AltimetryNormalizedResidualsGridView.Columns.IndexOf(this.AltimetryNormalizedResidualsWiGridViewColumn)] =
                    GridColumnUnitType.Factor;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryNormalizedResidualsGridView.Columns.IndexOf(this.AltimetryNormalizedResidualsShowLinkGridViewColumn)]
                    = GridColumnUnitType.NotSet;

                this.AltimetryNormalizedResidualsGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Altimetry local reliability grid, keyed separately from the planimetry grid so each
        /// keeps its own stored layout.
        /// </summary>
        private void SetupAltimetryLocalReliabilityGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableZiAltimetryView, this.AltimetryLocalReliabilityGridView);

                dataGridCustomSetting.ColumnUnitType[this.AltimetryLocalReliabilityGridView.Columns.IndexOf(this.AltimetryLocalReliabilityStandpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryLocalReliabilityGridView.Columns.IndexOf(this.AltimetryLocalReliabilityTargetpointGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryLocalReliabilityGridView.Columns.IndexOf(this.AltimetryLocalReliabilityMeasureTypeGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The reliability value again uses RightAngle.
                dataGridCustomSetting.ColumnUnitType[this.AltimetryLocalReliabilityGridView.Columns.IndexOf(this.AltimetryLocalReliabilityZiGridViewColumn)] =
                    GridColumnUnitType.RightAngle;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryLocalReliabilityGridView.Columns.IndexOf(this.AltimetryLocalReliabilityShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                this.AltimetryLocalReliabilityGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Altimetry coordinate precision grid, whose value column is formatted as a Distance.
        /// </summary>
        private void SetupAltimetryCoordinatePrecisionGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableErrorEllipseAxisHAltimetryView, this.AltimetryCoordinatePrecisionGridView);

                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinatePrecisionGridView.Columns.IndexOf(this.AltimetryCoordinatesPrecisionIdentifierGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The height precision value column is typed as a Distance.
                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinatePrecisionGridView.Columns.IndexOf(this.AltimetryCoordinatesPrecisionEMHGridViewColumn)] =
                    GridColumnUnitType.Distance;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinatePrecisionGridView.Columns.IndexOf(this.AltimetryCoordinatesPrecisionShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                this.AltimetryCoordinatePrecisionGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Altimetry coordinate reliability grid, the last of the eight set up by
        /// InitializeGridViews.
        /// </summary>
        private void SetupAltimetryCoordinateReliabilityGridView()
        {
            if (this.SurveyApplication != null)
            {
                DataGridCustomSetting dataGridCustomSetting = this.SurveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(
                    (int)UsedDataGrid.TBSurveyWizardComputeTableReliabilityRectangleHAltimetryView, this.AltimetryCoordinateReliabilityGridView);

                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinateReliabilityGridView.Columns.IndexOf(this.AltimetryCoordinatesReliabilityIdentifierGridViewColumn)] =
                    GridColumnUnitType.NotSet;
                // The height reliability value column is typed as a Distance.
                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinateReliabilityGridView.Columns.IndexOf(this.AltimetryCoordinatesReliabilityNHGridViewColumn)] =
                    GridColumnUnitType.Distance;
                dataGridCustomSetting.ColumnUnitType[this.AltimetryCoordinateReliabilityGridView.Columns.IndexOf(this.AltimetryCoordinatesReliabilityShowLinkGridViewColumn)] =
                    GridColumnUnitType.NotSet;

                this.AltimetryCoordinateReliabilityGridView.GridViewCustomSetting = dataGridCustomSetting;
            }
        }

        #endregion

        //------------------------------------------------------------------------------

        #region Event Handling
        #region Overrides

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            // The base handler runs first and is followed by this page's own work.
            base.OnTaskBtnClicked(sender, e);

            // The information box is hidden before the computation starts.
            this.GroupBoxInformation.Visibility = Visibility.Collapsed;

            // The adjustment runs in ComputeCompensationBackgroundJob under a modal status form,
            // which blocks until the job ends or is cancelled.
            BackgroundJob<object> backgroundJob = new BackgroundJob<object>(this.ComputeCompensationBackgroundJob);
            var statusForm = StatusForm<object>.CreateContinuousForm(backgroundJob);

            // Unlike the indicator runs, the adjustment can be cancelled. The resulting thread
            // abort is turned into a WizardStepAbortException by the job.
            statusForm.CancelButtonEnabled = true;
            statusForm.AbortThreadOnCancel = true;

            try
            {
                // Failures raised inside the job arrive as a StatusFormException carrying the
                // original exception.
                statusForm.ShowDialog();
            }
            catch (StatusFormException sfex)
            {
                // A cancelled run ends the handler quietly: no dialog is shown, no warning, and
                // the tabs are not refreshed.
                if (sfex.InnerException != null
                    && sfex.InnerException is WizardStepAbortException)
                {
                    return;
                }

                // The project is read through the application's static instance so the Changed
                // flag reflects the cached project.
                var calculationProject = SurveyApplication.Instance.DataObject.Cache.SurveyCalculationProject;
                // Data errors are handled here only when the project has no unsaved changes. In
                // every other case, including either error type while Changed is true, the
                // exception is rethrown.
                if (sfex.InnerException != null &&
                    (sfex.InnerException is SurveyDataException || sfex.InnerException is LoadingCompensationResultException) &&
                    !calculationProject.Changed)
                {
                    if (sfex.InnerException is LoadingCompensationResultException)
                    {
                        // The wrapper from the compute job holds the original SurveyDataException,
                        // so the inner exception of the inner exception is what the dialog shows.
                        ExceptionHandlingManager.ShowDataDialog(sfex.InnerException.InnerException,
                                                            Properties.Resources.ErrorCalculatingPlaniAltimetryIndicators);
                    }
                    else
                    {
                        // A survey data error from the adjustment itself is shown as the page's
                        // warning section instead of a dialog, and is logged with the project's
                        // name and FID.
                        ShowWarningGroupBox();

                        // The original exception is passed to the logger so its details are kept
                        // alongside the formatted message.
                        log4net.LogManager.GetLogger(typeof(Compute)).Warn(
                            string.Format(Properties.Resources.LogCalculateCoordinatesFailed, calculationProject.Name,
                                    calculationProject.FID), sfex.InnerException);
                    }
                    // Both handled cases return before the tabs are reset, so the previous display
                    // stays as it was.
                    return;
                }
                else
                {
                    // Unexpected errors propagate to the caller with their original stack.
                    throw;
                }
            }
            // The tabs are refreshed only when the project has reached the Compute step or a later
            // one.
            if (this.surveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Compute)
            {
                // Both flags are cleared so that the new results replace whatever the tabs showed
                // before.
                this.planimetryControlInitialized = false;
                this.altimetryControlInitialized = false;

                // Fills only the currently selected tab, and only if the compute job loaded its
                // result; the other tab is filled when it gains focus.
                EnableDisableTabItems(false);
            }
        }

        /// <summary>
        /// Runs the adjustment and, for small networks, loads the indicator results, all inside one
        /// draw burst. Both result properties are cleared first, so a network of 250 or more
        /// observations leaves its property null. A survey data error while reading results is
        /// wrapped as LoadingCompensationResultException. A thread abort from cancelling becomes
        /// WizardStepAbortException, which OnTaskBtnClicked treats as a silent stop.
        /// </summary>
        private void ComputeCompensationBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
        {
            try
            {
                // Clearing both results before the run keeps a failed or skipped read from leaving
                // an earlier result on display.
                this.SurveyCompensationResultPlanimetry = null;
                this.SurveyCompensationResultAltimetry = null;

                // The draw burst is disposed when the block ends, including when an exception
                // leaves it.
                using (MapDrawBurst drawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    progressForm.Status = Properties.Resources.WaitForCalculatingCompensation;

                    // The adjustment runs before any result is read, because the result properties
                    // belong to the adjusted project.
                    this.SurveyCalculation.CalculateCompensation();

                    // Only errors from reading the results are wrapped. An error from
                    // CalculateCompensation passes through unchanged and is reported by
                    // OnTaskBtnClicked as a warning.
                    try
                    {
                        //Pre calc results planimetry network
                        if (this.SurveyCalculationProject.NumberOfObservationsPlan < MAXNUMBER_OF_OBSERVATIONS)
                        {
                            progressForm.Status = Properties.Resources.WaitForCalculatingPlanimetryIndicators;

                            // Reading the property loads the planimetry result. This runs only
                            // when the planimetric observation count is below 250.
                            this.SurveyCompensationResultPlanimetry = this.SurveyCalculationProject.CompensationResultPlanimetry;
                        }

                        //Pre calc results h-network
                        if (this.SurveyCalculationProject.NumberOfObservationsAlt < MAXNUMBER_OF_OBSERVATIONS)
                        {
                            progressForm.Status = Properties.Resources.WaitForCalculatingAltimetryIndicators;

                            // Height results are loaded independently; a large height network does
                            // not stop the planimetry result from being read.
                            this.SurveyCompensationResultAltimetry = this.SurveyCalculationProject.CompensationResultAltimetry;
                        }
                    }
                    catch (SurveyDataException ex)
                    {
                        // Wrapping lets OnTaskBtnClicked tell a result-loading failure, shown as a
                        // dialog, from an adjustment failure, shown as a warning.
                        throw new LoadingCompensationResultException(ex);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // The status form aborts the job thread on cancel. The abort is turned into a
                // wizard-specific exception so the caller can return quietly.
                throw new WizardStepAbortException();
            }
        }

        /// <summary>
        /// On-demand planimetry indicators: runs the job and, if it succeeded, fills the tab with
        /// true so it is filled even without the automatic precompute.
        /// </summary>
        private void OnPlanimetryComputeIndicatorsClicked(object sender, RoutedEventArgs e)
        {
            this.StartPlanimetryComputeIndicatorsBackgroundJob();

            // The failed flag was set by the run that just finished, because ShowDialog blocked
            // until the job ended.
            if (!this.planimetryComputeIndicatorsFailed)
            {
                this.EnableDisableTabItems(true);
            }
        }

        /// <summary>
        /// Clears and then reloads the planimetry result inside a draw burst. If reading throws,
        /// the property stays null and the exception reaches the status form.
        /// </summary>
        private void PlanimetryComputeIndicatorsBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
        {
            // Cleared first so that a failed read does not leave a stale result that
            // SetListViewSource would display.
            this.SurveyCompensationResultPlanimetry = null;

            using (MapDrawBurst drawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
            {
                progressForm.Status = Properties.Resources.WaitForCalculatingPlanimetryIndicators;

                // Reading the project's planimetry result here performs the work that the status
                // form is waiting on.
                this.SurveyCompensationResultPlanimetry = this.SurveyCalculationProject.CompensationResultPlanimetry;
            }
        }

        /// <summary>
        /// On-demand altimetry indicators, the height counterpart of
        /// OnPlanimetryComputeIndicatorsClicked.
        /// </summary>
        private void OnAltimetryComputeIndicatorsClicked(object sender, RoutedEventArgs e)
        {
            this.StartAltimetryComputeIndicatorsBackgroundJob();

            if (!this.altimetryComputeIndicatorsFailed)
            {
                this.EnableDisableTabItems(true);
            }
        }

        /// <summary>
        /// Altimetry counterpart of PlanimetryComputeIndicatorsBackgroundJob: it clears the height
        /// result and reloads it under a draw burst.
        /// </summary>
        private void AltimetryComputeIndicatorsBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
        {
            this.SurveyCompensationResultAltimetry = null;

            using (MapDrawBurst drawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
            {
                progressForm.Status = Properties.Resources.WaitForCalculatingAltimetryIndicators;

                this.SurveyCompensationResultAltimetry = this.SurveyCalculationProject.CompensationResultAltimetry;
            }
        }

        /// <summary>
        /// Automatically computes and shows planimetry indicators when the tab's panel loads. This
        /// happens only if planimetry is calculated, the project is at or past Compute, the tab is
        /// not yet filled and the network has fewer than 250 observations. Errors not caught
        /// locally are shown in the generic exception dialog instead of escaping the Loaded event.
        /// </summary>
        private void OnMainPlanimetryStackPanelLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every condition must hold. For example, a project at the Compute step with 300
                // planimetric observations skips this block and waits for the on-demand handler.
                if (this.SurveyCalculationProject != null
                    && surveyCalculationProject.CalculatePlanimetry
                    && this.surveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Compute
                    && !this.planimetryControlInitialized
                    && surveyCalculationProject.NumberOfObservationsPlan < MAXNUMBER_OF_OBSERVATIONS)
                {
                    try
                    {
                        // This runs even if the compute job already loaded the result. The job
                        // clears and reloads it before the tab is filled.
                        this.StartPlanimetryComputeIndicatorsBackgroundJob();

                    }
                    catch (NoCompensationDoneException ex)
                    {
                        // These exception types are reported in a warning message box, and the tab
                        // is not filled.
                        MessageBox.Show(ex.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    catch (LoadLayerObjectsException ex)
                    {
                        MessageBox.Show(ex.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    // The tab is filled only when the run just made did not set the failed flag.
                    if (!planimetryComputeIndicatorsFailed)
                    {
                        this.EnableDisableTabItems(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch-all keeps an error in a Loaded handler from reaching the WPF event
                // loop.
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Height counterpart of OnMainPlanimetryStackPanelLoaded, gated on CalculateHeights and
        /// the height observation count instead.
        /// </summary>
        private void OnMainAltimetryStackPanelLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same five conditions as the planimetry handler, using the altimetry flag and
                // observation count.
                if (this.SurveyCalculationProject != null
                    && surveyCalculationProject.CalculateHeights
                    && this.surveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Compute
                    && !this.altimetryControlInitialized
                    && surveyCalculationProject.NumberOfObservationsAlt < MAXNUMBER_OF_OBSERVATIONS)
                {
                    try
                    {
                        this.StartAltimetryComputeIndicatorsBackgroundJob();
                    }
                    catch (NoCompensationDoneException ex)
                    {
                        MessageBox.Show(ex.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                    catch (LoadLayerObjectsException ex)
                    {
                        MessageBox.Show(ex.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    if (!altimetryComputeIndicatorsFailed)
                    {
                        this.EnableDisableTabItems(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the measurement dialog through the application command. Any error is shown in the
        /// generic exception dialog, as in every click handler below.
        /// </summary>
        private void OnPlanimetryShowMeasurementClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenMeasurementDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the result dialog on its planimetry tab without highlighting any element.
        /// </summary>
        private void OnPlanimetryNormalizedResidualClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing null highlights means the result dialog opens without a preselection.
                this.OpenResultDialog((int)TabItems.TabItemPlanimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnPlanimetryLocalReliabilityClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenResultDialog((int)TabItems.TabItemPlanimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the result dialog on the tab indexed by TabItemAltimetry, again with no elements
        /// highlighted.
        /// </summary>
        private void OnPlanimetryAnalyzeErrorEllipseAxisClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The tab is chosen by the integer value of the TabItems member passed to
                // DialogContentSelector.
                this.OpenResultDialog((int)TabItems.TabItemAltimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the field code list manager, preselecting the current project's list when a survey
        /// project exists.
        /// </summary>
        private void OnManageFieldCodeListClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenFieldCodeListManagerDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the result dialog on the TabItemAltimetry tab without highlights.
        /// </summary>
        private void OnPlanimetryReliabilityRectangleClicked(object sender, RoutedEventArgs e)
        {
            try
            {

                this.OpenResultDialog((int)TabItems.TabItemAltimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// The height tab's measurement link opens the same measurement dialog as the planimetry
        /// tab.
        /// </summary>
        private void OnAltimetryShowMeasurementClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenMeasurementDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnAltimetryNormalizedResidualClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenResultDialog((int)TabItems.TabItemPlanimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnAltimetryLocalReliabilityClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenResultDialog((int)TabItems.TabItemPlanimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnAltimetryAnalyzeErrorEllipseAxisClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenResultDialog((int)TabItems.TabItemAltimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnAltimetryReliabilityRectangleClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OpenResultDialog((int)TabItems.TabItemAltimetry, null);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// The command is executed with no parameter and no explicit target.
        /// </summary>
        private void OpenMeasurementDialog()
        {
            // Both arguments are null: the measurement dialog gets no preselection.
            SurveyApplication.OpenMeasurementDialogCommand.Execute(null, null);
        }

        /// <summary>
        /// Wraps the tab index and the optional element list in a DialogContentSelector, the
        /// parameter the result dialog command receives.
        /// </summary>
        private void OpenResultDialog(int tabItemIndex, List<long> elementsToHighlight)
        {
            // A null highlight list is passed through unchanged.
            var dialogContentSelector = new DialogContentSelector(tabItemIndex, elementsToHighlight);

            SurveyApplication.OpenResultDialogCommand.Execute(dialogContentSelector, null);
        }

        /// <summary>
        /// With no survey project in the cache, the command runs with a null selector and so no
        /// field code list is preselected.
        /// </summary>
        private void OpenFieldCodeListManagerDialog()
        {
            // Stays null unless a survey project is loaded.
            DialogContentSelector dialogContentSelector = null;

            // The current project's field code list FID is handed to the manager's tab so that
            // list is the one shown.
            if (this.SurveyApplication.DataObject.Cache.SurveyProject != null)
            {
                long fidCurrentFieldCode = this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeListFID;
                dialogContentSelector = new DialogContentSelector((int)TabItems.TabItemFieldCodeManager, fidCurrentFieldCode);
            }

            // Executed even when the selector is null, so the manager still opens.
            SurveyApplication.OpenFieldCodeManagerCommand.Execute(dialogContentSelector, null);
        }

        /// <summary>
        /// Tries to fill the planimetry tab each time focus enters it, unless the latest planimetry
        /// indicator run failed. EnableDisableTabItems itself skips work once the tab has been
        /// filled.
        /// </summary>
        private void TabItemPlanimetry_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // After a failed run the tab is left unfilled, so focus alone never retries. The
                // user must start the computation again.
                if (!this.planimetryComputeIndicatorsFailed)
                {
                    this.EnableDisableTabItems(false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Height counterpart of TabItemPlanimetry_GotFocus, blocked by the altimetry failed flag.
        /// </summary>
        private void TabItemAltimetry_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.altimetryComputeIndicatorsFailed)
                {
                    this.EnableDisableTabItems(false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Handles the format command by finding the list view that contains the command's source
        /// and opening its formatting dialog. Nothing happens if there is no list view, or if its
        /// view is not a FormattingGridView.
        /// </summary>
        private void OnOpenFormatDialogCommand(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // The original source is the element the command came from, so walking up the
                // visual tree reaches the list view that owns it.
                var listView = FormattingGridView.GetListViewFromVisualTree((DependencyObject)args.OriginalSource);

                if (listView != null)
                {
                    // Only formatting grid views support the dialog; other views are ignored.
                    var formattingGridView = listView.View as FormattingGridView;

                    if (formattingGridView != null)
                    {
                        formattingGridView.OpenFormatDialog(args);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Opens the result dialog for a clicked result row and highlights that row's element.
        /// Measurement rows open the planimetry tab with their measure element FID, and
        /// distribution rows open the altimetry tab with their calculation point FID. Any other
        /// content does nothing.
        /// </summary>
        private void OnOpenResultDialogCommand(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // The command parameter is expected to be the row's ContentPresenter; any other
                // parameter is ignored.
                var contentPresenter = args.Parameter as ContentPresenter;

                if (contentPresenter != null)
                {
                    // A new list is created on each call, so at most one element is highlighted
                    // per invocation.
                    var elementsToHighlight = new List<long>();

                    // The content's type, not the list it came from, decides which tab opens.
                    if (contentPresenter.Content is SurveyMeasureBaseElement)
                    {
                        var surveyMaxMeasureElement = contentPresenter.Content as SurveyMeasureBaseElement;
                        if (surveyMaxMeasureElement != null)
                        {
                            elementsToHighlight.Add(surveyMaxMeasureElement.FidMeasureElement);
                        }
                        // Measurement elements are shown on the TabItemPlanimetry tab.
                        OpenResultDialog((int)TabItems.TabItemPlanimetry, elementsToHighlight);
                    }
                    else if (contentPresenter.Content is SurveyDistribution)
                    {
                        var surveyMaxAreaElement = contentPresenter.Content as SurveyDistribution;
                        if (surveyMaxAreaElement != null)
                        {
                            elementsToHighlight.Add(surveyMaxAreaElement.FIDCalculationPoint);
                        }
                        // Distribution elements are shown on the TabItemAltimetry tab, keyed by
                        // their calculation point.
                        OpenResultDialog((int)TabItems.TabItemAltimetry, elementsToHighlight);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Gives a list view keyboard focus when it is right-clicked, before the click is processed
        /// further.
        /// </summary>
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var listView = sender as ListView;
                if (listView != null)
                {
                    // Focusing the list view makes it the focused element when commands from its
                    // context menu are routed, for example the format command handled above.
                    listView.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        #endregion
        #endregion Even Handling

        //------------------------------------------------------------------------------
    }
}
