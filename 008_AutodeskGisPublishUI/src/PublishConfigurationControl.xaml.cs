/*
 * Provides a WPF control for setting up a publish job over a list of drawing file configurations
 * held by a PublishConfigurationViewModel. Files are read on a BackgroundWorker while a modal
 * progress form blocks the caller. Each result comes back through ReportProgress and is added to
 * the shared collection on the UI thread. The selection in datasourceListView decides which detail
 * panel shows and which toolbar buttons and menu items are enabled. Settings can be saved to and
 * reloaded from an XML file tagged with ProductName. The publish button is not bound, so each
 * handler that changes files or the destination recomputes it from IsConfigurationFinished.
 */
namespace Autodesk.Gis.Publish.UI {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Xml;

    using Autodesk.Gis.Publish.UI.ViewModel;
    using Autodesk.Gis.UI.CoordinateSystem.Controls;
    using Autodesk.Gis.UI.CoordinateSystem.ViewModel;
    using Autodesk.Gis.UI.ExpressionEditor;
    using Autodesk.MapGuide.Studio.Site;

    using Forms = System.Windows.Forms;

    using OSGeo.MapGuide;

    using Autodesk.Gis.Publish.Res;

    public partial class PublishConfigurationControl : System.Windows.Controls.UserControl {
        /// <summary>
        /// Substrings removed from schema, feature class and property names by GetNormalizedString,
        /// applied one after another in this order.
        /// </summary>
        static readonly string[] FORBIDDEN_CHAR_LIST = new [] { @"\", ":", "*", "?", "\"", "<", ">", "|", "&", @"'", "%", "=", "/"
        };

        /// <summary>
        /// Carries one progress report from a DoWork handler to backgroundWorker_ProgressChanged:
        /// the batch size, plus the loaded configuration or null when the file was skipped or
        /// failed.
        /// </summary>
        class LoadStatus {
            public int TotalFile {
                get;
                set;
            }
            public DWGPublishConfiguration Configuration {
                get;
                set;
            }
        }

        /// <summary>
        /// Raised by destFolderChooseButton_Click so the host can choose a connection and folder by
        /// filling in the args.
        /// </summary>
        public event EventHandler<PublishToolSelectDestinationArgs> DestinationFolderSelecting;

        /// <summary>
        /// Calls handlers one at a time rather than invoking the delegate as a whole. Once any
        /// handler sets Handled or Cancel, the rest are skipped.
        /// </summary>
        void FireDestinationFolderSelecting(PublishToolSelectDestinationArgs args) {
            if (DestinationFolderSelecting == null) {
                return;
            }

            foreach (EventHandler<PublishToolSelectDestinationArgs> handler in DestinationFolderSelecting.GetInvocationList()) {
                handler.Invoke(this, args);

                if (args.Handled || args.Cancel) {
                    break;
                }
            }
        }

        public event EventHandler HelpButtonClicked;

        public event EventHandler PublishButtonClicked;

        public event EventHandler CancelButtonClicked;

        /// <summary>
        /// Set once by SetRootWindowsForm to the host form's window handle.
        /// </summary>
        IntPtr rootContainer = new IntPtr();
        bool isRootWindowSet = false;

        /// <summary>
        /// Owns the configuration model and the DWGConfigurationCollection that the list view and
        /// checkboxes bind to.
        /// </summary>
        readonly PublishConfigurationViewModel publishConfiguration;

        /// <summary>
        /// The progress form and worker are replaced on each load, by the InitialFileList setter or
        /// by addButton_Click. Both share the ProgressChanged and RunWorkerCompleted handlers
        /// below.
        /// </summary>
        ProgressIndicatorForm progressIndicator = null;
        System.ComponentModel.BackgroundWorker backgroundWorker = null;
        /// <summary>
        /// Snapshot of file names already in the list, taken on the UI thread before
        /// bgAddFile_DoWork starts and only read by that worker.
        /// </summary>
        List<string> existingFileNames = null;

        public PublishConfigurationControl() {
            InitializeComponent();
            // Icons are loaded at 16 pixels wide through GetImageSource. The image paths come from
            // the view model's constants.
            csButton.ToolTip = DWGConfigurationViewModel.OVERRIDECS_TOOLTIP;
            csButtonImage.Source = GetImageSource(DWGConfigurationViewModel.OVERRIDECS_ICON, 16);
            templateButton.ToolTip = DWGConfigurationViewModel.APPLY_TEMPLATE_TOOLTIP;
            templateButtonImage.Source = GetImageSource(DWGConfigurationViewModel.APPLY_TEMPLATE_ICON, 16);
            isRootWindowSet = false;
            publishConfiguration = new PublishConfigurationViewModel();
            // Errors raised in the view model reach the user through this subscription, which
            // exists for the whole life of the control.
            publishConfiguration.PropertyChanged += publishConfiguration_PropertyChanged;
        }

        void publishConfiguration_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // The property name is matched exactly. Setting ErrorMessage to null or empty shows
            // nothing, so it can be cleared without a popup.
            if (string.Equals("ErrorMessage", e.PropertyName, StringComparison.Ordinal) && !string.IsNullOrEmpty(publishConfiguration.ErrorMessage)) {
                MessageBox.Show(publishConfiguration.ErrorMessage, Res.Resources.ErrorMessage_ConfigurationErrorCaption);
            }
        }

        /// <summary>
        /// Can be called at most once; a second call throws InvalidOperationException.
        /// </summary>
        public void SetRootWindowsForm(Forms.Form winForm) {
            if (isRootWindowSet){
                throw new InvalidOperationException("The root window cannot be set twice");
            }
            rootContainer = winForm.Handle;
            isRootWindowSet = true;
        }

        public PublishConfiguration ConfigurationData {
            get {
                return publishConfiguration.Configuration;
            }
        }

        /// <summary>
        /// Write-only. Assigning replaces every file in the list. The setter blocks in a modal
        /// progress dialog until loading finishes or the user cancels.
        /// </summary>
        public string[] InitialFileList {
            set{
                publishConfiguration.Configuration.DWGConfigurationCollection.Clear();
                progressIndicator = new ProgressIndicatorForm();
                backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += bgInitialFileList_DoWork;
                backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                // The worker starts before ShowDialog. The dialog's message loop is what lets
                // ProgressChanged run on the UI thread while the dialog is open.
                backgroundWorker.RunWorkerAsync(value);
                progressIndicator.SetProgress(0, string.Format(Res.Resources.PublishConfig_LoadProgress, 0, value.Length));
                // Cancel only sets CancellationPending. The worker stops at the start of its next
                // file, so the file in progress still finishes.
                if (progressIndicator.ShowDialog() == Forms.DialogResult.Cancel) {
                    backgroundWorker.CancelAsync();
                }
                publishButton.IsEnabled = IsConfigurationFinished;
            }
        }

        /// <summary>
        /// Closing with OK lets ShowDialog return in the code that started the worker. This happens
        /// whether the work completed, was cancelled or threw.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
            progressIndicator.DialogResult = Forms.DialogResult.OK;
            progressIndicator.Close();
        }

        /// <summary>
        /// Runs on the UI thread, so the shared collection is only changed here and never from
        /// DoWork. The file count is recovered from the percentage. With 4 files, the first report
        /// is 25 percent and current = 25 * 4 / 100 = 1.
        /// </summary>
        void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
            var loadStatus = (LoadStatus)e.UserState;
            int total = loadStatus.TotalFile;
            if (loadStatus.Configuration != null) {
                publishConfiguration.Configuration.DWGConfigurationCollection.Add(loadStatus.Configuration);
            }
            int current = (e.ProgressPercentage * total) / 100;
            progressIndicator.SetProgress(e.ProgressPercentage, string.Format(Res.Resources.PublishConfig_LoadProgress, current, total));
        }

        /// <summary>
        /// Loads each file's default configuration and normalizes its names. A failure shows the
        /// exception message and the file is reported with a null configuration, so the list skips
        /// it but progress still advances.
        /// </summary>
        void bgInitialFileList_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            string[] files = (string[])e.Argument;
            var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;
            int current = 0;
            foreach (var file in files) {
                // Checked once per file. A cancel returns at once without a final report.
                if (backgroundWorker.CancellationPending) {
                    return;
                }

                var config = new DWGPublishConfiguration(file);
                bool success = false;
                try {
                    config.LoadDefaultConfiguration();
                    NormalizeConfiguration(config);
                    success = true;
                }catch (Exception exc) {
                    MessageBox.Show(exc.Message);
                }
                current++;
                var status = new LoadStatus() {
                    TotalFile = files.Length,
                    Configuration = (success)? config : null
                };
                // Percentage after this file. For 3 files the reports are 33, 66 and 100.
                backgroundWorker.ReportProgress(100 * current / files.Length, status);
            }
        }

        public bool UseCurrentConnection {
            get;
            set;
        }

        public bool IsMultiFileSupport {
            get;
            set;
        }

        /// <summary>
        /// Setting a connection with the same SiteUrl as the current one, ignoring case, does
        /// nothing. This avoids repeating the FDO-only check and message when the destination
        /// dialog returns the same site.
        /// </summary>
        public SiteConnection SiteConnection {
            get {
                return publishConfiguration.Connection;
            }
            set{
                if (publishConfiguration.Connection != null && value != null &&
                    string.Equals(publishConfiguration.Connection.SiteUrl, value.SiteUrl, StringComparison.OrdinalIgnoreCase)) {
                        return;
                }

                publishConfiguration.Connection = value;
                // When the connection is FDO-only, the whole per-file settings grid is disabled
                // and the user is told why.
                configElementGrid.IsEnabled = !publishConfiguration.IsFdoOnly;
                if (publishConfiguration.IsFdoOnly) {
                    MessageBox.Show(Res.Resources.PublishConfig_FdoOnly);
                }
            }
        }

        public string ProductName {
            get;
            set;
        }

        /// <summary>
        /// Runs when the control is first shown. Single-file mode hides every control used to add,
        /// remove or apply a template across files. With no files loaded and UseCurrentConnection
        /// set, the current drawing's configuration is loaded instead.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e) {
            if (!IsMultiFileSupport) {
                this.addButton.IsEnabled = false;
                this.addButton.Visibility = Visibility.Collapsed;
                this.templateButton.IsEnabled = false;
                this.templateButton.Visibility = Visibility.Collapsed;
                this.removeButton.IsEnabled = false;
                this.removeButton.Visibility = Visibility.Collapsed;
                this.separator_2.Visibility = Visibility.Collapsed;
                this.datasourceOptionsLabel.Visibility = Visibility.Collapsed;
                this.datasourceOptionsLineLabel.Visibility = Visibility.Collapsed;
                this.generateCheckbox.IsEnabled = false;
                this.generateCheckbox.Visibility = Visibility.Collapsed;
                this.applyAsTemplateMenuItem.IsEnabled = false;
                this.applyAsTemplateMenuItem.Visibility = Visibility.Collapsed;
                this.removeFilesMenuItem.IsEnabled = false;
                this.removeFilesMenuItem.Visibility = Visibility.Collapsed;
            }
            if (publishConfiguration.DWGConfigurationCollection.Count == 0 && UseCurrentConnection) {
                try{
                    var config = DWGPublishConfiguration.CreateForCurrentDWG();
                    config.LoadDefaultConfiguration();
                    NormalizeConfiguration(config);
                    publishConfiguration.Configuration.DWGConfigurationCollection.Add(config);
                } catch (Exception exc) {
                    MessageBox.Show(exc.Message);
                }
            }
            // Bindings are attached here rather than in the constructor, and cleared again in
            // UserControl_Unloaded.
            datasourceListView.ItemsSource = publishConfiguration.DWGConfigurationCollection;
            generateCheckbox.DataContext = publishConfiguration;
            showMapCheckbox.DataContext = publishConfiguration;
            noFDOSourceCopyCheckbox.DataContext = publishConfiguration;
            destFolderChooseTextbox.DataContext = publishConfiguration;
            // Selecting the first row raises datasourceListView_SelectionChanged, which fills the
            // detail panel and sets the button states.
            if (datasourceListView.Items.Count > 0) {
                datasourceListView.SelectedIndex = 0;
            }
            publishButton.IsEnabled = IsConfigurationFinished;
        }

        /// <summary>
        /// Hidden, not Collapsed, so the space stays reserved in the row layout when multiple files
        /// are not supported.
        /// </summary>
        public Visibility DataSourceRemoveFileButtonVisibility {
            get {
                return IsMultiFileSupport ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility DataSourceTemplateVisibility {
            get {
                return IsMultiFileSupport ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Picks one of three states for the external-reference button from the current selection.
        /// If every selected file is local, the button is disabled. If every non-local file is
        /// already external, it shows ON; otherwise it shows OFF. For example, a local file, an
        /// external remote file and a non-external remote file give allLocal = false and
        /// allExternal = false, so the button shows OFF.
        /// </summary>
        void SyncExternalRefButtonStatus() {
            if (datasourceListView.SelectedItems.Count > 0) {
                bool allLocal = true;
                bool allExternal = true;
                // Local files are ignored for allExternal. The loop stops at the first non-local
                // file that is not external, because then neither flag can change.
                for (int i = 0; i < datasourceListView.SelectedItems.Count; i++) {
                    var dwgConfig = (DWGConfigurationViewModel)datasourceListView.SelectedItems[i];
                    if (!DWGConfigurationViewModel.IsLocal(dwgConfig.FileName)) {
                        allLocal = false;
                        if (!dwgConfig.IsExternalReference) {
                            allExternal = false;
                            break;
                        }
                    }
                }

                setExternalRefMenuItem.IsEnabled = !allLocal;
                if (allLocal) {
                    externalRefButtonImage.Source = GetImageSource(DWGConfigurationViewModel.SETEXTERNAL_DISABLE_ICON, 16);
                    externalRefButton.ToolTip = DWGConfigurationViewModel.SETEXTERNAL_DISABLE_TOOLTIP;
                } else if (allExternal) {
                    externalRefButtonImage.Source = GetImageSource(DWGConfigurationViewModel.SETEXTERNAL_ON_ICON, 16);
                    externalRefButton.ToolTip = DWGConfigurationViewModel.SETEXTERNAL_ON_TOOLTIP;
                } else {
                    externalRefButtonImage.Source = GetImageSource(DWGConfigurationViewModel.SETEXTERNAL_OFF_ICON, 16);
                    externalRefButton.ToolTip = DWGConfigurationViewModel.SETEXTERNAL_OFF_TOOLTIP;
                }
            } else {
                externalRefButtonImage.Source = GetImageSource(DWGConfigurationViewModel.SETEXTERNAL_DISABLE_ICON, 16);
                externalRefButton.ToolTip = DWGConfigurationViewModel.SETEXTERNAL_DISABLE_TOOLTIP;
                setExternalRefMenuItem.IsEnabled = false;
            }
        }

        /// <summary>
        /// With exactly one row selected, its settings are shown for editing. With none or several
        /// selected, a count panel replaces the details and only the actions valid for a group stay
        /// enabled. The external-reference state is always resynced at the end.
        /// </summary>
        void datasourceListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (datasourceListView.SelectedItems.Count == 1) {
                configElementSelectMoreStackPanel.Visibility = Visibility.Collapsed;
                configElementGrid.Visibility = Visibility.Visible;
                // SelectedIndex is used directly as an index into DWGConfigurationCollection. This
                // relies on that collection being the list's ItemsSource, in the same order.
                var config = publishConfiguration.DWGConfigurationCollection[datasourceListView.SelectedIndex];
                configElementContentGrid.DataContext = config;
                configElementSchemaTree.ItemsSource = config.SchemaConfigurationCollection;
                var fileInfo = new FileInfo(config.FileName);
                configureTitleLabel.Text = string.Format(Res.Resources.PublishUI_SelectedDWGFileName, fileInfo.Name);
                saveButton.IsEnabled = true;
    
                csButton.IsEnabled = config.IsOverrideCSEnabled;
                csButton.ToolTip = config.OverrideCSTooltip;
                assignCSMenuItem.IsEnabled = config.IsOverrideCSEnabled;
                setExternalRefMenuItem.IsEnabled = true;
                externalRefButton.IsEnabled = true;
                templateButton.IsEnabled = true;
                applyAsTemplateMenuItem.IsEnabled = true;
                removeButton.IsEnabled = true;
                removeFilesMenuItem.IsEnabled = true;
            } else {
                // Covers both zero and several selected rows. The template actions stay off
                // because a template needs a single source file.
                configElementSelectNumLabel.Content = string.Format(Res.Resources.PublishUI_SelectedDWGFileNum, datasourceListView.SelectedItems.Count);
                configElementSelectMoreStackPanel.Visibility = Visibility.Visible;
                configElementGrid.Visibility = Visibility.Hidden;
                configureTitleLabel.Text = string.Format(Res.Resources.PublishUI_SelectedDWGFileName, string.Empty);
                bool selectAvailable = datasourceListView.SelectedItems.Count != 0;
                saveButton.IsEnabled = selectAvailable;

                setExternalRefMenuItem.IsEnabled = selectAvailable;
                externalRefButton.IsEnabled = selectAvailable;
                templateButton.IsEnabled = false;
                applyAsTemplateMenuItem.IsEnabled = false;
                removeButton.IsEnabled = selectAvailable;
                removeFilesMenuItem.IsEnabled = selectAvailable;

                // In a group, the coordinate system button is enabled if at least one selected
                // file allows an override. csButton_Click then skips the files that do not.
                if (selectAvailable) {
                    bool allDisable = true;
                    foreach (DWGConfigurationViewModel dwg in datasourceListView.SelectedItems) {
                        if (dwg.IsOverrideCSEnabled) {
                            allDisable = false;
                            break;
                        }
                    }
                    csButton.IsEnabled = !allDisable;
                    csButton.ToolTip = allDisable ? Res.Resources.PublishUI_AssignCSTooltipDisabled : Res.Resources.PublishUI_AssignCSTooltip;
                    assignCSMenuItem.IsEnabled = !allDisable;
                } else {
                    csButton.IsEnabled = false;
                    csButton.ToolTip = Res.Resources.PublishUI_AssignCSTooltip;
                    assignCSMenuItem.IsEnabled = false;
                }
            }
            SyncExternalRefButtonStatus();
        }

        /// <summary>
        /// Detaches the view model from every bound element, matching what UserControl_Loaded
        /// attached.
        /// </summary>
        void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            datasourceListView.ItemsSource = null;
            generateCheckbox.DataContext = null;
            showMapCheckbox.DataContext = null;
            noFDOSourceCopyCheckbox.DataContext = null;
            destFolderChooseTextbox.DataContext = null;
            configElementContentGrid.DataContext = null;
            configElementSchemaTree.ItemsSource = null;
        }

        /// <summary>
        /// Opens the expression editor on the filter of one feature class row. The row's schema
        /// name, class name and filter are read from the named elements inside the clicked button's
        /// name scope. A changed result is written back to every feature class configuration whose
        /// schema and class names match exactly.
        /// </summary>
        void configElementClassFilterButton_Click(object sender, RoutedEventArgs e) {
            var selectedButton = (Button)sender;

            // get the filter value and schemaName for expression editor
            var filterLabel = (Label)selectedButton.FindName("configElementClassFilterLabel");
            string filterValue = filterLabel.Content as string;

            var schemaNameLabel = (Label)selectedButton.FindName("configElementClassSchemaLabel");
            string schemaName = schemaNameLabel.Content as string;

            // The filter button lives in the detail panel, which is only visible for a single
            // selection, so SelectedIndex identifies the file being edited.
            var currentConfig = publishConfiguration.DWGConfigurationCollection[datasourceListView.SelectedIndex];
            bool useCurrentConnection = currentConfig.UseCurrentConnection;
            string dwgFileName = currentConfig.FileName;
            string mappingXml = currentConfig.Configuration.GetMappingXML(false);

            // get the class name for expression editor
            var classNameTextboxControl = (TextBox)selectedButton.FindName("configElementClassTextbox");
            string className = classNameTextboxControl.Text;

            try{
                // When the current connection is used, an empty file name is passed instead of the
                // file path. The context is disposed when the editor closes.
                using (EvaluatorContextBase evalContext = new EvaluatorContextDWGPublishImp((useCurrentConnection) ? string.Empty : dwgFileName, mappingXml, schemaName, className)) {
                    // Requires the edited expression to evaluate to a boolean, as a feature filter
                    // must.
                    evalContext.ExpectedResultType = ExpectedResultType.Boolean;

                    var expressionEditor = string.IsNullOrEmpty(filterValue) ? new ExpressionEditorUI(evalContext) : new ExpressionEditorUI(evalContext, filterValue);

                    // Writes back only when the user pressed OK and the text actually differs from
                    // the old filter, compared exactly.
                    if (expressionEditor.ShowDialog() == Forms.DialogResult.OK && !string.Equals(expressionEditor.ExpressionValue, filterValue, StringComparison.Ordinal)) {
                        // new filter value
                        foreach (var schemaConfig in currentConfig.SchemaConfigurationCollection) {
                            if (string.Equals(schemaConfig.Name, schemaName, StringComparison.Ordinal)) {
                                foreach (var fcConfig in schemaConfig.FeatureClassConfigurationCollection) {
                                    if (string.Equals(fcConfig.Name, className, StringComparison.Ordinal)) {
                                        fcConfig.Filter = expressionEditor.ExpressionValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }catch (Exception exc) {
                var msg = exc.Message;
                MessageBox.Show(msg, Res.Resources.ErrorMessage_ConfigurationErrorCaption);
            }
        }

        /// <summary>
        /// Adds files chosen by the user through the same modal progress and worker flow as
        /// InitialFileList, but keeps the existing entries.
        /// </summary>
        void addButton_Click(object sender, RoutedEventArgs e) {
            var selectDWG = new Forms.OpenFileDialog() {
                Filter = Res.Resources.PublishUI_OpenDWGFile,
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = true
            };

            if (selectDWG.ShowDialog() == Forms.DialogResult.OK) {
                // Used after loading to select the first new row. With 2 existing files and 3
                // added, index 2 becomes selected.
                int originalCount = publishConfiguration.DWGConfigurationCollection.Count;
                var files = selectDWG.FileNames;
                progressIndicator = new ProgressIndicatorForm();
                backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.DoWork += bgAddFile_DoWork;
                // Captured before RunWorkerAsync so that the worker reads a fixed list and never
                // touches the live collection.
                existingFileNames = publishConfiguration.DWGConfigurationCollection.Cast<DWGConfigurationViewModel>().Select(c => c.FileName).ToList();
                backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                backgroundWorker.RunWorkerAsync(files);
                progressIndicator.SetProgress(0, string.Format(Res.Resources.PublishConfig_LoadProgress, 0, files.Length));
                if (progressIndicator.ShowDialog() == Forms.DialogResult.Cancel) {
                    backgroundWorker.CancelAsync();
                }
                // Compared after the dialog closes, so only files that loaded successfully count.
                // A batch made only of duplicates or failures leaves the selection alone.
                int newCount = publishConfiguration.DWGConfigurationCollection.Count;
                if (newCount > originalCount) {
                    this.datasourceListView.SelectedIndex = originalCount;
                }
                publishButton.IsEnabled = IsConfigurationFinished;
            }
        }

        /// <summary>
        /// Same as bgInitialFileList_DoWork, except that a file whose path exactly matches
        /// (case-sensitive) an entry in existingFileNames is not loaded. It is still reported with
        /// a null configuration, so the progress count stays correct.
        /// </summary>
        void bgAddFile_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            string[] files = (string[])e.Argument;
            var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;
            int current = 0;
            foreach (var file in files) {
                if (backgroundWorker.CancellationPending) {
                    return;
                }
                bool exist = false;
                foreach (string existingFile in existingFileNames) {
                    if (string.Equals(existingFile, file, StringComparison.Ordinal)) {
                        exist = true;
                        break;
                    }
                }
                DWGPublishConfiguration dwgconfig = null;
                bool success = false;
                // Duplicates leave success false, so the report below carries a null
                // configuration.
                if (!exist) {
                    dwgconfig = new DWGPublishConfiguration(file);
                    try {
                        dwgconfig.LoadDefaultConfiguration();
                        NormalizeConfiguration(dwgconfig);
                        success = true;
                    }catch (Exception exc) {
                        MessageBox.Show(exc.Message);
                    }
                }
                current++;
                var status = new LoadStatus() {
                    TotalFile = files.Length,
                    Configuration = (success) ? dwgconfig : null
                };
                backgroundWorker.ReportProgress(100 * current / files.Length, status);
            }
        }

        /// <summary>
        /// After a Yes/No confirmation, replaces the current settings with those read from an XML
        /// file written by saveButton_Click. Any exception during loading is caught and shown as a
        /// configuration-file error.
        /// </summary>
        void openButton_Click(object sender, RoutedEventArgs e) {
            if (MessageBox.Show(Res.Resources.PublishUI_LoadConfig_Msg, Res.Resources.PublishUI_LoadConfig_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                var openFile = new Forms.OpenFileDialog() {
                    Filter = Res.Resources.PublishUI_SaveConfig_File_Filter,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Multiselect = false
                };

                if (openFile.ShowDialog() == Forms.DialogResult.OK) {
                    try{
                        var xmlDoc = new XmlDocument();
                        // With no resolver, external DTDs and entities referenced by the file are
                        // not fetched while loading.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(openFile.FileName);
                        // The root element must carry a ProductName equal to this control's
                        // ProductName, ignoring case. A file without the attribute throws here and
                        // ends in the catch below.
                        var productName = xmlDoc.DocumentElement.Attributes["ProductName"].Value;
                        if (!string.Equals(productName, ProductName, StringComparison.CurrentCultureIgnoreCase)) {
                            MessageBox.Show(Res.Resources.PublishUI_LoadConfig_Fail_Msg, Res.Resources.PublishUI_LoadConfig_Fail_Title, MessageBoxButton.OK);
                            return;
                        }
                        var configToBeLoaded = new PublishConfiguration();
                        IList<string> noFileFound = configToBeLoaded.LoadConfiguration(xmlDoc.DocumentElement);
                        // For this product name, the file must hold exactly one entry, and it must
                        // be for the same file that is already loaded at index 0.
                        if (string.Equals(ProductName, "Map3D", StringComparison.CurrentCultureIgnoreCase)) {
                            if (configToBeLoaded.DWGConfigurationCollection.Count != 1 ||
                                !string.Equals(configToBeLoaded.DWGConfigurationCollection[0].FileName, publishConfiguration.DWGConfigurationCollection[0].FileName)) {
                                    MessageBox.Show(Res.Resources.PublishUI_LoadConfig_Fail_Msg, Res.Resources.PublishUI_LoadConfig_Fail_Title, MessageBoxButton.OK);
                                    return;
                            }
                        }
                        // The current configuration is changed only after all checks pass; a
                        // rejected file leaves the current settings as they were.
                        publishConfiguration.Configuration.ApplyFrom(configToBeLoaded);
                        if (publishConfiguration.DWGConfigurationCollection.Count > 0) {
                            datasourceListView.SelectedIndex = 0;
                        }

                        // Names of files listed in the configuration that LoadConfiguration
                        // reports it could not find, shown one per line.
                        if (noFileFound.Count != 0) {
                            var sb = new System.Text.StringBuilder();
                            foreach (var file in noFileFound) {
                               sb.AppendLine(file);
                            }
                            MessageBox.Show(string.Format(Res.Resources.PublishUI_ConfigFileWrong_Msg, sb), Res.Resources.PublishUI_ConfigFileWrong_Title, MessageBoxButton.OK);
                        }
                    } catch (Exception exc) {
                        string error_msg = exc.Message;
                        MessageBox.Show(string.Format(Res.Resources.PublishUI_ConfigFileWrong_Msg, error_msg), Res.Resources.PublishUI_ConfigFileWrong_Title, MessageBoxButton.OK);
                    }
                    publishButton.IsEnabled = IsConfigurationFinished;
                }
            }
        }

        /// <summary>
        /// Writes the whole configuration to XML under a root element named Configuration, with the
        /// ProductName attribute that openButton_Click checks on load.
        /// </summary>
        void saveButton_Click(object sender, RoutedEventArgs e) {
            var saveFile = new Forms.SaveFileDialog() {
                AddExtension = true,
                CheckFileExists = false,
                DefaultExt = ".xml",
                Filter = Res.Resources.PublishUI_SaveConfig_File_Filter,
                FileName = Res.Resources.PublishUI_SaveConfig_File_Name
            };

            if (saveFile.ShowDialog() == Forms.DialogResult.OK) {
                string filename = saveFile.FileName;

                try {
                    var xmlDoc = new XmlDocument();
                    XmlElement configNode = xmlDoc.CreateElement("Configuration");
                    xmlDoc.AppendChild(configNode);
                    XmlAttribute attribute = xmlDoc.CreateAttribute("ProductName");
                    attribute.Value = ProductName;
                    configNode.Attributes.Append(attribute);
                    publishConfiguration.Configuration.SerializeTo(configNode);
                    xmlDoc.Save(filename);
                    MessageBox.Show(Res.Resources.Publish_SaveConfig_Msg_Success, Res.Resources.Publish_SaveConfig_Title);
                } catch (Exception exc) {
                    MessageBox.Show(string.Format(Res.Resources.Publish_SaveConfig_Msg_Fail, exc.Message), Res.Resources.Publish_SaveConfig_Title);
                }
            }
        }

        /// <summary>
        /// Lets the user pick one coordinate system and applies its code and WKT to every selected
        /// file that allows an override. The others are skipped without a message.
        /// </summary>
        void csButton_Click(object sender, RoutedEventArgs e) {
            // call csmap dialog
            var csLibrary = new CoordinateSystemLibrary(2) {
                AllowChangeScope = false,
                InitialScope = DefinitionType.Project,
                InitialCodeTypeFilter = CodeType.All,
                CodeTypeFilterEnabled = false
            };
            var csLibraryForm = CoordinateSystemLibrary.CreateDefaultWinForm(csLibrary);
            csLibraryForm.Icon = Properties.Resources.App;
            if (csLibraryForm.ShowDialog() == Forms.DialogResult.OK) {
                // The chosen definition is converted to WKT through a coordinate system factory,
                // and SetOverrideCS receives both the code and the WKT.
                var sourceCS = csLibraryForm.SelectedDefinition as MgCoordinateSystem;
                var code = sourceCS.CsCode;
                var fac = new MgCoordinateSystemFactory();
                var wkt = fac.ConvertCoordinateSystemCodeToWkt(code);
                foreach (DWGConfigurationViewModel dwg in datasourceListView.SelectedItems) {
                    if (dwg.IsOverrideCSEnabled) {
                        dwg.SetOverrideCS(code, wkt);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the external-reference flag for the whole selection. If every non-local selected
        /// file is already external, all are switched off; otherwise all are switched on. Local
        /// files are never changed.
        /// </summary>
        void externalRefButton_Click(object sender, RoutedEventArgs e) {
            if (datasourceListView.SelectedItems.Count > 0) {
                bool allExternal = true;
                foreach (DWGConfigurationViewModel dwgConfig in datasourceListView.SelectedItems) {
                    if (!DWGConfigurationViewModel.IsLocal(dwgConfig.FileName) && !dwgConfig.IsExternalReference) {
                        allExternal = false;
                        break;
                    }
                }
                foreach (DWGConfigurationViewModel dwgConfig in datasourceListView.SelectedItems) {
                    if (!DWGConfigurationViewModel.IsLocal(dwgConfig.FileName)) {
                        dwgConfig.IsExternalReference = !allExternal;
                    }
                }
                SyncExternalRefButtonStatus();
            }
        }

        /// <summary>
        /// Copies the schema settings of the file at selectedIndex to every other file, matched by
        /// FileName. The coordinate system override is copied only where the target allows one and
        /// the source has one. The external-reference flag is copied unless the source is external
        /// and the target is local. One message at the end reports that some of this could not be
        /// applied.
        /// </summary>
        void ApplyTemplate(int selectedIndex) {
            var applyConfig = publishConfiguration.DWGConfigurationCollection[selectedIndex];
            var csOverride = applyConfig.Configuration.CSOverride;
            bool showMessage = false;
            foreach (DWGConfigurationViewModel dwgConfig in publishConfiguration.DWGConfigurationCollection) {
                if (dwgConfig.FileName != applyConfig.FileName) {
                    dwgConfig.Configuration.ApplySchemaConfigurationCollection(applyConfig.Configuration.SchemaConfigurationCollection);

                    // A target without override support triggers the message even when the source
                    // has no override to copy.
                    if (!dwgConfig.IsOverrideCSEnabled) {
                        showMessage = true;
                    }else if (csOverride != null) {
                        dwgConfig.SetOverrideCS(csOverride.Name, csOverride.WKT);
                    }

                    if (applyConfig.IsExternalReference && DWGConfigurationViewModel.IsLocal(dwgConfig.FileName)) {
                        showMessage = true;
                    }else{
                        dwgConfig.IsExternalReference = applyConfig.IsExternalReference;
                    }
                }
            }
            if (showMessage) {
                MessageBox.Show(Res.Resources.ErrorMessage_CanNotApplyMessage, Res.Resources.ErrorMessage_CanNotApplyCaption);
            }
        }

        void templateButton_Click(object sender, RoutedEventArgs e) {
            ApplyTemplate(datasourceListView.SelectedIndex);
        }

        /// <summary>
        /// Removes every selected file after confirmation, then selects the first remaining row so
        /// the detail panel is refreshed.
        /// </summary>
        void removeButton_Click(object sender, RoutedEventArgs e) {
            if (MessageBox.Show(Res.Resources.PublishUI_RemoveFile_Msg, Res.Resources.PublishUI_RemoveFile_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                var removeConfigs = new List<DWGConfigurationViewModel>();
                // The selection is copied first because removing items changes SelectedItems, and
                // it cannot be enumerated while it changes.
                foreach (DWGConfigurationViewModel config in datasourceListView.SelectedItems) {
                    removeConfigs.Add(config);
                }
                foreach (DWGConfigurationViewModel config in removeConfigs) {
                    publishConfiguration.Configuration.DWGConfigurationCollection.Remove(config.Configuration);
                }
                if (publishConfiguration.DWGConfigurationCollection.Count > 0) {
                    datasourceListView.SelectedIndex = 0;
                }
                publishButton.IsEnabled = IsConfigurationFinished;
            }
        }

        /// <summary>
        /// Finds a file's position from a control inside its list row. The
        /// datasourceRemoveFileLabel in that row's name scope holds the file name, which is
        /// compared with each entry's FileName. Returns -1 when no entry matches.
        /// </summary>
        int datasourceSelectedIndex(Control control) {
            var selectedFileName = (Label)control.FindName("datasourceRemoveFileLabel");
            string removedItem = selectedFileName.Content as string;
            int removedItemIndex = -1;
            foreach (DWGConfigurationViewModel dwgConfig in publishConfiguration.DWGConfigurationCollection) {
                if (dwgConfig.FileName == removedItem) {
                    removedItemIndex = publishConfiguration.DWGConfigurationCollection.IndexOf(dwgConfig);
                    break;
                }
            }
            return removedItemIndex;
        }

        /// <summary>
        /// Removes the single file whose row holds the clicked button, after confirmation.
        /// </summary>
        void datasourceRemoveFileButton_Click(object sender, RoutedEventArgs e) {
            if (MessageBox.Show(Res.Resources.PublishUI_RemoveFile_Msg, Res.Resources.PublishUI_RemoveFile_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                var selectButton = (Button)sender;
                int datasourceIndex = datasourceSelectedIndex(selectButton);
                publishConfiguration.Configuration.DWGConfigurationCollection.RemoveAt(datasourceIndex);
                if (publishConfiguration.DWGConfigurationCollection.Count > 0) {
                    datasourceListView.SelectedIndex = 0;
                }
                publishButton.IsEnabled = IsConfigurationFinished;
            }
        }

        /// <summary>
        /// The help event passes the clicked button as sender, while the cancel and publish events
        /// below pass this control.
        /// </summary>
        void helpButton_Click(object sender, RoutedEventArgs e) {
            if (HelpButtonClicked != null) {
                HelpButtonClicked(sender, new EventArgs());
            }
        }

        void cancelButton_Click(object sender, RoutedEventArgs e) {
            if (CancelButtonClicked != null) {
                CancelButtonClicked(this, new EventArgs());
            }
        }

        void publishButton_Click(object sender, RoutedEventArgs e) {
            if (PublishButtonClicked != null) {
                PublishButtonClicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// Asks the host, through DestinationFolderSelecting, for a destination that starts from
        /// the current connection, folder and overwrite flag. The result is stored only if no
        /// handler cancelled.
        /// </summary>
        void destFolderChooseButton_Click(object sender, RoutedEventArgs e) {
            var args = new PublishToolSelectDestinationArgs(publishConfiguration.Connection,
                                                            publishConfiguration.DestinationFolder,
                                                            publishConfiguration.IsExistingResourceOverriden);
            FireDestinationFolderSelecting(args);
            // Assigning through the SiteConnection property keeps its same-site shortcut and
            // FDO-only check.
            if (!args.Cancel) {
                SiteConnection = args.Connection;
                publishConfiguration.DestinationFolder = args.DestinationFolder;
                publishConfiguration.IsExistingResourceOverriden = args.OverwriteExisting;
                publishButton.IsEnabled = IsConfigurationFinished;
            }
        }

        /// <summary>
        /// Same coordinate system picker as csButton_Click, but applied only to the file whose row
        /// holds the clicked button. The override is set without checking IsOverrideCSEnabled.
        /// </summary>
        void datasourceContentCSButton_Click(object sender, RoutedEventArgs e) {
            // call csmap dialog
            var csLibrary = new CoordinateSystemLibrary(2) {
                AllowChangeScope = false,
                InitialScope = DefinitionType.Project,
                InitialCodeTypeFilter = CodeType.All,
                CodeTypeFilterEnabled = false
            };
            var csLibraryForm = CoordinateSystemLibrary.CreateDefaultWinForm(csLibrary);
            csLibraryForm.Icon = Properties.Resources.App;
            if (csLibraryForm.ShowDialog() == Forms.DialogResult.OK) {
                var sourceCS = csLibraryForm.SelectedDefinition as MgCoordinateSystem;
                var code = sourceCS.CsCode;
                var fac = new MgCoordinateSystemFactory();
                var wkt = fac.ConvertCoordinateSystemCodeToWkt(code);
                // clicked
                var clickButton = (Button)sender;
                int index = datasourceSelectedIndex(clickButton);
                publishConfiguration.DWGConfigurationCollection[index].SetOverrideCS(code, wkt);
            }
        }

        /// <summary>
        /// Toggles the external-reference flag of one row's file. Local files are left unchanged
        /// and the toolbar state is not refreshed for them.
        /// </summary>
        void datasourceExternalButton_Click(object sender, RoutedEventArgs e) {
            var clickButton = (Button)sender;
            int index = datasourceSelectedIndex(clickButton);
            var dwgConfig = publishConfiguration.DWGConfigurationCollection[index];
            if (!DWGConfigurationViewModel.IsLocal(dwgConfig.FileName)) {
                dwgConfig.IsExternalReference = !dwgConfig.IsExternalReference;
                SyncExternalRefButtonStatus();
            }
        }

        /// <summary>
        /// Uses the clicked row's file as the template source, whatever rows are selected.
        /// </summary>
        void datasourceTemplateButton_Click(object sender, RoutedEventArgs e) {
            var clickButton = (Button)sender;
            int index = datasourceSelectedIndex(clickButton);
            ApplyTemplate(index);
        }

        /// <summary>
        /// The context menu items reuse the toolbar handlers, which ignore sender and e.
        /// </summary>
        void assignCSMenuItem_Click(object sender, RoutedEventArgs e) {
            csButton_Click(sender, e);
        }

        void setExternalRefMenuItem_Click(object sender, RoutedEventArgs e) {
            externalRefButton_Click(sender, e);
        }

        void applyAsTemplateMenuItem_Click(object sender, RoutedEventArgs e) {
            templateButton_Click(sender, e);
        }

        void removeFilesMenuItem_Click(object sender, RoutedEventArgs e) {
            removeButton_Click(sender, e);
        }

        /// <summary>
        /// The Uri constructor used here needs an absolute URI string. With only DecodePixelWidth
        /// set, the image is decoded at that width and its height keeps the aspect ratio.
        /// </summary>
        BitmapImage GetImageSource(string imageFile, int pixelWidth) {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(imageFile);
            bitmap.DecodePixelWidth = pixelWidth;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>
        /// Publishing needs at least one file and a non-empty destination folder. Callers assign
        /// the result to publishButton.IsEnabled after each change.
        /// </summary>
        bool IsConfigurationFinished {
            get {
                return
                    publishConfiguration.DWGConfigurationCollection != null &&
                    publishConfiguration.DWGConfigurationCollection.Count > 0 &&
                    !string.IsNullOrEmpty(publishConfiguration.DestinationFolder);
            }
        }

        /// <summary>
        /// Cleans the names in one file's configuration: first each property of a feature class,
        /// then that class, then, after all its classes, the schema. Each name starts again from
        /// OriginalName, and the sibling names used to detect clashes are read again before each
        /// item. As a result, a name changed earlier in the loop is seen when later names are
        /// chosen.
        /// </summary>
        void NormalizeConfiguration(DWGPublishConfiguration dwgConfig) {
            foreach (var schemaConfig in dwgConfig.SchemaConfigurationCollection) {
                foreach(var fcConfig in schemaConfig.FeatureClassConfigurationCollection) {
                    foreach (var propertyConfig in fcConfig.PropertyConfigurationCollection) {
                        // Holds the current Name of every property in the same class, including
                        // this one.
                        var forbiddenList = fcConfig.PropertyConfigurationCollection.Select(p => p.Name).ToList();
                        propertyConfig.Name = GetNormalizedString(propertyConfig.OriginalName, forbiddenList, "Property");
                    }
                    var fcNameForbiddenList = schemaConfig.FeatureClassConfigurationCollection.Select(fc => fc.Name).ToList();
                    fcConfig.Name = GetNormalizedString(fcConfig.OriginalName, fcNameForbiddenList, "FeatureClass");
                }
                var schemaNameForbiddenList = dwgConfig.SchemaConfigurationCollection.Select(s => s.Name).ToList();
                schemaConfig.Name = GetNormalizedString(schemaConfig.OriginalName, schemaNameForbiddenList, "Schema");
            }
        }

        /// <summary>
        /// Removes every forbidden substring. If nothing was removed, the original is returned as
        /// it is, with no clash check. A name left empty or blank becomes defaultValue. A clash
        /// with forbiddenList then gets the lowest numeric suffix from 1 upward. For example,
        /// "Area:Size" becomes "AreaSize", or "AreaSize1" if "AreaSize" is taken. "???" becomes
        /// "Property", or "Property1" if that name exists.
        /// </summary>
        string GetNormalizedString(string originalValue, IList<string> forbiddenList, string defaultValue) {
            string normalized = FORBIDDEN_CHAR_LIST.Aggregate(originalValue, (current, forbiddenChar) => current.Replace(forbiddenChar, string.Empty));
            // Ordinal comparison, so only a real removal leads to renaming.
            if (string.Equals(normalized, originalValue)) {
                return originalValue;
            }

            if (string.IsNullOrWhiteSpace(normalized)) {
                normalized = defaultValue;
            }
            int index = 1;
            string result = normalized;
            // The list is a snapshot, so the loop ends once a suffix is found that is not in it.
            while (forbiddenList.Contains(result)) {
                result = normalized + index;
                index++;
            }
            return result;
        }

    }
}
