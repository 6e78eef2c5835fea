/*
 * Defines the plug-in hierarchy through which the Add Data UI offers data sources and data
 * targets. A source plug-in is activated to build its mapping control and, unless Activate is
 * overridden, a toolbar start button. Clicking that button calls CreateRegisteredDataSources,
 * which asks the concrete plug-in to create sources through a file dialog, an FDO connection
 * picker or a login dialog, then hands any non-empty result to PluginManager.Instance. Created
 * sources live in the mapping control, and profile loading searches those held sources by
 * connection string before building a new one through DataSourceFactory. Target plug-ins carry the
 * target, its option flags and empty hooks that run around an exchange.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Exchange.AddData.UI.Framework;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
	/// <summary>
	/// Base of every plug-in; it orders plug-ins by Name using the culture-sensitive
	/// string.CompareTo. Any object that is not a plug-in compares as 1, so this plug-in sorts
	/// after it. A null Name on this instance throws when compared.
	/// </summary>
	public abstract class AddDataPlugIn : System.IComparable
	{
        public string Name
        {
            get;
            set;
        }

        public int CompareTo(object obj)
        {
            if (obj is AddDataPlugIn)
                return Name.CompareTo((obj as AddDataPlugIn).Name);
            return 1;
        }
    }

    /// <summary>
    /// Source plug-in whose lifetime runs from Activate to Deactivate. Between those calls
    /// MappingImp holds the created sources and StartButton starts the creation of new ones.
    /// Subclasses supply AddDataSourceType and CreateDataSources.
    /// </summary>
    public abstract class AddDataSourcePlugIn : AddDataPlugIn
    {
        public System.Windows.Controls.Button StartButton
        {
            get;
            set;
        }

        public IMappingControl MappingImp
        {
            get;
            set;
        }

        public System.Uri IconUri
        {
            get;
            protected set;
        }

        public string StartButtonToolTip
        {
            get;
            protected set;
        }

        /// <summary>
        /// Derived from the AddDataSourceType of the concrete plug-in, so each subclass answers for
        /// its own source type without overriding this property.
        /// </summary>
        public virtual bool SupportsMergeBack
        {
            get
            {
                return Autodesk.Map.IM.Exchange.AddData.Framework.SupportsMergebackAttribute.DataSourceSupportsMergeback(AddDataSourceType);
            }
        }

        /// <summary>
        /// The mapping control is created first, so sources exist only after activation;
        /// DataSources returns an empty list and AddDataSources throws until this has run.
        /// </summary>
        public virtual void Activate()
        {
            CreateMappingControl();
            CreateStartButton();
        }

        /// <summary>
        /// Both members are left null afterwards. Calling this without a prior Activate fails,
        /// because the destroy methods dereference StartButton and MappingImp.
        /// </summary>
        public virtual void Deactivate()
        {
            DestroyMappingControl();
            DestroyStartButton();
        }

        /// <summary>
        /// Builds a 16x16 image button from IconUri and StartButtonToolTip, which subclass
        /// constructors set. The Click handler is attached here and detached in DestroyStartButton,
        /// so each create must be paired with one destroy.
        /// </summary>
        public virtual void CreateStartButton()
        {
            StartButton = new System.Windows.Controls.Button();
            StartButton.IsEnabled = true;

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = new System.Windows.Media.Imaging.BitmapImage(IconUri);
            image.Width = 16;
            image.Height = 16;
            StartButton.Content = image;
            StartButton.ToolTip = StartButtonToolTip;

            StartButton.Click += new RoutedEventHandler(StartButton_Click);
        }


        /// <summary>
        /// Expects CreateStartButton to have run, because StartButton is dereferenced before it is
        /// cleared.
        /// </summary>
        public virtual void DestroyStartButton()
        {
            StartButton.Click -= new RoutedEventHandler(StartButton_Click);
            StartButton = null;
        }

        public virtual void CreateMappingControl()
        {
            MappingImp = new DefaultMappingControl();
        }

        /// <summary>
        /// The wrapped control is disposed only when it implements IDisposable; the wrapper itself
        /// is then dropped.
        /// </summary>
        public virtual void DestroyMappingControl()
        {
            var disposable = MappingImp.MappingControl as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            MappingImp = null;
        }

        /// <summary>
        /// Returns an already held source when one matches the profile's connection string; that
        /// source reloads the profile. Otherwise a DataSourceFactory restricted to this plug-in's
        /// source type builds a new source. Any exception becomes errorMsg and a null result. A
        /// profile that names another source type yields null with an empty errorMsg, which tells
        /// the caller to try the next plug-in.
        /// </summary>
        public virtual IAddDataSource FindOrCreateSourceFromProfile(Autodesk.Map.IM.Exchange.AddData.Framework.AddDataProfileSchema profileSchema, out string errorMsg)
        {
            errorMsg = string.Empty;
            // A null DataSource in the profile means the profile names no type, so every plug-in
            // may accept it.
            if (profileSchema.DataSource != null && profileSchema.DataSource != AddDataSourceType.FullName)
                return null;
            IAddDataSource source = FindExistingSourceByConnectionId(profileSchema.SafeConnectionString);
            if (source != null)
            {
                source.LoadProfile(profileSchema , false);
                return source;
            }
            try
            {
                DataSourceFactory factory = new DataSourceFactory(new System.Type[] { AddDataSourceType }, true);
                source = factory.CreateDataSource(profileSchema);
            }
            catch (System.Exception e)
            {
                errorMsg = e.Message;
                source = null;
            }

            return source;
        }

        /// <summary>
        /// Same type check and lookup as FindOrCreateSourceFromProfile, but never creates a source
        /// and never reloads the profile.
        /// </summary>
        public virtual IAddDataSource FindExistingSourceByProfile(Autodesk.Map.IM.Exchange.AddData.Framework.AddDataProfileSchema profileSchema)
        {
            if (profileSchema.DataSource != null && profileSchema.DataSource != AddDataSourceType.FullName)
                return null;
            IAddDataSource source = FindExistingSourceByConnectionId(profileSchema.SafeConnectionString);
            return source;
        }

        /// <summary>
        /// Without a PluginManager instance this returns null before any dialog is shown. A null or
        /// empty result from CreateDataSources is returned but not registered.
        /// </summary>
        public virtual System.Collections.Generic.IList<IAddDataSource> CreateRegisteredDataSources(bool createMultiple = true, Collections.Generic.HashMap<string, string> parms = null)
        {
            if (PluginManager.Instance == null)
            {
                return null;
            }
            System.Collections.Generic.IList<IAddDataSource> sources = CreateDataSources(createMultiple, parms);
            if (sources != null && sources.Count > 0)
            {
                PluginManager.Instance.RegisterNewSources(this, sources);
            }
            return sources;
        }

        /// <summary>
        /// The first held source wins whose safe connection string or connection id equals the
        /// argument, compared case-insensitively under the invariant culture. A null argument
        /// matches nothing, because string.Equals returns false for null.
        /// </summary>
        protected virtual IAddDataSource FindExistingSourceByConnectionId(string connectionId)
        {
            if (DataSources != null)
            {
                foreach (IAddDataSource source in DataSources)
                {                 
                    if (source.ConnectionInfo.SafeConnectionString.Equals(connectionId, System.StringComparison.InvariantCultureIgnoreCase) ||
                        source.ConnectionInfo.ConnectionId.Equals(connectionId, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return source;
                    }                    
                }
            }
            return null;
        }


        public abstract System.Collections.Generic.IList<IAddDataSource> CreateDataSources(bool createMultiple, Collections.Generic.HashMap<string, string> parms = null);

        public abstract System.Type AddDataSourceType { get; }

        #region IDataSourceMappingControl implementation

        /// <summary>
        /// Adding needs a mapping control and throws AddDataException without one, while removing
        /// silently does nothing; a null collection is passed on to the mapping control unchanged.
        /// </summary>
        public void AddDataSources(ICollection<IAddDataSource> sources)
        {
            if (MappingImp == null)
                throw new AddDataException(string.Format(Properties.Resources.AddSourceCtlNull, "MappingImp"));
            MappingImp.AddDataSources(sources);
        }

        public void RemoveDataSources(ICollection<IAddDataSource> sources = null)
        {
            if (MappingImp != null)
                MappingImp.RemoveDataSources(sources);
        }

        /// <summary>
        /// With no mapping control a new empty list is returned each time, so items added to it are
        /// lost.
        /// </summary>
        public System.Collections.Generic.IList<IAddDataSource> DataSources
        {
            get
            {
                if (MappingImp == null)
                    return new List<IAddDataSource>();
                return MappingImp.DataSources;
            }
        }
        #endregion IDataSourceMappingControl implementation

        /// <summary>
        /// Starts as true; subclasses may override the property.
        /// </summary>
        public virtual bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
            set
            {
                isAvailable = value;
            }
        }
        bool isAvailable = true;

        /// <summary>
        /// Uses the defaults: multiple selection allowed and no parameters.
        /// </summary>
        void StartButton_Click(object sender, RoutedEventArgs e)
        {
            CreateRegisteredDataSources();
        }
    }

    /// <summary>
    /// File-based source plug-in. Creation goes through a file dialog whose filters come from
    /// FilterStringList, which subclasses must fill before CreateDataSources runs, because the loop
    /// below reads the list without a null check.
    /// </summary>
    public abstract class AddDataSourceFilePlugIn : AddDataSourcePlugIn
    {
        public AddDataSourceFilePlugIn()
            : base()
        {
            StartButton = null;
        }

        public System.Collections.Generic.List<string> FilterStringList
        {
            get;
            set;
        }
 
        /// <summary>
        /// The filter entries are joined with "|" to form the dialog's filter string. When the list
        /// yields nothing the method returns null without showing the dialog. A cancelled dialog
        /// also returns null.
        /// </summary>
        public override System.Collections.Generic.IList<IAddDataSource> CreateDataSources(bool createMultiple, Collections.Generic.HashMap<string, string> parms = null)
        {
            System.Collections.Generic.IList<IAddDataSource> sources = null;
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = createMultiple;
            ofd.CheckFileExists = true;

            System.Text.StringBuilder filter = new System.Text.StringBuilder();
            foreach (string filterString in FilterStringList)
            {
                if (filter.Length != 0)
                    filter.Append("|");
                filter.Append(filterString);
            }
            if (filter.Length == 0)
                return sources;
            ofd.Filter = filter.ToString();

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FilterIndex is 1-based. In GisFilePlugin, choosing the second filter gives
                // FilterIndex 2, then index 1, then ShpFileFilter, which is passed on with the
                // chosen file names.
                int filterIndex = ofd.FilterIndex - 1;
                string filterStr = FilterStringList[filterIndex];
                sources = CreateDataSources(ofd.FileNames, filterStr);
            }
            return sources;
        }

        public abstract System.Collections.Generic.IList<IAddDataSource> CreateDataSources(string[] fileNameArray, string filter);
    }

    /// <summary>
    /// Plug-in for SDF, SHP and SQLite files that creates GisFileSource instances and uses no start
    /// button.
    /// </summary>
    public class GisFilePlugin : AddDataSourceFilePlugIn
    {
        public GisFilePlugin()
            : base()
        {
            Name = "GisFilePlugin";
            // IconUri is still set here; DwgFilePlugin relies on it, because its constructor runs
            // after this one and replaces only Name and the filter list.
            IconUri = new System.Uri("Images/sdf_32x32.png", System.UriKind.Relative);
            FilterStringList = new System.Collections.Generic.List<string>();
            FilterStringList.Add(Properties.Resources.SdfFileFilter);
            FilterStringList.Add(Properties.Resources.ShpFileFilter);
            FilterStringList.Add(Properties.Resources.SQLiteFileFilter);
        }

        public override System.Type AddDataSourceType
        {
            get 
            { 
                return typeof(GisFileSource);
            }
        }

        /// <summary>
        /// Creates only the mapping control, so StartButton stays null for this plug-in.
        /// </summary>
        public override void Activate()
        {
            CreateMappingControl();
        }

        public override void Deactivate()
        {
            GisFileMappingControl gisFileMappingImp = MappingImp.MappingControl as GisFileMappingControl;
            if (gisFileMappingImp != null)
                gisFileMappingImp.Dispose();
            MappingImp = null;
        }

        /// <summary>
        /// Null or empty input gives null. Paths that do not exist are skipped with no message. The
        /// result is otherwise a list, empty when every file failed.
        /// </summary>
        public override System.Collections.Generic.IList<IAddDataSource> CreateDataSources(string[] fileNames, string filter)
        {
            if (fileNames == null || fileNames.Length <= 0)
                return null;
            System.Collections.Generic.List<IAddDataSource> sources = new System.Collections.Generic.List<IAddDataSource>();

            Autodesk.Gis.Map.UI.ProgressIndicator progressDlg = new Autodesk.Gis.Map.UI.ProgressIndicator();
            progressDlg.Start(Properties.Resources.AddingSourceFiles, Properties.Resources.CreatingNewSources, 1);
            try
            {
                foreach (string filePath in fileNames)
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                    if (fileInfo.Exists)
                    {
                        GisFileSource source = CreateEmptyDataSource();
                        // The SQLite filter selects the "OSGeo.SQLite" provider explicitly; for
                        // other filters null is passed and the provider is left to
                        // ValidateAndInitialize.
                        if (source.ValidateAndInitialize(filePath, filter == Properties.Resources.SQLiteFileFilter ? "OSGeo.SQLite" : null))
                        {
                            sources.Add(source);
                        }
                        else
                        {
                            // The progress indicator is ended before the warning box and restarted
                            // after it, so the box is not shown while the indicator runs.
                            progressDlg.End();
                            ReportInvalidSourceFile(filePath, filter);
                            progressDlg.Start(Properties.Resources.AddingSourceFiles, Properties.Resources.CreatingNewSources, 0);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when validation throws, so the indicator never stays open; the
                // exception still propagates.
                progressDlg.End();
                progressDlg.Dispose();
            }
            return sources;
        }

        /// <summary>
        /// Factory hook that lets subclasses choose the source type built by
        /// GisFilePlugin.CreateDataSources.
        /// </summary>
        protected virtual GisFileSource CreateEmptyDataSource()
        {
            return new GisFileSource();
        }
          
        protected void ReportInvalidSourceFile(string filePath, string filter)
        {
            System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.InvalidSourceFile, filePath, filter), Properties.Resources.WarningTitle);
        }

        /// <summary>
        /// Profiles that carry an Identifier are declined with null and an empty errorMsg; all
        /// others go through the base type check and lookup.
        /// </summary>
        public override IAddDataSource FindOrCreateSourceFromProfile(Autodesk.Map.IM.Exchange.AddData.Framework.AddDataProfileSchema profileSchema, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (profileSchema.Identifier != null)
                return null;

            return base.FindOrCreateSourceFromProfile(profileSchema, out errorMsg);
        }
    }

    /// <summary>
    /// DWG variant: it keeps the icon from GisFilePlugin but offers only the DWG filter and opens
    /// files with the Autodesk.DesignService provider.
    /// </summary>
    public class DwgFilePlugin : GisFilePlugin
    {
        public DwgFilePlugin()
            : base()
        {
            Name = "DwgFilePlugin";            
            FilterStringList = new System.Collections.Generic.List<string>();
            FilterStringList.Add(Properties.Resources.DwgFileFilter);
        }

        public override System.Type AddDataSourceType
        {
            get
            {
                return typeof(DwgFileSource);
            }
        }

        public override void Activate()
        {
            CreateMappingControl();
        }

        protected override GisFileSource CreateEmptyDataSource()
        {
            return new DwgFileSource();
        }

        /// <summary>
        /// Same loop as the base class, except that Description is set to the bare file name (for
        /// example "parcels.dwg") and validation exceptions are caught here rather than propagated.
        /// </summary>
        public override System.Collections.Generic.IList<IAddDataSource> CreateDataSources(string[] fileNames, string filter)
        {
            if (fileNames == null || fileNames.Length <= 0)
                return null;
            System.Collections.Generic.List<IAddDataSource> sources = new System.Collections.Generic.List<IAddDataSource>();

            Autodesk.Gis.Map.UI.ProgressIndicator progressDlg = new Autodesk.Gis.Map.UI.ProgressIndicator();
            progressDlg.Start(Properties.Resources.AddingSourceFiles, Properties.Resources.CreatingNewSources, 1);
            try
            {
                foreach (string filePath in fileNames)
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                    if (fileInfo.Exists)
                    {
                        DwgFileSource source = new DwgFileSource();
                        source.Description = fileInfo.Name;
                        bool isValid = false;
                        bool alreadyOpened = false;
                        try
                        {
                            isValid = source.ValidateAndInitialize(filePath, "Autodesk.DesignService");
                        }
                        catch (System.Exception ex)
                        {
                            // A sharing-violation message marks the drawing as already opened,
                            // which leads to a dedicated warning. Any other exception counts as an
                            // invalid file. In both cases isValid stays false.
                            if (ex.Message.Equals("eFileSharingViolation"))
                            {
                                alreadyOpened = true;
                            }
                            else
                            {
                                isValid = false;
                            }
                        }
                        if (isValid)
                        {
                            sources.Add(source);
                        }
                        else
                        {
                            progressDlg.End();
                            if( alreadyOpened )
                            {
                                ReportOpenedDwgError(filePath);
                            }
                            else
                            {
                                ReportInvalidSourceFile(filePath, filter);
                            }
                            progressDlg.Start(Properties.Resources.AddingSourceFiles, Properties.Resources.CreatingNewSources, 1);
                        }
                    }
                }
            }
            finally
            {
                progressDlg.End();
                progressDlg.Dispose();
            }
            return sources;
        }

        protected void ReportOpenedDwgError(string filePath)
        {
            System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.FailedToLoadOpenedDwgError, filePath), Properties.Resources.WarningTitle);
        }
    }

    /// <summary>
    /// Plug-in whose start button opens a modal picker of FDO connection resources; each selected
    /// resource becomes one FdoFeatureSource.
    /// </summary>
    public class FdoConnectionPlugin : AddDataSourcePlugIn
    {
        public FdoConnectionPlugin()
            : base()
        {
            Name = "FdoConnectionPlugin";
            IconUri = new System.Uri("Images/data.ico", System.UriKind.Relative);
            StartButtonToolTip = Properties.Resources.ImportDataFromFdoConnection;
        }
                
        public override System.Type AddDataSourceType
        {
            get
            {
                return typeof(FdoFeatureSource);
            }
        }

        const string SingleMode = "SingleMode";

        public override System.Collections.Generic.IList<IAddDataSource> CreateDataSources(bool createMultiple, Collections.Generic.HashMap<string, string> parms = null)
        {
            System.Collections.Generic.List<IAddDataSource> sources = new System.Collections.Generic.List<IAddDataSource>();

            AddData.Context.ImportFdoConnectionContext source = new AddData.Context.ImportFdoConnectionContext();

            // Single mode is turned on only when the SingleMode parameter equals "TRUE", ignoring
            // case; a missing key or any other value leaves it off.
            if (parms != null && parms.ContainsKey(SingleMode) && string.Compare(parms[SingleMode], "TRUE", true) == 0)
            {
                source.IsSingleMode = true;
            }

            bool? boolRet = Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new ImportFdoConnectionView()
               {
                   Owner = AddDataDialog.CurrentInstance, //If CurrentInstance is null, Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow will reset the Owner
                   WindowStartupLocation = WindowStartupLocation.CenterScreen,
                   DataContext = source,
               });
            
            // ShowModalWindow returns a nullable result; only an explicit true counts as
            // confirmation. A cancelled picker returns an empty list, not null.
            if (boolRet != null && (bool)boolRet)
            {
                foreach (OSGeo.MapGuide.MgResourceIdentifier resourceId in source.SelectedConnectionSources)
                {
                    // A resource that fails to become a source is reported in an error box and
                    // skipped, so the remaining selections are still added.
                    try
                    {
                        FdoFeatureSource featureSource = new FdoFeatureSource()
                        {
                            Identifier = resourceId,
                            Description = resourceId.Name,
                        };
                        sources.Add(featureSource);
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.MessageBox.Show(
                            string.Format(Properties.Resources.FdoConnectionInvalid, resourceId.Name, (ex.Message == null) ? string.Empty : ex.Message), 
                            Properties.Resources.Error, 
                            MessageBoxButton.OK, 
                            MessageBoxImage.Error);
                    }
                }
            }
            return sources;
        }
    }

    /// <summary>
    /// Plug-in for Industry Model connections that uses a login dialog, a dedicated mapping control
    /// and a start button whose state depends on whether any connection identifier exists.
    /// </summary>
    public class TopobaseSourcePlugin : AddDataSourcePlugIn
    {
        public TopobaseSourcePlugin()
            : base()
        {
            Name = "TopobaseSourcePlugin";
            IconUri = new System.Uri("Images/data.ico", System.UriKind.Relative);
            StartButtonToolTip = Properties.Resources.ImportDataFromIndustryModelConnection;
        }
        
        public override System.Type AddDataSourceType
        {
            get
            {
                return typeof(TopobaseSource);
            }
        }

        public override void CreateMappingControl()
        {
            MappingImp = new TopobaseMappingControl();
        }

        /// <summary>
        /// The base button is built first and then its image is replaced. With no connection
        /// identifiers the button is disabled and gets a different icon and tooltip, so the user
        /// cannot open an empty login dialog.
        /// </summary>
        public override void CreateStartButton()
        {
            base.CreateStartButton();
            
            if (IsStartButtonEnabled())
            {
                System.Windows.Controls.Image image = new System.Windows.Controls.Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("Images/datacat.ico", System.UriKind.Relative)),
                    Width = 16,
                    Height = 16,
                };
                StartButton.Content = image;
            }
            else
            {
                StartButton.IsEnabled = false;

                System.Windows.Controls.Image image = new System.Windows.Controls.Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("Images/Document.ico", System.UriKind.Relative)),
                    Width = 16,
                    Height = 16,
                };
                StartButton.Content = image;
                StartButton.ToolTip = Properties.Resources.NoIndustryModelConnectionAvailable;
            }
        }

        /// <summary>
        /// Queries the connection identifiers each time it is called, so the button state reflects
        /// the connections present when the button is created.
        /// </summary>
        private bool IsStartButtonEnabled()
        {
            var connections = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.CreateConnectionIdentifiers();
            return connections.Count > 0;
        }

        /// <summary>
        /// Copies every parameter from the login dialog into the new source's connection dictionary
        /// after the source is built from the dialog's connection.
        /// </summary>
        protected virtual IAddDataSource CreateDataSource(TopobaseLoginDialog topobaseLoginDialog)
        {
            Data.TBConnection connection = topobaseLoginDialog.TbConnection;
            IAddDataSource topobaseSrouce = CreateDataSource(connection);

            foreach (var parm in topobaseLoginDialog.Parms)
            {
                topobaseSrouce.ConnectionInfo.Dictionary.Add(parm.Key, parm.Value);
            }

            return topobaseSrouce;

        }
 
        protected virtual IAddDataSource CreateDataSource(Data.TBConnection tbConnection)
        {
            return new TopobaseSource(tbConnection);
        }

        /// <summary>
        /// A creation error is kept only when the profile's provider name starts with
        /// "OSGeo.SQLite", compared case-insensitively. For every other profile, including one with
        /// a null provider name, a null result comes back with an empty errorMsg.
        /// </summary>
        public override IAddDataSource FindOrCreateSourceFromProfile(Autodesk.Map.IM.Exchange.AddData.Framework.AddDataProfileSchema profileSchema, out string errorMsg)
        {
            errorMsg = string.Empty;
            IAddDataSource source = base.FindOrCreateSourceFromProfile(profileSchema, out errorMsg);
            if (source == null)
            {
                if (profileSchema.ProviderName == null || !profileSchema.ProviderName.StartsWith("OSGeo.SQLite", System.StringComparison.InvariantCultureIgnoreCase))
                    errorMsg = string.Empty;
            }
            return source;
        }

        /// <summary>
        /// The dialog is owned by the Add Data dialog only while that dialog is visible. The
        /// Connecting handler is attached just for the modal session, and the owner is cleared
        /// afterwards. Confirming yields a one-item list; cancelling yields null.
        /// </summary>
        public override System.Collections.Generic.IList<IAddDataSource> CreateDataSources(bool createMultiple, Collections.Generic.HashMap<string, string> parms = null)
        {
            System.Collections.Generic.List<IAddDataSource> sources = null;
            TopobaseLoginDialog topobaseLoginDialog = new TopobaseLoginDialog(parms);
            if ((AddDataDialog.CurrentInstance != null) && AddDataDialog.CurrentInstance.IsVisible)
                topobaseLoginDialog.Owner = AddDataDialog.CurrentInstance;
            topobaseLoginDialog.Connecting += OnConnecting;

            string loginTitle = LoginTitle;
            if (!string.IsNullOrEmpty(loginTitle))
            {
                topobaseLoginDialog.Title = loginTitle;
            }

            
            bool? boolRet = Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(topobaseLoginDialog);
            topobaseLoginDialog.Connecting -= OnConnecting;
            topobaseLoginDialog.Owner = null;

            if ((boolRet != null) && (bool)boolRet)
            {
                // convert into IAddDataSource
                IAddDataSource newSource = null;
                Autodesk.Gis.Map.UI.ProgressIndicator progressDlg = new Autodesk.Gis.Map.UI.ProgressIndicator();
                progressDlg.Start(Properties.Resources.AddingTopobaseSources, Properties.Resources.RegisteringIndustryModelSources, 1);
                // If building the source throws, the indicator is still ended and disposed and the
                // exception propagates to the caller.
                try
                {
                    newSource = CreateDataSource(topobaseLoginDialog);
                }
                finally
                {
                    progressDlg.End();
                    progressDlg.Dispose();
                }
                sources = new System.Collections.Generic.List<IAddDataSource> { newSource };
            }

            return sources;
        }

        /// <summary>
        /// Subclasses can return a title for the login dialog; null or empty keeps the dialog's own
        /// title.
        /// </summary>
        protected virtual string LoginTitle
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override to act on the dialog's Connecting event.
        /// </summary>
        protected virtual void OnConnecting(object sender, TopobaseLoginDialog.ConnectionCancelEvenArgs args)
        {            
        }
	}

    /// <summary>
    /// Base for target plug-ins. It holds the target created through CreateTarget and the option
    /// flags the UI sets; PreExchange and PostExchange are empty unless overridden.
    /// </summary>
    public abstract class AddDataTargetPlugIn : AddDataPlugIn
    {
        public IAddDataTarget DataTarget
        {
            get;
            set;
        }

        public abstract IAddDataTarget CreateTarget();

        public abstract string ValidationCheckBoxText { get; }

        public abstract string AddDataTitle { get; }

        public virtual bool IsRunValidateChecked
        {
            get;
            set;
        }

        public virtual bool IsPreviewForExtractChecked
        {
            get;
            set;
        }

        public virtual bool IsReinitializeTopologyChecked
        {
            get;
            set;
        }

        public virtual bool IsKeepSchematicGeometryChecked
        {
            get;
            set;
        }

        public virtual bool ClosedSetForFdoFeatureSource
        {
            get;
            set;
        }

        public virtual void PreExchange(AddDataManager addDataManager)
        {
        }

        public virtual void PostExchange(AddDataManager addDataManager)
        {
        }
    }
}
