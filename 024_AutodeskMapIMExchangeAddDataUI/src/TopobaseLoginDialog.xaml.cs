/*
 * Collects and checks the connection for an Industry Model database, either as a direct connection
 * or as an enterprise login. An enterprise login first opens a system connection for the user,
 * lists its industry models, and then opens the chosen model's connection. The constructor takes a
 * string map, and Parms builds the same keys again, so a caller can reopen the dialog in the state
 * it was left in. OnLoaded binds the shared login context and picks the starting database type.
 * ConnectButton_Click validates the system connection. ValidateOnOK and OnOK open the TBConnection
 * and raise Connecting, which lets subscribers veto it. For Oracle in enterprise mode, the Open
 * button must fill the job list before OK is pressed, because OK then only reads the selected job
 * and does not validate again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ErrorStack = Autodesk.Gis.Map.HostMapApplicationServices;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.MetaData;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Settings;
using Autodesk.Map.IM.Sys;
using JetBrains.Annotations;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using HashMap=Autodesk.Map.IM.Collections.Generic.HashMap<string, string>;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaktionslogik für TopobaseLoginDialog.xaml
    /// </summary>
    public partial class TopobaseLoginDialog
    {
        /// <summary>
        /// Passed to Connecting handlers with the connection that was just opened. A handler that
        /// sets Cancel makes validation fail, and its ErrorMessage becomes the error that is shown.
        /// </summary>
        public class ConnectionCancelEvenArgs : System.ComponentModel.CancelEventArgs
        {
            public ConnectionCancelEvenArgs(TBConnection tbConnection)
            {
                TBConnection = tbConnection;
            }
            public TBConnection TBConnection { get; private set; }
            public string ErrorMessage { get; set; }
        }

        public delegate void ConnectionEventHandler(object sender, ConnectionCancelEvenArgs args);

        /// <summary>
        /// Raised by ValdiateIMConnection after the connection has opened and before validation
        /// succeeds. With no subscribers, every opened connection is accepted.
        /// </summary>
        public event ConnectionEventHandler Connecting;

        /// <summary>
        /// Reads the keys JobId, EnterpriseName, IndustryModelName, ConnectionType and
        /// ConnectionString. A missing or blank value leaves the property at its default. For
        /// example, a map holding only EnterpriseName "admin" sets only EnterpriseUserName.
        /// </summary>
        public TopobaseLoginDialog(HashMap parms = null)
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            // -1 means no job; OnOK and ValidateOnOK both test against it.
            ActiveJobId = -1;
            
            if (parms != null)
            {
                ConnectionIdentifier conIdentifier = null;
                
                if (parms.Keys.Contains("JobId"))
                {
                    long tmpAsLong = -1;
                    string tmpAsString = parms["JobId"];
                
                    // A non-numeric value such as "abc", or a value of "-1", leaves ActiveJobId at
                    // -1.
                    if (!string.IsNullOrWhiteSpace(tmpAsString) && long.TryParse(tmpAsString, out tmpAsLong) && tmpAsLong != -1)
                    {
                        ActiveJobId = tmpAsLong;
                    }
                }

                if (parms.Keys.Contains("EnterpriseName"))
                {
                    var tmpAsString = "";
                    tmpAsString = parms["EnterpriseName"];
                    if (!string.IsNullOrWhiteSpace(tmpAsString))
                    {
                        EnterpriseUserName = tmpAsString;
                    }
                }

                if (parms.Keys.Contains("IndustryModelName"))
                {
                    var tmpAsString = "";
                    tmpAsString = parms["IndustryModelName"];
                    if (!string.IsNullOrWhiteSpace(tmpAsString))
                    {
                        IndustryModelName = tmpAsString;
                    }
                }

                string connectionType = "";
                string connectionString = "";

                if (parms.Keys.Contains("ConnectionType"))
                {
                    connectionType = parms["ConnectionType"];
                }

                if (parms.Keys.Contains("ConnectionString"))
                {
                    connectionString = parms["ConnectionString"];
                }

                // An identifier is built only when both values are non-blank and TryCreate accepts
                // the type. Otherwise ConnectionIdentifier stays null, and OnLoaded falls back to
                // the last used database type.
                if (!string.IsNullOrWhiteSpace(connectionType) && !string.IsNullOrWhiteSpace(connectionString))
                {
                    if (ConnectionIdentifier.TryCreate(connectionType, out conIdentifier))
                    {
                        conIdentifier.SafeConnectionString = connectionString;
                    }
                }

                if (null != conIdentifier)
                {
                    ConnectionIdentifier = conIdentifier;
                }
            }

        }

        /// <summary>
        /// Holds the last used database type and the enterprise user name under SettingsDiskThema
        /// with global dependency, for reading in OnLoaded and writing after a successful login.
        /// </summary>
        readonly Disk diskSettings = new Disk();

        /// <summary>
        /// Conncetion Settings Disk Thema.
        /// </summary>
        public const string SettingsDiskThema = "Autodesk.Map.IM.Exchange.AddData";

        /// <summary>
        /// Conncetion Settings Dependency.
        /// </summary>
        public const Dependency SettingsDependency = Dependency.Global;

        private const string EnterpriseUserNameSettingsKey = "EnterpriseUserName";
        private const string LastUsedDatabaseTypeKey = "LastUsedDatabaseType";

        /// <summary>
        /// Null until ValdiateIMConnection first runs. In enterprise mode it refers to the selected
        /// model's connection rather than a new one.
        /// </summary>
        private TBConnection tbConnection;

        readonly TopobaseLoginContext loginContext = new TopobaseLoginContext();

        /// <summary>
        /// Gets the FdoConnectionInfo for the current connection 
        /// </summary>
        /// <returns>FdoConnectionInfo</returns>
        [NotNull]
        public FdoConnectionInfo GetFdoConnectionInfo()
        {
            // Needs a successful validation first, because both the context identifier and
            // TbConnection are dereferenced without checks.
            var connInfo = new FdoConnectionInfo
            {
                ProviderName = loginContext.ConnectionIdentifier.FdoProviderName,
                ConnectionString = TbConnection.Identifier.FullConnectionString
            };
            return connInfo;
        }

        [NotNull]
        public string GetConnectionDescription()
        {
            return TbConnection.Identifier.ShortConnectionString;
        }
        
        public long ActiveJobId { get; set; }
        public string EnterpriseUserName { get; set; }
        public string IndustryModelName { get; set; }
        public ConnectionIdentifier ConnectionIdentifier { get; set; }

        /// <summary>
        /// Builds the map the constructor reads. ConnectionIdentifier is dereferenced without a
        /// check, so it must be set, as it is after OnOK succeeds.
        /// </summary>
        public HashMap Parms {
            get
            {
                var parms = new HashMap();

                if (tbConnection != null)
                {
                    if (tbConnection.SupportsJobs && tbConnection.IsJobEnabled && tbConnection.Jobs.Selected != null)
                    {
                        // JobId is written only when a job is selected; a missing key reopens
                        // the dialog with no job chosen.
                        parms.Add("JobId", System.Convert.ToString(tbConnection.Jobs.Selected.ID));
                    }
                }
                // Null names are added as they are; the constructor skips blank values, so they
                // reopen as unset.
                parms.Add("EnterpriseName", EnterpriseUserName);
                parms.Add("IndustryModelName", IndustryModelName);

                var connIn = ConnectionIdentifier;

                parms.Add("ConnectionType", connIn.DatabaseType);
                parms.Add("ConnectionString", connIn.SafeConnectionString);

                return parms;
            }
        } 

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set on load so the XAML bindings read and write loginContext.
            DataContext = loginContext;

            // first set the ConnectionDialogIdentifier (from the alias in *.sds),
            // except if the dialog had been opened with an ConnectionIdentifier
            if (ConnectionIdentifier != null)
            {
                // The context entry with the same DatabaseType is reused and given the passed
                // connection string. If no entry matches, the passed identifier itself is appended
                // and selected.
                loginContext.ConnectionIdentifier = null;

                foreach (var ci in loginContext.ConnectionIdentifiers)
                {
                    if (ci.DatabaseType.Equals(ConnectionIdentifier.DatabaseType))
                    {
                        loginContext.ConnectionIdentifier = ci;
                        ci.SafeConnectionString = ConnectionIdentifier.SafeConnectionString;
                        break;
                    }
                }

                if (loginContext.ConnectionIdentifier == null)
                {
                    loginContext.ConnectionIdentifiers.Add(ConnectionIdentifier);
                    loginContext.ConnectionIdentifier = ConnectionIdentifier;
                }
            }
            else
            {
                // With no passed identifier, the type saved by the last successful login is
                // preselected. If nothing matches, the context keeps its own selection and
                // ConnectionIdentifier stays null.
                string lastUsedDatabaseType = diskSettings.ReadString(SettingsDiskThema, LastUsedDatabaseTypeKey, SettingsDependency);

                foreach (var ci in loginContext.ConnectionIdentifiers)
                {
                    if (ci.DatabaseType.Equals(lastUsedDatabaseType))
                    {
                        loginContext.ConnectionIdentifier = ci;
                        ConnectionIdentifier = ci;
                        break;
                    }
                }
            }

            // now read und set the UserName (from Windows Registry or *.sds)
            if (!String.IsNullOrEmpty(EnterpriseUserName))
            {
                loginContext.EnterpriseUserName = EnterpriseUserName; 
            }
            else
            {
                // The stored name wins over the product default. A name passed in through the
                // constructor wins over both.
                loginContext.EnterpriseUserName = diskSettings.ReadString(SettingsDiskThema, EnterpriseUserNameSettingsKey, SettingsDependency, ProductInfo.DefaultEnterpriseUserName);
            }

            if (loginContext.ConnectionIdentifier != null) 
            {
                // In enterprise mode OK stays disabled until Connect succeeds.
                OKButton.IsEnabled = !loginContext.ConnectionIdentifier.EnterpriseMode;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // If the dialog closes without a true DialogResult, the system connection opened by
            // Connect is disposed. After a successful OK it stays in loginContext.
            if (!(DialogResult ?? false) && loginContext.SysConnection != null)
            {
                loginContext.SysConnection.Dispose();
                loginContext.SysConnection = null;
            }
        }

        /// <summary>
        /// Switches between the enterprise and direct-connection panels. Only Oracle in enterprise
        /// mode shows the job list and the Open button. Any open system connection is dropped
        /// because it was made for the previous database type.
        /// </summary>
        private void DatabaseTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // in Enterprise mode show different Controls
            if (loginContext.ConnectionIdentifier.EnterpriseMode)
            {
                panelNonEnterprise.Visibility = Visibility.Collapsed;
                panelEnterprise.Visibility = Visibility.Visible;
                if (loginContext.ConnectionIdentifier.DatabaseType.Equals("Oracle"))
                {
                    JobsDockPanel.Visibility = Visibility.Visible;
                    OpenButton.Visibility = Visibility.Visible;
                }
                else
                {
                    JobsDockPanel.Visibility = Visibility.Collapsed;
                    // Hidden keeps the button's layout space, while Collapsed removes it.
                    OpenButton.Visibility = Visibility.Hidden;
                }

                OKButton.IsEnabled = false;
            }
            else
            {
                panelNonEnterprise.Visibility = Visibility.Visible;
                panelEnterprise.Visibility = Visibility.Collapsed;
                JobsDockPanel.Visibility = Visibility.Collapsed;
                OKButton.IsEnabled = true;
            }

            if (loginContext.SysConnection != null)
            {
                loginContext.SysConnection.Dispose();
                loginContext.SysConnection = null;
            }
        }

        /// <summary>
        /// Opens the IM connection through ValdiateIMConnection. A direct connection persists its
        /// settings and last type. An enterprise connection locks the model choice and, for Oracle,
        /// fills the job list. On failure the error goes to the ErrorStack and a message box,
        /// unless the stack has entries and CMDDIA reads "1".
        /// </summary>
        private bool ValidateOnOK(object sender, RoutedEventArgs e)
        {
            string error;

            if (ValdiateIMConnection(out error))
            {
                if (!loginContext.ConnectionIdentifier.EnterpriseMode)
                {
                    // persit current ConnectionDialogIdentifier
                    NonEnterpriseConnectionIdentifierControl.PersistSettings();
                    diskSettings.Write(SettingsDiskThema, LastUsedDatabaseTypeKey, SettingsDependency, loginContext.ConnectionIdentifier.DatabaseType);
                }
                else
                {
                    // Open and the model panel are locked so the job list stays tied to the
                    // connection it came from; OK is now allowed.
                    OpenButton.IsEnabled = false;
                    IndustryModelDocPanel.IsEnabled = false;
                    OKButton.IsEnabled = true;
                    if (loginContext.ConnectionIdentifier.DatabaseType.Equals("Oracle"))
                    {
                        if (tbConnection != null && tbConnection.SupportsJobs && tbConnection.IsJobEnabled)
                        {
                            JobsDockPanel.IsEnabled = true;
                            comboxJobs.Items.Clear();
                            foreach (var job in tbConnection.Jobs)
                            {
                                AddJob(job);
                            }
                            // Index 0 is a default that the checks below override. ActiveJobId
                            // from the constructor takes precedence over the job the connection
                            // already has selected. If the lookup yields null, the first entry
                            // remains.
                            comboxJobs.SelectedIndex = 0;
                            Job defaultSelectedJob;
                            if (ActiveJobId != -1)
                            {
                                defaultSelectedJob = tbConnection.Jobs[ActiveJobId];
                                if (defaultSelectedJob != null)
                                {
                                    comboxJobs.SelectedValue = defaultSelectedJob;
                                }
                            }
                            else if (tbConnection.Jobs.Selected != null)
                            {
                                comboxJobs.SelectedValue = tbConnection.Jobs.Selected;
                            }
                        }
                        else
                        {
                            JobsDockPanel.IsEnabled = false;
                        }
                    }
                }
                ConnectionIdentifier = loginContext.ConnectionIdentifier;

                return true;
            }

            // The inner braces only form a scope; every failure path ends in returning false.
            bool showMessageBox = true;
            {
                if (ErrorStack.Application.ErrorStack.EntriesCount > 0)
                {
                    ErrorStack.Application.ErrorStack.Print(error);
                    var cmdDia = AcApp.GetSystemVariable("CMDDIA");
                    if (cmdDia != null && cmdDia.ToString() == "1") showMessageBox = false;
                }
                
                if (showMessageBox) MessageBox.Show(error, Properties.Resources.Error);

                return false;
            }
        }

        /// <summary>
        /// Runs the same validation as OK. The result is ignored here and shows only through the
        /// controls that ValidateOnOK enables or fills.
        /// </summary>
        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            ValidateOnOK(sender, e);
        }

        /// <summary>
        /// A job with no UseState is listed only if the user may select it and at least one topic's
        /// current state is not final, not deleted, and has editable features. A job with a
        /// UseState needs only the user check. The break adds each job at most once.
        /// </summary>
        private void AddJob(Job job)
        {
            if (ReferenceEquals(null, job.UseState))
            {
                if (job.CanBeSelectedByCurrentUser)
                {
                    foreach (JobTopic jobTopic in job.JobTopics)
                    {
                        JobState state = jobTopic.CurrentJobState;
                        if (!state.FinalState && !state.DeleteState && state.FeaturesEditable)
                        {
                            comboxJobs.Items.Add(job);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (job.CanBeSelectedByCurrentUser)
                {
                    comboxJobs.Items.Add(job);
                }
            }
        }

        /// <summary>
        /// Fills IndustryModelName and ActiveJobId from the enterprise selections, then closes with
        /// DialogResult true if ret stays true. Oracle in enterprise mode takes the job from the
        /// combo box filled by Open and marks it as selected on the connection. Every other case
        /// validates here.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            bool ret = true;

            // Cleared first so a direct connection reports an empty model name and job -1,
            // whatever the constructor set.
            IndustryModelName = "";
            ActiveJobId = -1;

            if (loginContext.ConnectionIdentifier.EnterpriseMode)
            {
                if (loginContext.EnterpriseIndustryModel != null)
                {
                    IndustryModelName = loginContext.EnterpriseIndustryModel.Name;
                }

                if (loginContext.ConnectionIdentifier.DatabaseType.Equals("Oracle"))
                {
                    if (tbConnection != null && tbConnection.SupportsJobs)
                    {
                        if(tbConnection.IsJobEnabled && comboxJobs.SelectedIndex != -1)
                        {
                            Job selectedJob = comboxJobs.SelectedValue as Job;
                            if (selectedJob != null)
                            {
                                tbConnection.Jobs.SetSelectedJob(selectedJob);
                                ActiveJobId = selectedJob.ID;
                            }
                        }
                    }
                }
                else
                {
                    ret = ValidateOnOK(sender, e);
                }
            }
            else
            {
                ret = ValidateOnOK(sender, e);
            }

            if (ret)
            {
                ConnectionIdentifier = loginContext.ConnectionIdentifier;
                DialogResult = true;

                Close();
            }
        }

        /// <summary>
        /// Validates in this order: it opens the system connection, checks that the user is a
        /// system user, checks the structure version, checks the enterprise user and password,
        /// loads meta tables, and requires at least one document. Each failure disposes the new
        /// connection and returns a message. Success replaces loginContext.SysConnection.
        /// </summary>
        private bool ValidateIMSysConnection(out string errorMessage)
        {
            errorMessage = string.Empty;

            if (loginContext.SysConnection != null && loginContext.SysConnection.IsOpen)
                loginContext.SysConnection.Close();

            var sysConnection = new SysConnection(loginContext.ConnectionIdentifier);

            try
            {
                sysConnection.Open();

                if (!sysConnection.IsOpen)
                {
                    errorMessage = Properties.Resources.ConnectionCouldNotBeOpened;
                    sysConnection.Dispose();
                    return false;
                }
            }
            catch (IMException err)
            {
                errorMessage = err.Message;
                sysConnection.Dispose();
                return false;
            }
            catch (InvalidOperationException err)
            {
                errorMessage = err.Message;
                sysConnection.Dispose();
                return false;
            }

            if (!sysConnection.IsTopobaseSystemUser)
            {
                errorMessage = Properties.Resources.NotAMap3DUser;
                sysConnection.Dispose();
                return false;
            }

            // Any non-zero result counts as failure; the message comes from this call itself.
            var intVersion = sysConnection.CheckStructureVersion(out   errorMessage);
            if (intVersion != 0)
            {
                sysConnection.Dispose();
                return false;
            }

            try
            {
                sysConnection.SetSelectedUser(loginContext.EnterpriseUserName, loginContext.EnterpriseUserPassword);
            }
            catch (InvalidUsernameException err)
            {
                errorMessage = err.Message;
                sysConnection.Dispose();
                return false;
            }
            catch (InvalidPasswordException err)
            {
                errorMessage = err.Message;
                sysConnection.Dispose();
                return false;
            }

            // Meta tables are loaded before Documents is read, since the document count below
            // depends on them.
            if (!sysConnection.HasMetaTablesLoaded)
                sysConnection.LoadMetaTables();

            // Zero documents leaves no industry model to choose, so login fails.
            if (sysConnection.Documents.Count == 0)
            {
                errorMessage = Properties.Resources.NoDocumentFound;
                sysConnection.Dispose();
                return false;
            }

            loginContext.SysConnection = sysConnection;

            return true;
        }

        public TBConnection TbConnection { get { return tbConnection; } }

        /// <summary>
        /// Enterprise mode reuses the selected model's TBConnection; a direct connection builds a
        /// new one over the local system connection. Opening it, raising Connecting, and any
        /// exception all end in either true, or false with a message and the connection disposed.
        /// </summary>
        private bool ValdiateIMConnection(out string errorMessage)
        {
            errorMessage = string.Empty;

            try
            {
                // Validate the connection to topobase.
                // Check if IM-User(FDO-User) user password is valid.
                if (loginContext.ConnectionIdentifier.EnterpriseMode)
                {
                    // An enterprise login with no industry model chosen fails before any
                    // connection is touched.
                    if (loginContext.EnterpriseIndustryModel == null)
                    {
                        errorMessage = Properties.Resources.SelectAnIndustryModel;
                        return false;
                    }

                    tbConnection = loginContext.EnterpriseIndustryModel.TBConnection;
                }
                else
                {
                    tbConnection = new TBConnection(loginContext.ConnectionIdentifier, false, LocalSysConnectionManager.Instance.LocalSysConnection);
                }

                if (!tbConnection.IsOpen)
                    tbConnection.Open();

                if (!tbConnection.IsOpen)
                {
                    errorMessage = Properties.Resources.ConnectionCouldNotBeOpened;
                    tbConnection.Dispose();
                    return false;
                }

                var args = new ConnectionCancelEvenArgs(tbConnection);
                FireConnectingEvent(args);

                // A vetoed connection is disposed, and the handler's message replaces the empty
                // default.
                if (args.Cancel == true)
                {
                    errorMessage = args.ErrorMessage;
                    tbConnection.Dispose();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (System.Exception err)
            {
                // Disposes whatever tbConnection refers to at the time of the exception.
                if (tbConnection != null)
                {
                    tbConnection.Dispose();
                }

                errorMessage = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Fires the <see cref="Connecting"/> Event.
        /// </summary>
        /// <param name="e">ConnectionCancelEvenArgs</param>
        /// <exception cref="ArgumentNullException">Thrown if <i>e</i> is null </exception>
        private void FireConnectingEvent([NotNull] ConnectionCancelEvenArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (this.Connecting != null)
            {
                Connecting(this, e);
            }
        }

        private void textBoxIndustryPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Copies every change into the context so ValidateIMSysConnection reads the current
            // password.
            loginContext.EnterpriseUserPassword = textBoxIndustryPassword.Password;
        }

        /// <summary>
        /// After the system connection is validated, it preselects the industry model whose name
        /// matches IndustryModelName and enables OK for non-Oracle types. It then stores the user
        /// name and database type for the next OnLoaded. On failure nothing is persisted.
        /// </summary>
        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            string error;
            if (!ValidateIMSysConnection(out error))
            {
                bool showMessageBox = true;
                if (ErrorStack.Application.ErrorStack.EntriesCount > 0)
                {
                    ErrorStack.Application.ErrorStack.Print(error);
                    var cmdDia = AcApp.GetSystemVariable("CMDDIA");
                    if (cmdDia != null && cmdDia.ToString() == "1") showMessageBox = false;
                }

                if (showMessageBox) MessageBox.Show(error, Properties.Resources.Error);

                return;
            }

            if (!String.IsNullOrEmpty(IndustryModelName))
            {
                foreach (var document in loginContext.EnterpriseIndustryModels)
                {
                    if (document.Name.Equals(IndustryModelName))
                    {
                        loginContext.EnterpriseIndustryModel = document;
                        break;
                    }
                }
            }

            // Oracle keeps OK disabled until Open has filled the job list.
            if (!loginContext.ConnectionIdentifier.DatabaseType.Equals("Oracle"))
            {
                OKButton.IsEnabled = true;
            }

            EnterpriseUserName = loginContext.EnterpriseUserName;

            // update settings
            EnterpriseConnectionIdentifierControl.PersistSettings();
            diskSettings.Write(SettingsDiskThema, EnterpriseUserNameSettingsKey, SettingsDependency, loginContext.EnterpriseUserName);
            diskSettings.Write(SettingsDiskThema, LastUsedDatabaseTypeKey, SettingsDependency, loginContext.ConnectionIdentifier.DatabaseType);
        }
    }
}
