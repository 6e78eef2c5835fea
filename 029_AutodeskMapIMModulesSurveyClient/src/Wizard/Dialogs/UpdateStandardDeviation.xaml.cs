/*
 * Builds and runs a dialog for changing the standard deviations used by the current survey
 * calculation project. The constructor creates a collection of editable items from the shared
 * application's connection, calculation project and instruments. It adds one group box per item,
 * choosing the box by the item's type and binding the item as its DataContext. When the window
 * loads, the validation mediator runs. The update button validates the input, passes the project's
 * sessions and the items to the update logic inside a draw burst, resets the project to its
 * identical-point step, moves or refreshes the wizard page, saves and closes.
 */
using System;
# region Imports

using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;

#endregion

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for UpdateStandardDeviation.xaml
    /// </summary>
    internal partial class UpdateStandardDeviation
    {
        #region Private Fields

        private const string FileNameTachymeter = "UpdateStandardDeviationTachymeter.xaml";
        private const string FileNameTransformationGPS = "UpdateStandardDeviationTransformationGPS.xaml";
        private const string FileNameCoordinate = "UpdateStandardDeviationCoordinate.xaml";

        /// <summary>
        /// Built once in InitializeUI. It stays null when no application or cache is available, and
        /// then the update button neither updates nor closes the dialog.
        /// </summary>
        private UpdateStandardDeviations updateStandardDeviations;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateStandardDeviation()
        {
            // InitializeComponent must run first, because InitializeUI adds children to
            // MainStackPanel, which the XAML creates.
            InitializeComponent();
            InitializeUI();

            // Mediation waits for Loaded, so it runs after the window and the group boxes added
            // above have loaded.
            Loaded += OnUpdateStandardDeviationLoaded;
        }

        #endregion


        #region Private Properties

        /// <summary>
        /// Gets the survey application instance from weak singleton.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            // This is read again on every access and may be null, so each caller checks it before
            // reaching DataObject.
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initialises the user interface.
        /// </summary>
        private void InitializeUI()
        {
            // The class name is qualified so that it reaches the static icon on the
            // SurveyApplication type, not this property of the same name.
            Icon = Client.SurveyApplication.SurveyIcon;

            // With no application or cache, no items are built and the panel stays empty.
            if (SurveyApplication != null && SurveyApplication.DataObject.Cache != null)
            {
                // The items are created only when the field is unset, so a repeated call reuses
                // the same items and any values already entered.
                if (updateStandardDeviations == null)
                {
                    updateStandardDeviations = new UpdateStandardDeviations(SurveyApplication.DataObject.TBConnection,
                                                                            SurveyApplication.DataObject.Cache.
                                                                                SurveyCalculationProject,
                                                                            SurveyApplication.
                                                                                DataObject.SurveyInstrumentsLazy);
                }

                // The type checks run in order, so an item matching several gets the first box. An
                // item matching none of the three types gets no box.
                foreach (IUpdateStandardDeviationItem item in updateStandardDeviations)
                {
                    if (item is UpdateStandardDeviationTachymeter)
                    {
                        var usdTachymeter =
                            new UpdateStandardDeviationTachymeterGroupBox();

                        // Binding the item as DataContext lets the box's XAML read and write the
                        // item's values.
                        usdTachymeter.DataContext = item;

                        MainStackPanel.Children.Add(usdTachymeter);
                    }
                    else if (item is UpdateStandardDeviationTransformation)
                    {
                        var usdTransformationGPS =
                            new UpdateStandardDeviationTransformationGPSGroupBox();

                        usdTransformationGPS.DataContext = item;

                        MainStackPanel.Children.Add(usdTransformationGPS);
                    }
                    else if (item is UpdateStandardDeviationCoordinate)
                    {
                        var usdCoordinate =
                            new UpdateStandardDeviationCoordinateGroupBox();

                        usdCoordinate.DataContext = item;

                        MainStackPanel.Children.Add(usdCoordinate);
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when [update standard deviations window loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUpdateStandardDeviationLoaded(object sender, RoutedEventArgs e)
        {
            // A failure here is shown in a dialog and the window stays open.
            try
            {
                UpdateStandardDeviationValidationRuleMediator.Mediate();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Called when the update button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUpdateClicked(object sender, RoutedEventArgs args)
        {

            try
            {
                // Validation runs first. If it or any availability check fails, the handler
                // returns without closing, so the user can correct the input.
                if (UpdateStandardDeviationValidationRuleMediator.ValidateObservedControls()
                    && SurveyApplication != null
                    && SurveyApplication.DataObject.Cache != null
                    && SurveyApplication.DataObject.Cache.SurveyCalculationProject != null
                    && updateStandardDeviations != null
                    )
                {
                    // If no new value was entered, nothing is written, but the dialog still closes
                    // below.
                    if (updateStandardDeviations.IsUpdateValuesSet)
                    {
                        try
                        {
                            // The draw-burst scope is disposed when the using block ends,
                            // including when an exception leaves it.
                            using (SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                            {
                                // The project's sessions and the edited items go to the update
                                // logic, which applies the new deviations to the measurements.
                                UpdateStandardDeviationLogic.UpdateMeasureStandardDeviation(
                                    SurveyApplication.DataObject.Cache.SurveyCalculationProject.Sessions,
                                    updateStandardDeviations);

                                //Delete calculation data. After the update is done, no dependent data is usable, so force the system to recalculate previous number of steps
                                SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetToIdenticalPointStep();

                                //update content frame
                                if (SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                                    SurveyApplication.DataObject.NavigationPanel.CretateNetworkPlan
                                    ||
                                    SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                                    SurveyApplication.DataObject.NavigationPanel.DistributePoints
                                    ||
                                    SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                                    SurveyApplication.DataObject.NavigationPanel.GenerateReport
                                    )
                                {
                                    //calculation page are currently active. navigate to compute page
                                    SurveyApplication.DataObject.NavigationPanel.NavigateTo(
                                        SurveyApplication.DataObject.NavigationPanel.Compute);
                                }

                                else
                                {
                                    // Any other page is refreshed in place, so it shows the new
                                    // values.
                                    SurveyApplication.DataObject.WizardControl.ContentFrame.Refresh();
                                }

                                //save the new std deviations to project
                                ((StateObject)SurveyApplication.DataObject.Cache.SurveyCalculationProject).Save();
                            }
                        }
                        catch (SurveyDataException exception)
                        {
                            // A data error shows a message with the update-failed text. Control
                            // then falls through to Close, so the dialog still closes.
                            ExceptionHandlingManager.ShowDataDialog(exception, Properties.Resources.ErrorCanNotUpdateMeasureStandardDeviation);
                        }
                    }

                    // Close is reached once validation and the availability checks have passed,
                    // whether or not values were set or a data error occurred.
                    Close();
                }
            }
            catch (Exception e)
            {
                // Any other exception, including one raised by Close, is shown here. If it is
                // thrown before Close, the dialog stays open.
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCancelClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Closing this way skips the update, so the project's deviations are not changed
                // by this dialog.
                Close();
            }
            catch (Exception e)
            {
                // A failure while closing is shown, not propagated to the caller.
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Called when [help clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The help topic key comes from the resources. SurveyApplication is not
                // null-checked here, so a missing instance raises an exception that the catch
                // below shows.
                SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyUpdateStandardDeviation);
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        #endregion
    }
}
