/*
 * Hosts the main survey window. Once InitializeSurveyApplication supplies the document, the Loaded
 * handler builds a wizard controller, its data object and a navigation panel, then docks the
 * wizard control into the window. The data object's cache of the current project group, project
 * and calculation project drives the window title, a connection user variable holding the
 * calculation project's FID, and which navigation links are enabled. Static routed commands open
 * management, settings and project dialogs; each Executed handler reports exceptions through
 * ExceptionHandlingManager, and five of them use static flags so only one copy of their dialog is
 * open. Closing the window offers to save a changed calculation project and then saves user
 * settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Forms.WpfControls.Navigation;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement;
using Autodesk.Map.IM.Modules.Survey.Client.Settings;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using JetBrains.Annotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Map.IM.Modules.Survey.API.Util;


namespace Autodesk.Map.IM.Modules.Survey.Client
{
    using Exception = System.Exception;
    [global::System.Reflection.Obfuscation(Exclude = true)]
    partial class SurveyApplication : Window
    {
        #region Routed commands

        /// <summary>
        /// Routed commands for lazy coupling to menu items
        /// </summary>
        private static readonly RoutedCommand loadManageProjectCommand = new RoutedCommand("LoadManageProjectCommand", typeof(SurveyApplication));
        /// <summary>
        /// Each command is a single static instance owned by SurveyApplication and shared by every
        /// window of this type, and is exposed through a public static property in the handler
        /// regions below.
        /// </summary>
        private static readonly RoutedCommand openOperatorManagerCommand = new RoutedCommand("OpenOperatorManagerCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openInstrumentManagerCommand = new RoutedCommand("OpenInstrumentManagerCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openFieldCodeManagerCommand = new RoutedCommand("OpenFieldCodeManagerCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openGlobalSettingsCommand = new RoutedCommand("OpenGlobalSettingsCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openMeasurementDialogCommand = new RoutedCommand("OpenMeasurementDialogCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openCoordinateDialogCommand = new RoutedCommand("OpenCoordinateDialogCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openResultDialogCommand = new RoutedCommand("OpenResultDialogCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openMessageDialogCommand = new RoutedCommand("OpenMessageDialogCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openImportedFileDialogCommand = new RoutedCommand("OpenImportedFileDialogCommand", typeof(SurveyApplication));
        /// <summary>
        /// The registered name here is "OpenHelpCommand", not the field name, and the public
        /// property below uses that registered name.
        /// </summary>
        private static readonly RoutedCommand openHelpDialogCommand = new RoutedCommand("OpenHelpCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openTBFormDialogCommand = new RoutedCommand("OpenTBFormCommand", typeof(SurveyApplication));
        private static readonly RoutedCommand openUpdateStandardDeviationDialogCommand = new RoutedCommand("OpenUpdateStandardDeviationDialogCommand", typeof(SurveyApplication));
        #endregion

        /// <summary>
        /// Passed as the parameter of LoadManageProjectCommand to pick the mode of the
        /// ManageProject form; without a ModelType parameter the form's parameterless constructor
        /// is used instead.
        /// </summary>
        internal enum ModelType
        {
            /// <summary>
            /// Loads the manage project form.
            /// The manage project form will handle Survey project groups.
            /// </summary>
            ProjectGroup = 0,
            /// <summary>
            /// Loads the manage project form.
            /// The manage project form will handle Survey projects.
            /// </summary>
            Project = 1,
            /// <summary>
            /// Loads the manage project form.
            /// The manage project form will handle Survey calculation project.
            /// </summary>
            CalculationProject = 2
        }

        /// <summary>
        /// Values are set explicitly and leave gaps, so adding or reordering members does not
        /// change the number of any existing member.
        /// </summary>
        internal enum GridNames
        {
            /// <summary>
            /// Calculation project instrument field code list 
            /// </summary>
            CalculationProjectFieldCodes = 1,

            /// <summary>
            /// Distribution project instrument field code list 
            /// </summary>
            DistributionProjectFieldCodes = 2,

            /// <summary>
            /// Distribution project distribute coordinate list 
            /// </summary>
            DistributeCoordinate = 7,

            /// <summary>
            /// Measurement tachymeter data grid
            /// </summary>
            MeasurementTachymeterData = 8,

            /// <summary>
            /// Measurement tachymeter results grid
            /// </summary>
            MeasurementTachymeterResults = 9,

            /// <summary>
            /// Measurement transformation data grid
            /// </summary>
            MeasurementTransformationData = 10,

            /// <summary>
            /// Measurement transformation results grid
            /// </summary>
            MeasurementTransformationResults = 11,

            /// <summary>
            /// Planimetry fix point coordinates grid
            /// </summary>
            PlanimetryFixPoints = 15,

            /// <summary>
            /// Planimetry new point coordinates grid
            /// </summary>
            PlanimetryNewPoints = 16,

            /// <summary>
            /// Planimetry moveable point grid
            /// </summary>
            PlanimetryMoveablePoints = 17,

            /// <summary>
            /// Altimetry fix point coordinates grid
            /// </summary>
            AltimetryFixPoints = 18,

            /// <summary>
            /// Altimetry new point coordinates grid
            /// </summary>
            AltimetryNewPoints = 19,

            /// <summary>
            /// Altimetry moveable point grid
            /// </summary>
            AltimetryMoveablePoints = 20,

            /// <summary>
            /// Result measurement data grid
            /// </summary>
            ResultMeasurement = 25,

            /// <summary>
            /// Result moveable points grid
            /// </summary>
            ResultMoveablePoints = 26,

            /// <summary>
            /// Result calculated coordinates grid
            /// </summary>
            ResultCalculatedCoordinates = 27,

            /// <summary>
            /// Result distributed coordinates grid
            /// </summary>
            ResultDistributedCoordinates = 28,

            /// <summary>
            /// Identical Point Markup grid
            /// </summary>
            CriticalIdenticalPoint = 35,

            ManageFieldCodeListCalculation = 40,
            ManageFieldCodeListDistribution = 41,

            PlanimetryNormalizedResiduals = 45,
            PlanimetryLocalReliability = 46,
            PlanimetryCoordinatesPrecision = 47,
            PlanimetryCoordinatesReliability = 48,
            AltimetryNormalizedResiduals = 49,
            AltimetryLocalReliability = 50,
            AltimetryCoordinatesPrecision = 51,
            AltimetryCoordinatesReliability = 52,
            
            /// <summary>
            /// Measurement control distance data grid
            /// </summary>
            MeasurementControlDistanceData = 53,

            /// <summary>
            /// Measurement control distance results grid
            /// </summary>
            MeasurementControlDistanceResults = 54,
        }

        /// <summary>
        /// Name of the connection user variable that stores the current calculation project's FID
        /// as a string; SetProjectUserVariable creates or updates it.
        /// </summary>
        const string VariableProjectKey = "SurveyCalculationProjectFID";

#pragma warning disable 0414
        // Wizard Controller
        SurveyWizardController wizardController = null;
#pragma warning restore 0414

        /// <summary>
        /// Raised by NavigationPanel_Navigated, with the data object's navigation panel as the
        /// sender.
        /// </summary>
        internal event EventHandler<EventArgs> NavigationPanelNavigated;

        /// <summary>
        /// The default is Collapsed, so the calculation project menus stay hidden until
        /// CalculationProjectMenusVisibility is set to another value.
        /// </summary>
        private static readonly DependencyProperty CalculationProjectMenusVisibilityProperty =
            DependencyProperty.Register("CalculationProjectMenusVisibility", typeof(Visibility), typeof(SurveyApplication), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public SurveyApplication()
        {
            // Loads the XAML-defined content, including RootDock, which OnLoaded later fills with
            // the wizard control.
            InitializeComponent();

            this.Icon = SurveyIcon;
            // The wizard is built on Loaded, not here, so InitializeSurveyApplication can still
            // set Document after construction and before the window is shown.
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Must be called before the window loads; otherwise OnLoaded finds Document null and shows
        /// an InvalidOperationException instead of building the wizard.
        /// </summary>
        internal void InitializeSurveyApplication(Document document)
        {
            Document = document;
            // The FormLocator is created with the document's connection and this window, and the
            // reference is not kept.
            new FormLocator(Document.Connection, this, "", true);
        }

        /// <summary>
        /// Rebuilds the title from scratch each call, so repeated calls do not pile up suffixes.
        /// With group "G", project "P" and calculation project "C", the result is the resource
        /// title followed by "  -  G / P / C"; a missing level is simply left out.
        /// </summary>
        internal void UpdateTitle()
        {
            this.Title = Properties.Resources.TitleTopobaseSurvey;
            // DataObject is null until OnLoaded has created the wizard controller, so before that
            // the title is the plain resource string.
            if (DataObject != null)
            {
                if (DataObject.Cache.SurveyProjectGroup != null)
                {
                    this.Title += "  -  " + DataObject.Cache.SurveyProjectGroup.Name;
                }

                if (DataObject.Cache.SurveyProject != null)
                {
                    this.Title += " / " + DataObject.Cache.SurveyProject.Name;
                }

                if (DataObject.Cache.SurveyCalculationProject != null)
                {
                    this.Title += " / " + DataObject.Cache.SurveyCalculationProject.Name;
                }
            }
        }

        /// <summary>
        /// Handles four cases. If the variable exists, it is set to the calculation project's FID
        /// or, with no project, to an empty string and then updated. If it does not exist, it is
        /// created only when a calculation project is loaded. With neither a variable nor a
        /// project, nothing changes.
        /// </summary>
        internal void SetProjectUserVariable()
        {
            if (DataObject != null)
            {
                if (DataObject.TBConnection.Variables.ContainsUserVariable(VariableProjectKey))
                {
                    if (DataObject.Cache.SurveyCalculationProject != null)
                    {
                        Variable variable = DataObject.TBConnection.Variables[VariableProjectKey];
                        // The FID is stored as text via Convert.ToString, because the variable's
                        // Value holds a string.
                        variable.Value = Convert.ToString(DataObject.Cache.SurveyCalculationProject.FID);
                        variable.Update();
                    }
                    else
                    {
                        Variable variable = DataObject.TBConnection.Variables[VariableProjectKey];
                        // The variable is cleared rather than removed, so it keeps existing for
                        // later calls.
                        variable.Value = String.Empty;
                        variable.Update();
                    }
                }
                else
                {
                    if (DataObject.Cache.SurveyCalculationProject != null)
                    {
                        // The new variable is tied to the connection's current user ID and carries
                        // a localized description.
                        DataObject.TBConnection.Variables.Add(new Variable(DataObject.TBConnection, VariableProjectKey,
                                   Convert.ToString(DataObject.Cache.SurveyCalculationProject.FID),
                                   DataObject.TBConnection.Variables.UserID.ToString(),
                                   Properties.Resources.VariableDescriptionSurveyCalculationProjectKey));
                    }
                }
            }
        }

        /// <summary>
        /// Sets current and previous calculation steps
        /// </summary>
        internal void UpdateNavigationLinks()
        {
            // Following links are disabled first, so only the links enabled below for the reached
            // step remain usable. Neither WizardController nor DataObject is null-checked, so this
            // requires OnLoaded to have run.
            WizardController.DisableFollowingNavigationLinks();
            // With no calculation project loaded, the method stops after disabling links.
            if (DataObject.Cache.SurveyCalculationProject != null)
            {
                // ImportMeasurements is the starting link when no later condition matches.
                NavigationLink currentNavigationLink = DataObject.NavigationPanel.ImportMeasurements;
                // The equality test only matters at the import start step: once sessions exist,
                // the user can move on to finding reference points before the import is marked
                // finished.
                if ((DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.ImportMeasurementsStart) && (DataObject.Cache.SurveyCalculationProject.Sessions.Count > 0))

                {
                    currentNavigationLink = DataObject.NavigationPanel.FindReferencePoints;
                }

                // The following >= checks run in order and each overrides the previous choice, so
                // the highest step reached wins. For example, a project at CalculationSucceed
                // passes every check and ends at GenerateReport. This treats CalculationSteps as
                // ordered by its underlying values.
                if (DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.ImportMeasurementsFinished)
                {
                    currentNavigationLink = DataObject.NavigationPanel.ComputeApproximation;
                }

                if (DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.ApproximationSucceed)
                {
                    currentNavigationLink = DataObject.NavigationPanel.FindConnectingPoints;
                }

                if (DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.ConnectionPointsFixed)
                {
                    currentNavigationLink = DataObject.NavigationPanel.Compute;
                }

                if (DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.CalculationSucceed)
                {
                    currentNavigationLink = DataObject.NavigationPanel.GenerateReport;
                }

                // Enables the chosen link and those before it, so the user can go back to any
                // earlier completed step.
                WizardController.EnablePreviousNavigationLinks(currentNavigationLink);
            }
        }

        /// <summary>
        /// Gets the survey window icon.
        /// </summary>
        /// <value>The survey window icon.</value>
        internal static BitmapSource SurveyIcon
        {
            get
            {
                // Picks one of two window icons depending on which product ProductInfo reports as
                // currently running.
                if (ProductInfo.CurrentlyRunning == Product.TopobaseInfrastructureManager)
                {
                    return WPFIcons.GetWindowIcon(IconNames.SurveyTopobaseInfrastructureManager);
                }
                else
                {
                    return WPFIcons.GetWindowIcon(IconNames.SurveyTopobaseAssetManager);
                }
            }
        }

        /// <summary>
        /// Gets the format of the show message string.
        /// </summary>
        /// <value>The format of the show message string.</value>
        [NotNull]
        public static string ShowMessageStringFormat
        {
            get
            {
                // Returns a localized resource string; the NotNull annotation tells callers they
                // need no null check.
                return Properties.Resources.ShowMessageStringFormat;
            }
        }

        internal SurveyWizardController WizardController
        {
            get
            {
                // Returns null until OnLoaded has assigned the controller.
                return wizardController;
            }
        }

        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal SurveyWizardDataObject DataObject
        {
            get
            {
                // Callers such as UpdateTitle and the CanExecute handlers depend on this null
                // result to detect that the wizard is not built yet.
                if (wizardController == null)
                {
                    return null;
                }
                else
                {
                    // The controller exposes a general data object; it is cast to the
                    // survey-specific type that holds the cache, navigation panel and user
                    // settings.
                    return ((SurveyWizardDataObject)(wizardController.DataObject));
                }
            }
        }

        /// <summary>
        /// Set only by InitializeSurveyApplication; OnLoaded refuses to build the wizard while it
        /// is null.
        /// </summary>
        internal Document Document { get; private set; }

        #region Dependency property

        // Determines whether the menus for calculation project shall be created
        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal Visibility CalculationProjectMenusVisibility
        {
            get
            {
                // Stored as a dependency property so XAML bindings on menu visibility update when
                // the value changes.
                return ((Visibility)(GetValue(CalculationProjectMenusVisibilityProperty)));
            }
            set
            {
                SetValue(CalculationProjectMenusVisibilityProperty, value);
            }
        }

        #endregion

        #region Command handlers

        #region LoadManageProjectCommand

        public static RoutedCommand LoadManageProjectCommand
        {
            get
            {
                return loadManageProjectCommand;
            }
        }

        /// <summary>
        /// Opens the project management form modally, owned by this window so it stays above it.
        /// </summary>
        private void OnLoadManageProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                ManageProject manageProject;
                // A ModelType parameter picks whether groups, projects or calculation projects are
                // managed; any other parameter, or none, falls back to the default constructor.
                if (args.Parameter != null &&
                    args.Parameter is ModelType)
                {
                    manageProject = new ManageProject((ModelType)args.Parameter);
                }
                else
                {
                    manageProject = new ManageProject();
                }

                manageProject.Owner = this;
                // ShowDialog blocks until the form closes, so the catch below also reports
                // exceptions raised while the form is open.
                manageProject.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenOperatorManagerCommand

        public static RoutedCommand OpenOperatorManagerCommand
        {
            get
            {
                return openOperatorManagerCommand;
            }
        }

        private void OnOpenOperatorManager(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // The as cast turns a missing or non-operator parameter into null, so the manager
                // opens with no preselected operator.
                SurveyOperator selectedOperator = args.Parameter as SurveyOperator;
                new ManageOperator(selectedOperator) { Owner = this }.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenInstrumentManagerCommand

        public static RoutedCommand OpenInstrumentManagerCommand
        {
            get
            {
                return openInstrumentManagerCommand;
            }
        }

        private void OnOpenInstrumentManager(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Like the operator manager, a parameter that is not a SurveyInstrument gives null
                // and no preselection.
                SurveyInstrument selectedInstrument = args.Parameter as SurveyInstrument;
                new InstrumentManager(selectedInstrument) { Owner = this }.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenFieldCodeManagerCommand

        public static RoutedCommand OpenFieldCodeManagerCommand
        {
            get
            {
                return openFieldCodeManagerCommand;
            }
        }

        private void OnOpenFieldCodeManager(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Stays null unless the parameter is a DialogContentSelector, and
                // FieldCodeListManager receives null in that case.
                DialogContentSelector contentSelector = null;
                if (args.Parameter != null &&
                    args.Parameter is DialogContentSelector)
                {
                    contentSelector = (DialogContentSelector)args.Parameter;
                }

                new FieldCodeListManager(contentSelector) { Owner = this }.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenGlobalSettingsCommand

        public static RoutedCommand OpenGlobalSettingsCommand
        {
            get
            {
                return openGlobalSettingsCommand;
            }
        }

        private void OnOpenGloalSettingsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only an administrator may open global settings; with no selected user the command is
            // disabled.
            e.CanExecute = Document.Application.Connection.SelectedUser != null && Document.Application.Connection.SelectedUser.IsAdmin;
        }

        private void OnOpenGlobalSettings(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                new GlobalSettings() { Owner = this }.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenMeasurementDialogCommand

        public static RoutedCommand OpenMeasurementDialogCommand
        {
            get
            {
                return openMeasurementDialogCommand;
            }
        }

        /// <summary>
        /// Static, so the guard applies across every SurveyApplication instance and not just this
        /// window.
        /// </summary>
        private static bool isOpenMeasurementDialog = false;
        private void OnOpenMeasurementDialog(object sender, ExecutedRoutedEventArgs args)
        {
            // A second request while the dialog is open is ignored, so only one measurement dialog
            // exists at a time.
            if (isOpenMeasurementDialog)
            {
                return;
            }

            try
            {
                DialogContentSelector contentSelector = null;
                // With no calculation project loaded, the command does nothing and shows no
                // message.
                if ((DataObject != null) && (DataObject.Cache.SurveyCalculationProject != null))
                {
                    if (args.Parameter != null &&
                        args.Parameter is DialogContentSelector)
                    {
                        contentSelector = (DialogContentSelector)args.Parameter;
                    }

                    Measurement measurement = new Measurement(contentSelector);
                    measurement.Owner = this;
                    // Clears the flag when the dialog closes, so the command can open it again.
                    measurement.Closed += (param0, param1) =>
                    {
                        isOpenMeasurementDialog = false;
                    };
                                    
                    measurement.ShowModalOnlyToOwner();
                    // The flag is set only if the dialog is still visible after
                    // ShowModalOnlyToOwner returns. If it had already closed, the Closed handler
                    // has run and the flag must stay false.
                    if (measurement.IsVisible)
                    {
                        isOpenMeasurementDialog = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenCoordinateDialogCommand

        public static RoutedCommand OpenCoordinateDialogCommand
        {
            get
            {
                return openCoordinateDialogCommand;
            }
        }

        /// <summary>
        /// Static flag shared by all instances, set and cleared the same way as the measurement
        /// dialog flag.
        /// </summary>
        private static bool isOpenCoordinateDialog = false;
        private void OnOpenCoordinateDialog(object sender, ExecutedRoutedEventArgs args)
        {
            if (isOpenCoordinateDialog)
            {
                return;
            }

            try
            {
                DialogContentSelector contentSelector = null;
                if ((DataObject != null) && (DataObject.Cache.SurveyCalculationProject != null))
                {
                    // Unlike the measurement handler, any non-null parameter is cast directly, so
                    // a parameter of another type raises an InvalidCastException that the catch
                    // below reports.
                    if (args.Parameter != null)
                    {
                        contentSelector = (DialogContentSelector)args.Parameter;
                    }

                    Coordinate coordinate = new Coordinate(contentSelector);

                    coordinate.Owner = this;
                    coordinate.Closed += (param0, param1) =>
                    {
                        isOpenCoordinateDialog = false;
                    };


                    // As with the measurement dialog, the open flag is set only when the window is
                    // still visible after this call returns.
                    coordinate.ShowModalOnlyToOwner();
                    if (coordinate.IsVisible)
                    {
                        isOpenCoordinateDialog = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenResultDialogCommand

        public static RoutedCommand OpenResultDialogCommand
        {
            get
            {
                return openResultDialogCommand;
            }
        }

        private static bool isOpenResultDialog = false;
        private void OnOpenResultDialog(object sender, ExecutedRoutedEventArgs args)
        {
            if (isOpenResultDialog)
            {
                return;
            }

            try
            {
                DialogContentSelector contentSelector = null;
                if ((DataObject != null) && (DataObject.Cache.SurveyCalculationProject != null))
                {
                    // The parameter is cast directly as in the coordinate handler, so only a
                    // DialogContentSelector or null avoids an exception.
                    if (args.Parameter != null)
                    {
                        contentSelector = (DialogContentSelector)args.Parameter;
                    }

                    // The variable name aside, this creates the Result dialog, guarded by
                    // isOpenResultDialog.
                    Result measurement = new Result(contentSelector);
                    measurement.Owner = this;
                    measurement.Closed += (param0, param1) =>
                    {
                        isOpenResultDialog = false;
                    };

                    measurement.ShowModalOnlyToOwner();
                    if (measurement.IsVisible)
                    {
                        isOpenResultDialog = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenMessageDialogCommand

        public static RoutedCommand OpenMessageDialogCommand
        {
            get
            {
                return openMessageDialogCommand;
            }
        }

        /// <summary>
        /// Messages do not need a calculation project here; the CanExecute handler below keeps the
        /// command disabled until one is loaded.
        /// </summary>
        private static bool isOpenMessageDialog = false;
        private void OnOpenMessageDialog(object sender, ExecutedRoutedEventArgs args)
        {
            if (isOpenMessageDialog)
            {
                return;
            }

            try
            {
                Messages messages = new Messages();
                messages.Owner = this;
                messages.Closed += (param0, param1) =>
                {
                    isOpenMessageDialog = false;
                };

                messages.ShowModalOnlyToOwner();
                if (messages.IsVisible)
                {
                    isOpenMessageDialog = true;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnOpenMessageDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Each part of the chain is null-checked, so the command is simply disabled while the
            // wizard or calculation project is missing.
            e.CanExecute = DataObject != null && DataObject.Cache != null && DataObject.Cache.SurveyCalculationProject != null;
        }
        #endregion

        #region OpenImportedFilesDialogCommand

        public static RoutedCommand OpenImportedFileDialogCommand
        {
            get
            {
                return openImportedFileDialogCommand;
            }
        }

        /// <summary>
        /// Static guard shared across instances, with the same open and close handling as the other
        /// single-instance dialogs.
        /// </summary>
        private static bool isOpenImportedFileDialog = false;
        private void OnOpenImportedFileDialog(object sender, ExecutedRoutedEventArgs args)
        {
            if (isOpenImportedFileDialog)
            {
                return;
            }

            try
            {
                ImportedFiles importedFiles = new ImportedFiles();
                importedFiles.Owner = this;
                importedFiles.Closed += (param0, param1) =>
                {
                    isOpenImportedFileDialog = false;
                };

                importedFiles.ShowModalOnlyToOwner();
                if (importedFiles.IsVisible)
                {
                    isOpenImportedFileDialog = true;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnOpenImportedFileDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same condition as the messages command: enabled only when a calculation project is
            // loaded.
            e.CanExecute = DataObject != null && DataObject.Cache != null && DataObject.Cache.SurveyCalculationProject != null;
        }
        #endregion

        #region OpenHelpDialogCommand

        public static RoutedCommand OpenHelpCommand
        {
            get
            {
                return openHelpDialogCommand;
            }
        }
        private void OnOpenHelpDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
                // Help is always available, even before a document or project is loaded.
                e.CanExecute = true;
        }

        private void OnOpenHelpDialog(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Reads the document through WeakSingleton<SurveyApplication>.Instance rather than
                // this window, and opens the help topic named by the resource string.
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyWizard);
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

        #region OpenTBFormDialogCommand

        public static RoutedCommand OpenTBFormCommand
        {
            get
            {
                return openTBFormDialogCommand;
            }
        }

        /// <summary>
        /// CanExecute starts as false, so each early return leaves the command disabled. It becomes
        /// enabled only when the parameter names a feature class on an open connection.
        /// </summary>
        private void OnOpenTBFormDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            String tbFormClass = e.Parameter as String;
            if (String.IsNullOrEmpty(tbFormClass) 
                || !Document.Connection.IsOpen)
            {
                return;
            }

            // The parameter is used as a feature class name; an unknown name gives null and keeps
            // the command disabled.
            FeatureClass targetClass = Document.Connection.FeatureClasses[tbFormClass];
            if (targetClass == null)
            {
                return;
            }

            e.CanExecute = true;
        }

        private void OnOpenTBFormDialog(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // The checks from the CanExecute handler are repeated so that a direct execution
                // with a bad parameter returns quietly.
                String tbFormClass = args.Parameter as String;
                if (String.IsNullOrEmpty(tbFormClass))
                {
                    return;
                }

                FeatureClass targetClass = Document.Connection.FeatureClasses[tbFormClass];
                if (targetClass == null)
                {
                    return;
                }

                // Gets the connection's form dialog for the feature class and shows it without
                // blocking this window.
                Dialog dialog = Document.Dialogs.Item(targetClass);
                dialog.Show();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        #endregion

        #region OpenUpdateStandardDeviationDialogCommand

        public static RoutedCommand OpenUpdateStandardDeviationDialogCommand
        {
            get
            {
                return openUpdateStandardDeviationDialogCommand;
            }
        }

        private void OnOpenUpdateStandardDeviationDialogCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only after the calculation project has reached CalculationSucceed or a later
            // step; otherwise CanExecute keeps its default of false.
            if ((DataObject != null) &&
               (DataObject.Cache.SurveyCalculationProject != null) &&
               (DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.CalculationSucceed))
            {
                e.CanExecute = true;
            }
        }

        private void OnOpenUpdateStandardDeviationDialog(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Opens modally and owned by this window, with no parameter and no check of the
                // calculation step beyond CanExecute.
                new UpdateStandardDeviation() { Owner = this }.ShowDialog();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion
    
        #endregion
   
        void OnLoaded(object sender, RoutedEventArgs args)
        {
            try
            {
                // Guards the order of calls: InitializeSurveyApplication must come first, or the
                // wizard is never built and DataObject stays null.
                if (Document == null)
                {
                    throw new InvalidOperationException("The mandatory property 'Document' is not set, please use the method " +
                                                        nameof(InitializeSurveyApplication) + " to set it.");
                }

                SurveyWizardNavigationPanel navigationPanel =
                    new Autodesk.Map.IM.Modules.Survey.Client.Wizard.SurveyWizardNavigationPanel();
                // The data object is created from the document before the controller, because the
                // controller is constructed around it.
                SurveyWizardDataObject dataObject = new Autodesk.Map.IM.Modules.Survey.Client.Wizard.SurveyWizardDataObject(Document);
                // Once this field is assigned, the DataObject property returns the data object
                // instead of null.
                wizardController = new SurveyWizardController(Document.Application, dataObject);
                // The wizard control is created with the navigation panel, so the panel's links
                // can be enabled by UpdateNavigationLinks.
                WizardControl wizardControl = wizardController.CreateWizardControl(navigationPanel);

                wizardControl.Margin = new Thickness(5);
                wizardControl.NavigationExpanderHeaderContent = new SurveyWizardNavigationExpanderHeader();

                RootDock.Children.Add(wizardControl);
                // Docking is set after the control is added to RootDock, so the wizard occupies
                // the left side of the dock panel.
                wizardControl.SetValue(DockPanel.DockProperty, Dock.Left);

                // These assignments go through DataObject, which only works because
                // wizardController was assigned above. UpdateNavigationLinks later reads
                // NavigationPanel from here.
                DataObject.WizardControl = wizardControl;
                DataObject.NavigationPanel = navigationPanel;
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        void OnExit(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Closing the window runs OnClosed, which offers to save and stores user settings.
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The base call comes first, so the Closed event is raised before the save prompt
            // appears.
            base.OnClosed(e);

            // The && chain short-circuits, so the save prompt appears only when a calculation
            // project is loaded and marked as changed. Choosing No discards the changes without
            // saving.
            if (DataObject != null && DataObject.Cache != null && DataObject.Cache.SurveyCalculationProject != null &&
               DataObject.Cache.SurveyCalculationProject.Changed &&
                MessageBox.Show(
                    String.Format(Properties.Resources.SavingCurrentCalculationProjectChanges, DataObject.Cache.SurveyCalculationProject.Name),
                    Properties.Resources.SavingCurrentCalculationProjectChangesTitle,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                try
                {
                    DataObject.Cache.SurveyCalculationProject.Save();
                }
                catch (SurveyDataException surveyDataException)
                {
                    ExceptionHandlingManager.ShowDataDialog(surveyDataException, Properties.Resources.ErrorCanNotSaveEditedCalculationProject);
                }
            }

            if (DataObject != null)
            {
                // Closes the separate critical identical points window so it does not outlive the
                // main window.
                DataObject.CloseCriticalIdenticalPointsWindow();
            }

            if (DataObject != null)
            {
                // User settings are saved under the default dependency on every close, whether or
                // not the project was saved.
                DataObject.UserSettings.Save(UserSetting.DefaultDependency);
            }
        }

        private void NavigationPanel_Navigated(object sender, NavigationLink.NavigatedEventArgs args)
        {
            // Without subscribers the event is not raised.
            if (NavigationPanelNavigated != null)
            {
                // The sender is cast to SurveyApplication, so this handler must be attached where
                // the sender is the window itself. Subscribers receive the navigation panel as
                // sender.
                NavigationPanelNavigated(((SurveyApplication)sender).DataObject.NavigationPanel, args);
            }
        }
    }
}
