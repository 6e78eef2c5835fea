/*
 * Windows Forms user control that serves as a DataConnect connection plug-in, collecting the
 * Service, Username, Password and DataStore values for an FDO provider and keeping them in step
 * with an FDO connection it owns. Initialize maps each parameter name to its control, creates the
 * connection through ReInitializeProvider and fills the controls with the provider's default
 * property values. Opening the document drop-down checks that the three text boxes are filled in,
 * copies the control values into the connection properties, opens the connection and lists the
 * datastores it enumerates. Failures become user messages, and ORA codes found in FDO exception
 * messages choose specific texts and error markers on the field labels. The text boxes' Validating
 * and Validated handlers set and clear those markers, and ConnectionParametersValid is true only
 * for an open connection with a DataStore set.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;

using Autodesk.Gis.Map.DataConnect.Plugins;
using Autodesk.Gis.Map.DataConnect;

using OSGeo.FDO;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.DataStore;
using OSGeo.FDO.Schema;

using Autodesk.Map.IM.Map.GWS.DataConnect.Properties;

namespace Autodesk.Map.IM.Map.GWS.DataConnect
{
    /// <summary>
    /// Represents the class that
    /// provides the user interface to prompt the user for the required parameters
    /// </summary>
    [CLSCompliant(false)]
    [DataConnectPlugin(new string[] { "Autodesk.Topobase.3.0", "Autodesk.Topobase.3.2" })]
    public partial class UIPlugin : System.Windows.Forms.UserControl, IDataConnectConnectionPlugin
    {
        #region Private members
        // The numeric values double as the ORA codes to look for: Unknown means an ORA code was
        // found but is not listed here, and Invalid means no usable code could be read from the
        // message.
        private enum SpecificOraValues
        {
            Unknown = -1,
            Invalid = -2,
            UnknownTns = 12154,
            InvalidUserPassword = 1017
        }
        // Default provider name; Initialize overwrites _providerName with the name the host passes
        // in.
        private const string TOPOBASE_FDO_PROVIDER_NAME = "Autodesk.Topobase.3.2";
        private const string TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME = "DataStore";
        private const string TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME = "Username";
        private const string TOPOBASE_FDO_PROVIDER_PASSWORD_PARAMETER_NAME = "Password";
        private const string TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME = "Service";
        private const string TOPOBASE_FDO_PROVIDER_JOB_ID_PARAMETER_NAME = "Job";
        // HelpFile combines the folder and file names, and ShowHelp opens the topic inside that
        // compiled help file.
        private const string DEFAULT_HELPFILE = "AdministratorGuide.chm";
        private const string DEFAULT_MAINHELPSUBDIRECTORY = "help";
        private const string DEFAULT_HELP_TOPIC = "add_topobase_connection_dialog_box.htm";
        // Owned by this control: ReInitializeProvider disposes and replaces it, and a failed
        // drop-down refresh disposes it and sets it to null, which later paths take as the signal
        // to create a new one.
        private IConnection _topobaseConnection = null;
        // Maps each FDO parameter name to the control whose Text carries its value; it stays empty
        // until Initialize fills it, so every loop over its keys does nothing before then.
        private Hashtable _parameterNameToControls = new Hashtable();
        // Stays null until Initialize, so ConnectionParameterNames returns null before that call.
        private string[] _propertyNames = null;
        // Matches "ORA-" at a word boundary followed by digits; the group repeats once per digit,
        // so callers read the whole match value instead of the group.
        private static readonly Regex OraMessageFinder = new Regex(
            @"\bORA-(\d)+",
            RegexOptions.Compiled);
        // Keyed by each enum member's numeric value and filled by the static constructor before
        // any instance can call ExtractOraError.
        private static readonly Dictionary<long, SpecificOraValues> OraMessageMappings =
            new Dictionary<long, SpecificOraValues>();

        protected string title = null;
        protected string description = null;
        protected string company = null;
        protected string version = null;
        protected Type[] dependencies = null;

        // Set by Attach, cleared by Detach and exposed through Host.
        protected IDataConnectPluginHost _host = null;

        protected string _providerName = TOPOBASE_FDO_PROVIDER_NAME;

        /// <summary>
        /// Check if the plug-in is initialized
        /// </summary>
        protected bool initialized = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UIPlugin()
            : base()
        {
            // Creates the controls only; the parameter-to-control map and the connection wait for
            // Initialize.
            InitializeComponent();
        }

        #endregion

        #region IDataConnectPlugin Members

        /// <summary>
        /// Get the string representation of the name of the plug-in that will appear in the UI
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Get the string representation of the description of the plug-in that will appear in the UI
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Get the string representation of the company associated with the plug-in that will appear in the UI
        /// </summary>
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        /// <summary>
        /// Get the string presentation of the version of the plug-in that will appear in the UI
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Get the cdollection of other plugins this plugin is dependent upon
        /// </summary>
        public Type[] Dependencies
        {
            get { return dependencies; }
            set { dependencies = value; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the IDataConnectConnectionPlugin
        /// </summary>
        public void Dispose()
        {
            // The FDO connection is released first, while the control still exists.
            if (_topobaseConnection != null)
            {
                _topobaseConnection.Dispose();
                _topobaseConnection = null;
            }
            // Component.Dispose() calls Dispose(true) in the designer part, which disposes the
            // components container holding the error provider.
            base.Dispose();
        }

        #endregion

        #region IPlugin Members

        /// <summary>
        /// Attach this plugin to the specified host.
        /// <remarks>Use host to access services provided by it.
        /// </remarks>
        /// </summary>
        /// <param name="host">Represents the host object.</param>
        public void Attach(IDataConnectPluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Detach this plugin from its host.
        /// </summary>
        public void Detach()
        {
            _host = null;
        }

        #endregion

        #region IDataConnectConnectionPlugin Members

        /// <summary>
        /// Get the control to display.  This is the ui displayed to the users for them
        /// to set values for the specified connection parameters.  These values will be
        /// used to make the actual data connection.
        /// </summary>
        public UserControl ClientControl
        {
            // The plug-in is its own UI, so the host embeds this control directly.
            get { return this; }
        }

        /// <summary>
        /// Get the collection of available connection parameters for the specified data connection.
        /// These parameters are the specific parameters the data connection requires to connect to the spatial/forms data source.
        /// These names can then be used to set the appropriate values for this connection.
        /// </summary>
        public string[] ConnectionParameterNames
        {
            // After Initialize the order is DataStore, Username, Password, Service.
            get { return _propertyNames; }
        }

        /// <summary>
        /// Gets the value of the specified connection parameter.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <returns>Value of the parameter</returns>
        public string GetConnectionParameter(string name)
        {
            // Reads the controls, not the connection properties, so unsaved edits are returned;
            // names are compared case-sensitively and any other name yields null.
            if (name == TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME)
            {
                return textBoxSeviceName.Text;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME)
            {
                return textBoxTbSysName.Text;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_PASSWORD_PARAMETER_NAME)
            {
                return textBoxTbSysPassword.Text;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME)
            {
                return comboBoxDocument.Text;
            }
            return null;
        }

        /// <summary>
        /// Sets the value of the specified connection parameter
        /// </summary>
        /// <param name="name">Specified parameter</param>
        /// <param name="value">New value of the parameter</param>
        public void SetConnectionParameter(string name, string value)
        {
            // Only the controls change; the connection properties catch up later in
            // UpdateConnectionParametersFromControlValues. Unknown names are ignored and no
            // ParameterValueChangedEvent is raised here.
            if (name == TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME)
            {
                textBoxSeviceName.Text = value;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME)
            {
                textBoxTbSysName.Text = value;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_PASSWORD_PARAMETER_NAME)
            {
                textBoxTbSysPassword.Text = value;
            }
            else if (name == TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME)
            {
                comboBoxDocument.Text = value;
            }
        }

        /// <summary>
        /// Get information about whether or not the parameters are valid
        /// </summary>
        public bool ConnectionParametersValid
        {
            get
            {
                // All three conditions must hold: a connection exists, it is open and its
                // DataStore property is non-empty. After a failed drop-down refresh the connection
                // is null, so this returns false.
                if (_topobaseConnection != null)
                {
                    if (_topobaseConnection.ConnectionState != ConnectionState.ConnectionState_Open)
                    {
                        return false;
                    }
                    using (IConnectionInfo connectionInfo = _topobaseConnection.ConnectionInfo)
                    {
                        using (IConnectionPropertyDictionary connectionDictionary = connectionInfo.ConnectionProperties)
                        {
                            string databaseName = connectionDictionary.GetProperty(TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME);
                            if (string.IsNullOrEmpty(databaseName))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                return false;

            }
        }

        /// <summary>
        /// Sets connection parameters to default values.
        /// </summary>
        public void SetConnectionParametersToDefaults()
        {
            // Tells a failure to create the provider apart from a failure while loading default
            // values, so each can get its own message.
            bool providerInitialized = false;

            // Clears markers left by earlier validation or by an ORA error mapping.
            defaultErrorProvider.SetError(labelSeviceName, string.Empty);
            defaultErrorProvider.SetError(labelTbSysName, string.Empty);
            defaultErrorProvider.SetError(labelTbSysPassword, string.Empty);

            try
            {
                ReInitializeProvider();
                providerInitialized = true;
                // Passing false avoids recreating the connection that ReInitializeProvider just
                // built.
                UpdateControlsToDefaultValues(false);
            }
            catch (Exception ex)
            {
                if (providerInitialized == false)
                {
                    // The exception text is dropped here and only the generic
                    // provider-initialization message is shown.
                    ShowErrorMessage(Resources.ErrorProviderInit);
                }
                else
                {
                    ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Triggered when a connection parameter value has changed.
        /// </summary>
        public event ParameterValueChangedEventHandler ParameterValueChangedEvent;

        #endregion

        #region Private & protected methods

        // Loads the descriptive properties from the localized resources.
        private void InitializeInstance()
        {
            Title = Resources.Title;
            Description = Resources.Description;
            Company = Resources.Company;
            Version = Resources.Version;
        }

        // UpdateControlsToDefaultValues() with no argument recreates the connection again, so this
        // path builds the connection twice and keeps only the second one.
        private void InitializeProvider()
        {
            ReInitializeProvider();
            UpdateControlsToDefaultValues();
        }

        // Empties the document list because its entries came from the old connection, disposes
        // that connection and creates a new, unopened one for _providerName; the connection
        // manager is disposed once the connection exists.
        private void ReInitializeProvider()
        {
            comboBoxDocument.Items.Clear();
            if (_topobaseConnection != null)
            {
                _topobaseConnection.Dispose();
                _topobaseConnection = null;
            }
            using (IConnectionManager autodeskConnectionManager = FeatureAccessManager.GetConnectionManager())
            {
                _topobaseConnection = autodeskConnectionManager.CreateConnection(_providerName);
            }
        }

        private void UpdateControlsToDefaultValues()
        {
            UpdateControlsToDefaultValues(true);
        }

        // Copies each parameter's provider default into its control and raises
        // ParameterValueChangedEvent once per parameter, in Hashtable key order, which need not
        // match _propertyNames.
        private void UpdateControlsToDefaultValues(bool reinitProvider)
        {
            bool fireStatusChanged = false;
            SuspendLayout();
            // When true the connection is rebuilt before the defaults are read, so earlier
            // property edits on the old connection are discarded.
            if (reinitProvider == true)
            {
                ReInitializeProvider();
            }
            try
            {
                // Needs a non-null _topobaseConnection; if it is null the exception propagates to
                // the caller after the finally block runs.
                using (IConnectionInfo connectionInfo = _topobaseConnection.ConnectionInfo)
                {
                    using (IConnectionPropertyDictionary connectionDictionary = connectionInfo.ConnectionProperties)
                    {
                        foreach (string autodeskPropertyName in _parameterNameToControls.Keys)
                        {
                            string propertyValue = connectionDictionary.GetPropertyDefault(autodeskPropertyName);
                            System.Windows.Forms.Control renderer = (System.Windows.Forms.Control)_parameterNameToControls[autodeskPropertyName];
                            renderer.Text = propertyValue;
                            if (ParameterValueChangedEvent != null)
                            {
                                ParameterValueChangedEvent(this,
                                    new ParameterValueChangedEventArgs(autodeskPropertyName));
                            }
                        }
                        // Set only after every control has been filled, so a failure partway
                        // through still reaches the cleanup below.
                        fireStatusChanged = true;
                    }
                }
            }
            finally
            {
                // On failure the document list is emptied so no stale datastores stay selectable;
                // the exception itself still propagates.
                if (fireStatusChanged == false)
                {
                    comboBoxDocument.Items.Clear();
                }
                ResumeLayout();
            }

        }

        // Returns true when there is no connection or when any control's text differs from the
        // stored property. For example, with Service "ORCL" stored and "orcl" typed, the
        // case-sensitive comparison reports a change.
        private bool CheckIfParametersHaveChanged()
        {
            if (_topobaseConnection != null)
            {
                using (IConnectionInfo connectionInfo = _topobaseConnection.ConnectionInfo)
                {
                    using (IConnectionPropertyDictionary connectionDictionary = connectionInfo.ConnectionProperties)
                    {
                        foreach (string autodeskPropertyName in _parameterNameToControls.Keys)
                        {
                            string plugInProperty = connectionDictionary.GetProperty(autodeskPropertyName);
                            System.Windows.Forms.Control renderer = (System.Windows.Forms.Control)_parameterNameToControls[autodeskPropertyName];

                            if (renderer.Text != plugInProperty)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        // Pushes control values into the connection properties and notifies listeners for each one
        // written; it needs a non-null connection.
        private void UpdateConnectionParametersFromControlValues()
        {
            using (IConnectionInfo connectionInfo = _topobaseConnection.ConnectionInfo)
            {
                using (IConnectionPropertyDictionary connectionDictionary = connectionInfo.ConnectionProperties)
                {
                    foreach (string autodeskPropertyName in _parameterNameToControls.Keys)
                    {
                        string plugInProperty = connectionDictionary.GetProperty(autodeskPropertyName);
                        System.Windows.Forms.Control renderer =
                            (System.Windows.Forms.Control) _parameterNameToControls[autodeskPropertyName];

                        // A property is written when the text differs, and DataStore is also
                        // rewritten whenever its stored value is non-empty, even if it matches. So
                        // DataStore "A" stored with "A" selected is written again and its event
                        // raised.
                        if ((renderer.Text != plugInProperty) ||
                            ((autodeskPropertyName == TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME) &&
                             (plugInProperty != string.Empty)))
                        {
                            connectionDictionary.SetProperty(
                                autodeskPropertyName,
                                renderer.Text);

                            if (ParameterValueChangedEvent != null)
                            {
                                ParameterValueChangedEvent(this,
                                    new ParameterValueChangedEventArgs(autodeskPropertyName));
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Control events

        // Runs when the document list is about to open, and refreshes the datastore list only when
        // the text fields are filled in and something calls for a reconnect.
        private void comboBoxWorkspace_DropDown(object sender, EventArgs e)
        {
            if (ValidateUserControls(true) == true)
            {
                // The user entered valid parameters. We can reconnect using them (the geodatabase should
                // absolutely be reachable)
                bool hadError = false;
                bool providerInitialized = false;
                bool localPropertiesHaveChanged = false;
                string cultureSpecificMessage = null;
                // With no connection or an empty list there is nothing to reuse, so the refresh is
                // forced.
                if ((_topobaseConnection == null) ||
                    (comboBoxDocument.Items.Count == 0))
                {
                    hadError = true;
                }
                else
                {
                    try
                    {
                        // If the comparison throws, that is taken as an error and also forces a
                        // refresh.
                        localPropertiesHaveChanged = CheckIfParametersHaveChanged();
                    }
                    catch (Exception)
                    {
                        hadError = true;
                    }
                }
                if (localPropertiesHaveChanged ||
                    hadError)
                {
                    try
                    {
                        //lock handling of display till work is committed.
                        comboBoxDocument.SuspendLayout();
                        // Cleared before the reconnect so a failure leaves no datastores from the
                        // previous credentials in the list.
                        comboBoxDocument.Items.Clear();

                        // The new connection replaces the old one, which is why the control values
                        // must be pushed into its properties again before opening.
                        ReInitializeProvider();
                        providerInitialized = true;
                        UpdateConnectionParametersFromControlValues();
                        // False means Open did not reach the open state without throwing; the
                        // generic open error is shown.
                        if (FillWorkspaceComboBox() == false)
                        {
                            cultureSpecificMessage = Resources.ErrorConnectionOpen;
                        }
                    }
                    catch (OSGeo.FDO.Common.Exception osGeoException)
                    {
                        // Before the provider exists, an FDO exception means creation failed;
                        // after it exists, the message is searched for an ORA code.
                        if (providerInitialized == true)
                        {
                            cultureSpecificMessage = GetOraErrorMessage(osGeoException);
                        }
                        else
                        {
                            cultureSpecificMessage = Resources.ErrorProviderInit;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (providerInitialized == true)
                        {
                            cultureSpecificMessage = BuildSystemErrorMessage(ex);
                        }
                        else
                        {
                            cultureSpecificMessage = Resources.ErrorProviderInit;
                        }
                    }
                    finally
                    {
                        comboBoxDocument.ResumeLayout(); // notifies that we are done work on the collection

                        // Any message means failure: the list is emptied, the user is told, and
                        // the connection is closed and discarded, so the next drop-down starts
                        // with a null connection and retries from scratch.
                        if (cultureSpecificMessage != null)
                        {
                            comboBoxDocument.Items.Clear();
                            ShowErrorMessage(cultureSpecificMessage);

                            ForceConnectionClose(_topobaseConnection);

                            // The field is cleared before Dispose so nothing later in this handler
                            // can reach a disposed connection through it.
                            IConnection oldConn = _topobaseConnection;
                            _topobaseConnection = null;
                            if (oldConn != null)
                            {
                                // old workspace may get locked so it needs to be re-created.
                                oldConn.Dispose();
                            }
                        }
                    }
                }
            }
            else
            {
                // Some text field is empty: validation has already marked it, and the connection
                // is only rebuilt, which also empties the document list.
                string cultureSpecificMessage = null;
                try
                {
                    comboBoxDocument.SuspendLayout();
                    // just validate the provider and flush the available workspaces
                    ReInitializeProvider();
                }
                catch (OSGeo.FDO.Common.Exception osGeoException)
                {
                    cultureSpecificMessage = GetOraErrorMessage(osGeoException);
                }
                catch (Exception ex)
                {
                    cultureSpecificMessage = BuildSystemErrorMessage(ex);
                }
                finally
                {
                    comboBoxDocument.ResumeLayout(); // notifies that we are done work on the collection
                    if (cultureSpecificMessage != null)
                    {
                        // Unlike ShowErrorMessage, this box has the control as owner and uses the
                        // Title resource as caption.
                        MessageBox.Show(this, cultureSpecificMessage,
                            Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        // Turns an FDO exception into a message; the ORA codes for a bad user or password and for
        // an unknown service also mark the matching labels.
        private string GetOraErrorMessage(OSGeo.FDO.Common.Exception osGeoException)
        {
            string cultureSpecificMessage;
            long extractedOraCode;
            switch (ExtractOraError(osGeoException, out extractedOraCode))
            {
                // Invalid covers an empty message, a message without an ORA code, and a code too
                // large to parse.
                case SpecificOraValues.Invalid: // also default not found
                    cultureSpecificMessage = BuildSystemErrorMessage(osGeoException);
                    break;
                case SpecificOraValues.Unknown:
                    // For an ORA code that is not listed, the raw FDO message follows the generic
                    // Oracle text so the code stays visible.
                    cultureSpecificMessage = Resources.ErrorOracle + "\n" +
                                             osGeoException.Message;
                    break;
                case SpecificOraValues.InvalidUserPassword:
                    cultureSpecificMessage = Resources.ErrorOracleInvalidUser;
                    // Both credential labels are marked because the code does not say which of the
                    // two is wrong.
                    defaultErrorProvider.SetError(labelTbSysName, Resources.ValidationTbsysName);
                    defaultErrorProvider.SetError(labelTbSysPassword, Resources.ValidationTbsysPassword);
                    break;
                case SpecificOraValues.UnknownTns:
                    cultureSpecificMessage = Resources.ErrorOracleTns;
                    // Only the service label is marked, since this code concerns the service name.
                    defaultErrorProvider.SetError(labelSeviceName, Resources.ValidationServiceName);
                    break;
                default:
                    cultureSpecificMessage = BuildSystemErrorMessage(osGeoException);
                    break;
            }
            return cultureSpecificMessage;
        }

        // Reads the first ORA code in the message: "... ORA-01017: ..." gives "01017", parsed as
        // 1017, which is listed and returns InvalidUserPassword; "ORA-00942" gives 942, which is
        // not listed, so it returns Unknown with 942 in the out parameter.
        private SpecificOraValues ExtractOraError(OSGeo.FDO.Common.Exception autodeskException, out long oraErrorCodeOut)
        {

            if (autodeskException == null)
            {
                throw new ArgumentNullException("autodeskException");
            }
            SpecificOraValues result;
            string fdoMessage = autodeskException.Message;
            if ((fdoMessage == null) ||
                (fdoMessage.Length == 0))
            {
                result = SpecificOraValues.Invalid;
                oraErrorCodeOut = (long)result;
            }
            else
            {
                // Only the first match counts, so a message naming several ORA codes is classified
                // by the earliest one.
                MatchCollection matches = OraMessageFinder.Matches(fdoMessage);
                if (matches.Count == 0)
                {
                    result = SpecificOraValues.Invalid;
                    oraErrorCodeOut = (long)result;
                }
                else
                {
                    Match oraMessage = matches[0];
                    // Drops the four characters of "ORA-", leaving only digits.
                    string oraErrorCode = oraMessage.Value.Substring(4);
                    try
                    {
                        // The text holds only digits, so parsing can fail only by overflow, for
                        // example with twenty digits.
                        long lOraErrorCode = Int64.Parse(oraErrorCode);
                        // The -1 and -2 keys can never match here because the parsed text has no
                        // minus sign.
                        if (OraMessageMappings.ContainsKey(lOraErrorCode))
                        {
                            result = (SpecificOraValues)lOraErrorCode;
                            // For a listed code the out value is the same number as the enum
                            // member.
                            oraErrorCodeOut = (long)result;
                        }
                        else
                        {
                            result = SpecificOraValues.Unknown;
                            oraErrorCodeOut = lOraErrorCode;
                        }
                    }
                    catch (OverflowException)
                    {
                        result = SpecificOraValues.Invalid;
                        oraErrorCodeOut = (long)result;
                    }
                }
            }
            return result;
        }

        // Runs once before first use, so OraMessageMappings holds all four enum values before any
        // ExtractOraError call.
        static UIPlugin()
        {
            foreach (SpecificOraValues value in Enum.GetValues(typeof(SpecificOraValues)))
            {
                OraMessageMappings.Add((long)value, value);
            }
        }

        // Closes without letting any exception escape; a null connection is ignored, which lets
        // failure paths call this before knowing whether a connection exists.
        private void ForceConnectionClose(IConnection connectionToClose)
        {
            if (connectionToClose != null)
            {
                try
                {
                    connectionToClose.Close();
                }
                catch (Exception)
                {
                    //Ignore
                }
            }
        }

        // Opens the connection with the properties already pushed into it and, on success, adds
        // every datastore the provider enumerates to the list; the caller must empty the list
        // first, because this only adds entries.
        private bool FillWorkspaceComboBox()
        {
            // Remember the original cursor, so we can restore once we done
            Cursor origCursor = Cursor.Current == null ? Cursors.Default : Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                //this can sometimes fail without explanation, better to explicitly do a close.
                ForceConnectionClose(_topobaseConnection);

                //new connection

                ConnectionState connOpenState = _topobaseConnection.Open();

                // A non-open state is reported through the return value instead of an exception.
                bool autodeskConnectionOk = (connOpenState == ConnectionState.ConnectionState_Open);
                if (autodeskConnectionOk)
                {

                    using (IConnectionInfo connectionInfo = _topobaseConnection.ConnectionInfo)
                    {
                        using (IConnectionPropertyDictionary connectionDictionary = connectionInfo.ConnectionProperties)
                        {
                            // Each autocomplete list is replaced with the single lowercased value
                            // the open connection holds for that parameter.
                            textBoxSeviceName.AutoCompleteCustomSource.Clear();
                            textBoxSeviceName.AutoCompleteCustomSource.Add(connectionDictionary.GetProperty(TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME).ToLower());

                            textBoxTbSysName.AutoCompleteCustomSource.Clear();
                            textBoxTbSysName.AutoCompleteCustomSource.Add(connectionDictionary.GetProperty(TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME).ToLower());

                            // The datastore choices come from the provider's enumeration of
                            // DataStore values for the current credentials.
                            string[] databases = connectionDictionary.EnumeratePropertyValues(TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME);
                            foreach (string database in databases)
                            {
                                comboBoxDocument.Items.Add(database);
                            }
                        }
                    }

                }
                // Returned from inside try, so the cursor is restored on success, on failure and
                // when an exception is thrown.
                return autodeskConnectionOk;
            }
            finally
            {
                // origCursor was already replaced with Cursors.Default when Cursor.Current was
                // null, so this check always passes.
                if (origCursor != null)
                {
                    Cursor.Current = origCursor;
                }
            }
        }

        // Prefixes a non-empty exception message with the localized text, one per line; a null or
        // empty localized text throws instead.
        private string BuildSystemErrorMessage(string cultureSpecificMessage, Exception exception)
        {
            if (cultureSpecificMessage != null)
            {
                if (cultureSpecificMessage.Length > 0)
                {
                    if (exception != null)
                    {
                        string exMessage = exception.Message;
                        string systemMessage = exMessage;
                        // An exception without a message leaves only the localized text.
                        if ((exMessage != null) && (systemMessage.Length > 0))
                        {
                            return cultureSpecificMessage + "\n" + systemMessage;
                        }
                    }
                    return cultureSpecificMessage;
                }
                else
                {
                    throw new ArgumentException("Argument cultureSpecificMessage must not be empty");
                }
            }
            else
            {
                throw new ArgumentNullException("cultureSpecificMessage");
            }
        }

        // Uses the unknown-system prefix when the exception has a message, and the plain
        // unknown-error text when the exception or its message is missing.
        private string BuildSystemErrorMessage(Exception exception)
        {
            if ((exception != null) &&
                (string.IsNullOrEmpty(exception.Message) == false))
            {
                return BuildSystemErrorMessage(Resources.ErrorUnkownSystem, exception);
            }
            else
            {
                return Resources.ErrorUnknown;
            }
        }

        // Shows a modal error box with no owner window and the error caption resource.
        private void ShowErrorMessage(string cultureSpecificErrorMessage)
        {
            MessageBox.Show(cultureSpecificErrorMessage, Resources.ErrorBoxCaption,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ShowErrorMessage(Exception ex)
        {
            ShowErrorMessage(BuildSystemErrorMessage(ex));
        }

        // Also builds the connection if it is missing, so choosing a document and pressing OK
        // works without the drop-down refresh having run.
        private void comboBoxDocument_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Attempt to connect. Make sure provider is setup in case they click OK only.
            bool initialized = true;
            if (_topobaseConnection == null)
            {
                try
                {
                    // InitializeProvider fills the controls with defaults, so fields typed before
                    // this point are overwritten.
                    InitializeProvider();
                }
                catch (Exception ex)
                {
                    initialized = false;
                    ShowErrorMessage(BuildSystemErrorMessage(Resources.ErrorProviderInit, ex));
                }
            }
            if (initialized == true)
            {
                // Writes every changed control value into the connection and raises events for
                // those written.
                UpdateConnectionParametersFromControlValues();
                if (ParameterValueChangedEvent != null)
                {
                    // Raised again unconditionally, so listeners hear about DataStore on every
                    // selection change.
                    ParameterValueChangedEvent(this, new ParameterValueChangedEventArgs(TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME));
                }
            }
        }

        // Records in Tag whether the field is non-empty, for ServiceNameValidated to read; focus
        // is never held back.
        private void ValidateServiceName(object sender, CancelEventArgs e)
        {
            e.Cancel = false; // Always setting to false in order to indicate if the error is valid. If no error, caption is cleared abd error icon disappears
            textBoxSeviceName.Tag =
                ValidateUserControl(textBoxSeviceName, labelSeviceName, Resources.ValidationServiceName);
        }

        // Clears the marker unless Tag holds false, so a missing or non-bool Tag also clears it.
        private void ServiceNameValidated(object sender, EventArgs e)
        {
            object tagged = textBoxSeviceName.Tag;
            if ((tagged == null) ||
                (!(tagged is bool)) ||
                ((bool)tagged))
            {
                //It's OK or unknow whether it's OK. Hide it.
                defaultErrorProvider.SetError(labelSeviceName, string.Empty);
            }
        }

        // Same pattern as ValidateServiceName, for the user name field.
        private void ValidateTbsysName(object sender, CancelEventArgs e)
        {
            e.Cancel = false; // Always setting to false in order to indicate if the error is valid. If no error, caption is cleared abd error icon disappears
            textBoxTbSysName.Tag =
                ValidateUserControl(textBoxTbSysName, labelTbSysName, Resources.ValidationTbsysName);
        }

        // Mirrors ServiceNameValidated for the user name label.
        private void TbsysNameValidated(object sender, EventArgs e)
        {
            object tagged = textBoxTbSysName.Tag;
            if ((tagged == null) ||
                (!(tagged is bool)) ||
                ((bool)tagged))
            {
                //It's OK or unknow whether it's OK. Hide it.
                defaultErrorProvider.SetError(labelTbSysName, string.Empty);
            }
        }

        // Same pattern as ValidateServiceName, for the password field.
        private void ValidateTbsysPassword(object sender, CancelEventArgs e)
        {
            e.Cancel = false; // Always setting to false in order to indicate if the error is valid. If no error, caption is cleared abd error icon disappears
            textBoxTbSysPassword.Tag =
                ValidateUserControl(textBoxTbSysPassword, labelTbSysPassword, Resources.ValidationTbsysPassword);
        }

        // Mirrors ServiceNameValidated for the password label.
        private void TbsysPasswordValidated(object sender, EventArgs e)
        {
            object tagged = textBoxTbSysPassword.Tag;
            if ((tagged == null) ||
                (!(tagged is bool)) ||
                ((bool)tagged))
            {
                //It's OK or unknow whether it's OK. Hide it.
                defaultErrorProvider.SetError(labelTbSysPassword, string.Empty);
            }
        }

        // A field is valid when its text is non-empty; whitespace counts as text. A null
        // indication control falls back to the text box itself.
        private bool ValidateUserControl(TextBox textBoxToValidate, Control errorInidicationControl,
                                           string errorMessage)
        {
            bool isValid = textBoxToValidate.Text.Length > 0;
            if (errorInidicationControl == null)
            {
                errorInidicationControl = textBoxToValidate;
            }

            // A null or empty message skips the error provider entirely, which lets
            // ValidateUserControls(false) check without touching any marker.
            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                if (isValid)
                {
                    //Clear the error
                    errorMessage = string.Empty;
                }

                // A valid field gets an empty message, which removes the marker.
                defaultErrorProvider.SetError(errorInidicationControl, errorMessage);
            }
            return isValid;
        }

        // Checks Service, then Username, then Password and stops at the first empty one, so only
        // that field is marked. For example, with Service filled and Username empty, the user
        // label is marked, Password is not checked, and the result is false.
        private bool ValidateUserControls(bool handleError)
        {
            if (ValidateUserControl(textBoxSeviceName, labelSeviceName, handleError ? Resources.ValidationServiceName : null))
            {
                if (ValidateUserControl(textBoxTbSysName, labelTbSysName, handleError ? Resources.ValidationTbsysName : null))
                {
                    return (ValidateUserControl(textBoxTbSysPassword, labelTbSysPassword, handleError ? Resources.ValidationTbsysPassword : null));
                }
            }
            return false;
        }

        #endregion

        #region IDataConnectConnectionPlugin Public members

        /// <summary>
        /// Initializes the provider
        /// </summary>
        /// <param name="providerName">The name of the provider.</param>
        public void Initialize(string providerName)
        {
            // The host must call this once before the parameter methods work; a second call would
            // add duplicate keys, which Hashtable.Add rejects with an exception.
            InitializeInstance();
            _propertyNames = new string[]{TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME,
                                          TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME,
                                          TOPOBASE_FDO_PROVIDER_PASSWORD_PARAMETER_NAME,
                                          TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME};
            // These entries decide which controls every property loop reads and writes.
            _parameterNameToControls.Add(TOPOBASE_FDO_PROVIDER_DATASTORE_PARAMETER_NAME, comboBoxDocument);
            _parameterNameToControls.Add(TOPOBASE_FDO_PROVIDER_USERNAME_PARAMETER_NAME, textBoxTbSysName);
            _parameterNameToControls.Add(TOPOBASE_FDO_PROVIDER_PASSWORD_PARAMETER_NAME, textBoxTbSysPassword);
            _parameterNameToControls.Add(TOPOBASE_FDO_PROVIDER_SERVICE_PARAMETER_NAME, textBoxSeviceName);

            // Set before InitializeProvider so the connection is created for the host's provider
            // and not the default name.
            _providerName = providerName;
            try
            {
                // Recreates the connection and fills the controls with defaults; initialized
                // becomes true only if both succeed.
                InitializeProvider();
                initialized = true;

            }
            catch (Exception)
            {
                // Failure is absorbed: the connection is closed and set to null so later handlers
                // rebuild it on demand, and initialized stays false.
                ForceConnectionClose(_topobaseConnection);
                _topobaseConnection = null;
            }
        }


        /// <summary>
        /// Returns the name of the provider
        /// </summary>
        public string ProviderName
        {
            // Returns the default name until Initialize replaces it.
            get { return _providerName; }
        }

        /// <summary>
        /// Gets the plug-in host that was attached by DataConnect
        /// </summary>
        public IDataConnectPluginHost Host
        {
            // Null before Attach and after Detach.
            get { return _host; }
        }

        #endregion

        #region IDataConnectConnectionPlugin Private members

        /// <summary>
        /// Open and display the help
        /// </summary>
        private void ShowHelp()
        {
            // HelpFile throws if the assembly has no parent folder; a missing help file shows
            // nothing.
            string htmlHelpFile = HelpFile();
            // Open and display the help
            if (File.Exists(htmlHelpFile))
            {
                Help.ShowHelp(this, htmlHelpFile, HelpNavigator.Topic, DEFAULT_HELP_TOPIC);
            }
        }

        /// <summary>
        /// Returns the default help file
        /// </summary>
        private string HelpFile()
        {
            string helpFile = string.Empty;
            // The folder that holds this plug-in's assembly file.
            DirectoryInfo dataConnectDirInfo = Directory.GetParent(this.GetType().Assembly.Location);
            if (dataConnectDirInfo == null)
            {
                throw new DataConnectException(Resources.sDataConnectFolderNotAvaible);
            }
            // The help folder lies beside the folder two levels above the assembly's folder: an
            // assembly in R/A/B gives R/help/AdministratorGuide.chm.
            DirectoryInfo redistPath = dataConnectDirInfo.Parent;
            // Get the default help path
            helpFile = Path.Combine(redistPath.Parent.FullName, DEFAULT_MAINHELPSUBDIRECTORY);
            // Get the help file path
            helpFile = Path.Combine(helpFile, DEFAULT_HELPFILE);
            return helpFile;
        }

        #endregion

        #region Control Events

        // Raised by Windows Forms when the user asks for help, for example with F1, while this
        // control has focus.
        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            //Open help
            ShowHelp();
        }

        #endregion
    }
}
