/*
 * Gathers ODBC connection settings: a connection name, a source that is either a connection string
 * or a DSN sharing one text box, credentials, and a checkable schema list whose rows carry
 * identity, X, Y and Z column cells. SetPlugin fills the settings from the plugin's connection
 * properties or from defaults, and text edits rerun EnableControls. A MouseUp on an editable cell
 * records it in _iColHit/_iRowHit and embeds one of two shared drop-downs there: the multi-select
 * CheckComboBox for identity, the single-choice combo for X/Y/Z. Return saves the choice into the
 * cell text before removing the drop-down, while Leave only removes it. Each save and each item
 * check change reruns OnConnectButtonUpdateState, which validates the checked rows' column
 * choices.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <exclude/>
    ///<summary>Supplies users with controls to specify ODBC connection information.</summary>
    public partial class ODBCConnectionControl : UserControl
    {
        /// <summary>
        /// Member order matches the combo items added in the constructor: index 0 is Connection and
        /// index 1 is DSN, as mapped by the SourceType setter and
        /// comboBoxSourceType_SelectedIndexChanged.
        /// </summary>
        public enum OdbcSourceType { Connection, DSN };

        /// <summary>
        /// Null until SetPlugin runs; ItemHasLayer reads _plugin.FeatureSourceName without a null
        /// check, so SetPlugin must come before any layer check on list items.
        /// </summary>
        protected IDataConnectPlugin _plugin;

        /// <summary>
        /// Only comboBoxSourceType_SelectedIndexChanged assigns this after construction; the
        /// SourceType setter changes the combo selection and relies on that event to update the
        /// field.
        /// </summary>
        protected OdbcSourceType _sourceType;
        /// <summary>
        /// These two hold the text of the source kind that is not currently shown in
        /// textBoxSourceName; the kind that is shown lives in the text box itself and is copied
        /// back here on a type switch.
        /// </summary>
        protected string _sourceConnection;
        protected string _sourceDSN;

        /// <summary>
        /// The credentials are only stored and returned through their properties; no control in the
        /// designer layout is bound to them.
        /// </summary>
        protected string _strUserName;
        protected string _strPassword;
        protected bool _bRememberPassword;
        protected IConnection _testConnection;

        /// <summary>
        /// Null from the constructor and exposed read-only through Configuration.
        /// </summary>
        protected string _strConfiguration;

        /// <summary>
        /// Localized "none" choice: it is appended last to the X/Y/Z drop-down, put in as the combo
        /// text when a cell is empty, and turned back into an empty cell on save.
        /// </summary>
        protected string _strNoneColumnNameOption;
        /// <summary>
        /// Placeholder text for an identity cell without chosen columns; OnConnectButtonUpdateState
        /// skips the identity check when a cell holds exactly this text.
        /// </summary>
        protected string _strIdentityPropDesc;

        /// <summary>
        /// Subitem indices that follow the designer's column order (class 0, identity 1, X 2, Y 3,
        /// Z 4); AddSubItems appends subitems in this same order, so the two must change together.
        /// </summary>
        protected int _idxIdentityColumn;
        protected int _idxXColumn;
        protected int _idxYColumn;
        protected int _idxZColumn;

        /// <summary>
        /// Keyed by the class name taken from a list item's Tag; each value is an IList of column
        /// names offered for X/Y/Z and scanned by AddSubItems to auto-detect coordinates.
        /// </summary>
        protected Hashtable _classGeometricProperties;
        /// <summary>
        /// Class name to IList of column names offered in the identity CheckComboBox.
        /// </summary>
        protected Hashtable _classIdentityProperties;
        /// <summary>
        /// When a class has a non-empty entry here, AddSubItems writes it into the identity cell
        /// and listViewSchema_MouseUp never opens the identity drop-down, so that cell cannot be
        /// edited.
        /// </summary>
        protected Hashtable _classOriginalIdentityProperties;

        /// <summary>
        /// Each drop-down is a single instance reused for every cell; AddComboBoxToCell moves it
        /// into the clicked cell and RemoveComboBoxFromCell takes it out again.
        /// </summary>
        protected ComboBoxInputKey _comboBox;
        protected CheckComboBox _checkBoxComboBox;

        /// <summary>
        /// Cell whose drop-down is open, -1/-1 when none; comboBox_Leave and comboBox_KeyPress use
        /// _iColHit to tell which of the two drop-downs to save or remove.
        /// </summary>
        protected int _iColHit;
        protected int _iRowHit;

        /// <summary>Initializes a new instance of this class.</summary>
        public ODBCConnectionControl()
        {
            _plugin = null;

            // _sourceType starts as DSN, but the combo starts with no selection, so the first
            // SourceType assignment in SetPlugin changes the index and raises
            // SelectedIndexChanged.
            _sourceType = OdbcSourceType.DSN;
            _strUserName = string.Empty;
            _strPassword = string.Empty;
            _bRememberPassword = false;
            _testConnection = null;

            _strConfiguration = null;

            // Set before InitializeComponent and never changed afterwards.
            _idxIdentityColumn = 1;
            _idxXColumn = 2;
            _idxYColumn = 3;
            _idxZColumn = 4;

            // -1 in both means no cell currently has a drop-down open.
            _iColHit = -1;
            _iRowHit = -1;

            // Initialize the components.
            InitializeComponent();

            // Initialize the ComboBox controls.
            _comboBox = new ComboBoxInputKey();
            // Both drop-downs start hidden and outside any container; AddComboBoxToCell embeds
            // them in the list view and makes them visible.
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBox.FormattingEnabled = true;
            _comboBox.Location = new System.Drawing.Point(-1, -1);
            _comboBox.Name = "comboBoxSelectGeometricProperty";
            _comboBox.Size = new System.Drawing.Size(45,21);
            _comboBox.Visible = false;

            // The identity drop-down gets no DropDownStyle here, unlike the single-choice combo
            // above.
            _checkBoxComboBox = new CheckComboBox();
            _checkBoxComboBox.Location = new System.Drawing.Point(1,1);
            _checkBoxComboBox.Name = "comboBoxSelectIdentity";
            _checkBoxComboBox.Size = new System.Drawing.Size(45, 21);
            _checkBoxComboBox.Visible = false;

            // Initialize the ListView.
            _classGeometricProperties = new Hashtable();
            // All three tables start empty; AddSubItems and both LoadColumnComboBox overloads
            // treat a missing class key as "no columns".
            _classIdentityProperties = new Hashtable();
            _classOriginalIdentityProperties = new Hashtable();
            // Both localized strings are fetched once here and then compared by exact string
            // equality in the load, save and validation methods.
            _strNoneColumnNameOption = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.XYZ.None");
            _strIdentityPropDesc = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.Identity");

            // Each keystroke in either box reruns EnableControls, so Test Connection stays in step
            // with whether a name and a source are filled in.
            textBoxConnectionName.TextChanged += new EventHandler(Controls_TextChanged);
            textBoxSourceName.TextChanged += new EventHandler(Controls_TextChanged);

            // Sorting stays off so the items keep their insertion positions 0 = connection string
            // and 1 = DSN, which the SourceType setter and the SelectedIndexChanged switch assume.
            comboBoxSourceType.Sorted = false;
            comboBoxSourceType.Items.Clear();
            comboBoxSourceType.Items.Add(UIRes.ResourceMgr.Instance.GetString("ODBC.Connection.ComboBox.SourceType.ConnectionString"));
            comboBoxSourceType.Items.Add(UIRes.ResourceMgr.Instance.GetString("ODBC.Connection.ComboBox.SourceType.DSN"));
        }

        #region Public Methods and Properties

        /// <summary>Sets the plugin.</summary>
        /// <param name="plugin">Input IDataConnectPlugin.</param>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            // A null plugin throws before any field changes, leaving the control as it was.
            if (null == plugin)
            {
                // The exception carries no parameter name or message.
                throw new ArgumentNullException();
            }

            // Stored before anything else because the setters and ItemHasLayer below read _plugin.
            _plugin = plugin;

            // A non-empty FeatureSourceName means an existing feature source whose stored
            // properties are loaded; otherwise the fields are reset to defaults for a new one.
            if (false == string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                // Each key is checked for null before its value is cast to MgFdoProperty, so a
                // missing key becomes an empty string instead.
                IDictionary connectionProperties = plugin.ConnectionProperties;

                // Connection Name
                ConnectionName = plugin.FeatureSourceName;

                // Connection String
                if (null != connectionProperties["ConnectionString"])
                    SourceConnection = ((MgFdoProperty)connectionProperties["ConnectionString"]).CurrentValue;
                else
                    SourceConnection = string.Empty;

                // Data Source Name
                if (null != connectionProperties["DataSourceName"])
                    SourceDSN = ((MgFdoProperty)connectionProperties["DataSourceName"]).CurrentValue;
                else
                    SourceDSN = string.Empty;

                // Connection Source Type
                if (false == string.IsNullOrEmpty(SourceDSN))
                    SourceType = OdbcSourceType.DSN;
                else if (false == string.IsNullOrEmpty(SourceConnection))
                    SourceType = OdbcSourceType.Connection;
                else
                    SourceType = OdbcSourceType.DSN;

                // User name
                if (null != connectionProperties[plugin.PasswordRememberedParameterKey])
                {
                    // Need password.
                    if (null != connectionProperties["UserId"])
                        UserName = ((MgFdoProperty)connectionProperties["UserId"]).CurrentValue;
                    else
                        UserName = string.Empty;

                    // Credentials are read only when the plugin's PasswordRememberedParameterKey
                    // entry exists, and that entry alone decides RememberPassword.
                    if (null != connectionProperties["Password"])
                        Password = ((MgFdoProperty)connectionProperties["Password"]).CurrentValue;
                    else
                        Password = string.Empty;

                    // RememberPassword becomes true even when UserId and Password are missing and
                    // were set empty.
                    RememberPassword = true;
                }
                else
                {
                    // Without the remembered-password entry any stored UserId or Password is
                    // ignored, not loaded.
                    UserName = string.Empty;
                    Password = string.Empty;
                    RememberPassword = false;
                }

                // Runs only for an existing feature source; the new-source branch instead clears
                // the test connection and refreshes the button states.
                RelistClasses();
            }
            else
            {
                // ConnectionName comes from FeatureSourceHelper.GenerateUniqueName called with the
                // plugin's DefaultConnectionNamePrefix.
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                // SourceType is set before the source strings here, the reverse of the branch
                // above; with DSN active, setting SourceDSN also writes the text box.
                SourceType = OdbcSourceType.DSN;
                SourceConnection = string.Empty;
                SourceDSN = string.Empty;
                UserName = string.Empty;
                Password = string.Empty;
                RememberPassword = false;

                // This order matters: EnableControls reads ConnectionName and SourceDSN, so it
                // runs after they are assigned.
                ClearTestConnection();
                EnableControls();
            }
        }

        ///<summary>Gets the connection name.</summary>
        public string ConnectionName
        {
            get
            {
                // Trimmed, so a name of only spaces counts as empty in EnableControls.
                string strConnectionName = textBoxConnectionName.Text.Trim();
                // GC.KeepAlive(this) keeps this control reachable up to this call and has no other
                // effect; the same call recurs throughout the file.
                GC.KeepAlive(this);

                return strConnectionName;
            }
            set
            {
                // Writing the text raises textBoxConnectionName.TextChanged, which reruns
                // EnableControls.
                textBoxConnectionName.Text = value;
                GC.KeepAlive(this);
            }
        }

        ///<summary>Gets and sets the value of the user name.</summary>
        public string UserName
        {
            get { return _strUserName; }
            // The setters only skip assigning an equal value; they raise no events and touch no
            // control.
            set { if (_strUserName != value) _strUserName = value; }
        }

        ///<summary>Gets and sets the password.</summary>
        public string Password
        {
            get { return _strPassword; }
            set { if (_strPassword != value) _strPassword = value; }
        }

        ///<summary>Gets and sets the flag value for remembering the password.</summary>
        public bool RememberPassword
        {
            // The MarshalAs attributes marshal the bool as a single byte; managed callers see a
            // normal bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _bRememberPassword; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _bRememberPassword = value; }
        }

        ///<summary>Gets and sets the type of the source of the feature data.</summary>
        public OdbcSourceType SourceType
        {
            // Returns the field, which follows the combo only after its SelectedIndexChanged
            // handler has run.
            get { return _sourceType; }
            set
            {
                // Setting the same index again raises no SelectedIndexChanged, which is fine
                // because _sourceType already matches then; any other enum value leaves the combo
                // as it is.
                if (OdbcSourceType.Connection == value)
                    comboBoxSourceType.SelectedIndex = 0;
                else if (OdbcSourceType.DSN == value)
                    comboBoxSourceType.SelectedIndex = 1;

                GC.KeepAlive(this);
            }
        }

        ///<summary>Gets and sets the source connection.</summary>
        public string SourceConnection
        {
            // With Connection active this reads the live, trimmed text box; otherwise it returns
            // the stored value, which was saved untrimmed when the type was last switched.
            get
            {
                if (OdbcSourceType.Connection == SourceType)
                {
                    string strSourceConnection = textBoxSourceName.Text.Trim();
                    GC.KeepAlive(this);
                    return strSourceConnection;
                }
                else
                {
                    GC.KeepAlive(this);
                    return _sourceConnection;
                }
            }
            set
            {
                // The field is always updated, but the text box only when Connection is active, so
                // setting the inactive kind never overwrites what the user sees.
                _sourceConnection = value;

                if (OdbcSourceType.Connection == SourceType)
                    textBoxSourceName.Text = value;

                GC.KeepAlive(this);
            }
        }

        ///<summary>Gets and sets the source Data Source Name.</summary>
        public string SourceDSN
        {
            // Mirrors SourceConnection: the live trimmed text while DSN is active, otherwise the
            // value saved at the last type switch.
            get
            {
                if (OdbcSourceType.DSN == SourceType)
                {
                    string strSourceDSN = textBoxSourceName.Text.Trim();
                    GC.KeepAlive(this);
                    return strSourceDSN;
                }
                else
                {
                    GC.KeepAlive(this);
                    return _sourceDSN;
                }
            }
            // Always stores the value; the text box is written only while DSN is the active type.
            set
            {
                _sourceDSN = value;

                if (OdbcSourceType.DSN == SourceType)
                    textBoxSourceName.Text = value;

                    // Runs whether or not the text box was written.
                    GC.KeepAlive(this);
            }
        }

        ///<summary>Gets the configuration.</summary>
        public string Configuration { get { return _strConfiguration; } }
        #endregion

        #region Protected Methods
        ///<summary>Enables or disables UI controls.</summary>
        protected void EnableControls()
        {
            // The Browse button only makes sense for specifying a Data Source Name.
            buttonBrowseDSN.Enabled = (OdbcSourceType.DSN == SourceType);

            // The Test Connection button requires certain values to be set depending on the SourceType.
            if (SourceType == OdbcSourceType.DSN)
                buttonTestConnection.Enabled = ((!string.IsNullOrEmpty(ConnectionName) &&
                                                    !string.IsNullOrEmpty(SourceDSN)) ? true : false);
            else
                buttonTestConnection.Enabled = ((!string.IsNullOrEmpty(ConnectionName) &&
                                                    !string.IsNullOrEmpty(SourceConnection)) ? true : false);

            // The class list requires there to be a valid connection.
            buttonConnect.Visible = false;
            // Every call, including each keystroke through Controls_TextChanged, hides and
            // disables Connect and hides the schema list; nothing in this method shows them again.
            buttonConnect.Enabled = false;
            listViewSchema.Visible = false;

            // Example: DSN type, name "Conn1" and an empty source box leave Test Connection
            // disabled; typing a DSN enables it.
            GC.KeepAlive(this);
        }

        ///<summary>Reset class status with config string loaded.</summary>
        /// <param name="config">Configuration string of class items.</param>
        protected void ResetClassStatus(string config)
        {
            // A null or empty config leaves every item, its check state and its cells untouched.
            if (false == string.IsNullOrEmpty(config))
            {
                GenericTreeListViewItem lvItem;
                string strIdentityColumns;
                OdbcClassItem pClassProperty;

                // Filled by DataConnectUtils.GetOdbcClassItems and keyed by class name, which is
                // matched below against each item's Text, not its Tag.
                Hashtable lstClassProperty = new Hashtable();
                DataConnectUtils.GetOdbcClassItems(config, true, lstClassProperty);

                ListView.ListViewItemCollection items = listViewSchema.Items;
                for (int i = 0; i < items.Count; ++i)
                {
                    // Assumes every list item is a GenericTreeListViewItem; any other item type
                    // throws InvalidCastException here.
                    lvItem = (GenericTreeListViewItem)items[i];

                    // Each item is first enabled and unchecked, so classes absent from the config
                    // end up unchecked.
                    lvItem.ItemCheckBox.Enabled = true;
                    lvItem.ItemCheckBox.Checked = false;

                    if (lstClassProperty.Contains(lvItem.Text))
                    {
                        // Only non-empty X/Y/Z names from the config replace a cell; an empty one
                        // keeps whatever AddSubItems detected.
                        pClassProperty = (OdbcClassItem)lstClassProperty[lvItem.Text];

                        if (false == string.IsNullOrEmpty(pClassProperty.XColumnName))
                            lvItem.SubItems[_idxXColumn].Text = pClassProperty.XColumnName;

                        if (false == string.IsNullOrEmpty(pClassProperty.YColumnName))
                            lvItem.SubItems[_idxYColumn].Text = pClassProperty.YColumnName;

                        if (false == string.IsNullOrEmpty(pClassProperty.ZColumnName))
                            lvItem.SubItems[_idxZColumn].Text = pClassProperty.ZColumnName;

                        // Identity names are joined with the CheckComboBox delimiter padded by
                        // single spaces, the same format AddSubItems writes and LoadColumnComboBox
                        // splits again.
                        StringCollection colIdentity = pClassProperty.Identity;
                        if (null != colIdentity && colIdentity.Count > 0)
                        {
                            // Example: identity names ID and CODE become "ID <delimiter> CODE",
                            // with no delimiter after the last name.
                            strIdentityColumns = "";
                            for (int n = 0; n < colIdentity.Count; ++n)
                            {
                                strIdentityColumns = string.Concat(strIdentityColumns, colIdentity[n]);
                                if (n < colIdentity.Count - 1)
                                    strIdentityColumns = string.Concat(strIdentityColumns, " ", _checkBoxComboBox.Delimiter, " ");
                            }
                            // An empty or null identity list leaves the identity cell as it was.
                            lvItem.SubItems[_idxIdentityColumn].Text = strIdentityColumns;
                        }

                        // A configured class stays checked, but its checkbox is disabled when a
                        // layer in this feature source already uses it.
                        lvItem.ItemCheckBox.Enabled = (ItemHasLayer(lvItem) ? false : true);
                        lvItem.ItemCheckBox.Checked = true;
                    }
                }
            }
                        
            // Items in the list that are not in the config stay unchecked and enabled.
            GC.KeepAlive(this);
        }

        ///<summary>Adds list of column names to the end of column list for item.</summary>
        /// <param name="item">Item to add column name.</param>
        /// <param name="hasLayer">Boolean check whether it has layer.</param>
        protected void AddSubItems(GenericTreeListViewItem item, [MarshalAs(UnmanagedType.U1)] bool hasLayer)
        {
            // The (object) cast makes this a reference comparison, so a null item does nothing.
            if (null != (object)item)
            {
                // The X, Y, Z, latitude and longitude labels are localized strings compared
                // case-insensitively with each column name.
                string strName;
                string strXColumnName = string.Empty;
                string strYColumnName = string.Empty;
                string strZColumnName = string.Empty;
                string colItem;
                string strPropX = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.X");
                string strPropY = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.Y");
                string strPropZ = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.Z");
                string strPropLatitude = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.Latitude");
                string strPropLongitude = UIRes.ResourceMgr.Instance.GetString("ODBC.Property.Longitude");

                // Identity cell default: empty for a class that already has a layer, the identity
                // placeholder otherwise.
                if (hasLayer)
                    colItem = string.Empty;
                else
                    colItem = _strIdentityPropDesc;

                // The Tag text is the class key into all three Hashtables.
                strName = item.Tag.ToString();
                IList colName = (IList)_classGeometricProperties[strName];
                if (null != colName)
                {
                    // Columns are scanned in order: the first match for X or longitude becomes X
                    // and the first for Y or latitude becomes Y; each `continue` keeps one name
                    // from filling both X and Y.
                    foreach (string s in colName)
                    {
                        // Once X is found, later X or longitude matches are no longer taken as X
                        // and fall through to the Y and Z tests.
                        if (0 == strXColumnName.Length)
                        {
                            if ((0 == string.Compare(s, strPropX, true)) ||
                                (0 == string.Compare(s, strPropLongitude, true)))
                            {
                                strXColumnName = s;
                                continue;
                            }
                        }

                        if (0 == strYColumnName.Length)
                        {
                            if ((0 == string.Compare(s, strPropY, true)) ||
                                (0 == string.Compare(s, strPropLatitude, true)))
                            {
                                strYColumnName = s;
                                continue;
                            }
                        }

                        // The Z test has no "already found" guard, so the last matching column
                        // wins.
                        if (0 == string.Compare(s, strPropZ, true))
                        {
                            strZColumnName = s;
                        }
                    }
                }

                // X and Y must both be detected. Example: only a Z column found leaves all three
                // empty; X found without Y also clears X and Z.
                if (0 == strXColumnName.Length)
                {
                    strYColumnName = string.Empty;
                    strZColumnName = string.Empty;
                }
                else if (0 == strYColumnName.Length)
                {
                    strXColumnName = string.Empty;
                    strZColumnName = string.Empty;
                }

                // A non-empty original identity list overrides the default above, even for a class
                // that has a layer.
                IList prop = (IList)_classOriginalIdentityProperties[strName];
                if ((null != prop) && (0 != prop.Count))
                {
                    colItem = "";
                    string delimiter = "";
                    // The delimiter starts empty and becomes " <delimiter> " after the first name,
                    // so there is no leading separator. Example: [ID, CODE] gives "ID <delimiter>
                    // CODE".
                    foreach (string sIdentityColumn in prop)
                    {
                        colItem += string.Concat(delimiter, sIdentityColumn);
                        delimiter = string.Concat(" ", _checkBoxComboBox.Delimiter, " ");
                    }
                }

                // Appended after the item's existing subitems; indices 1 to 4 only line up with
                // the _idx fields if the item holds just its class text when this runs.
                item.SubItems.Add(colItem);
                item.SubItems.Add(strXColumnName);
                item.SubItems.Add(strYColumnName);
                item.SubItems.Add(strZColumnName);
                GC.KeepAlive(this);
            }
        }

        ///<summary>Clears the list view.</summary>
        protected void ClearListView()
        {
            // Need to explicitly remove the event handlers.
            for (int i = 0; i < listViewSchema.Items.Count; ++i)
            {
                // Each item's checkbox handlers are detached before Clear so that removed items no
                // longer call OnConnectButtonUpdateState on this control.
                GenericTreeListViewItem item = (GenericTreeListViewItem)listViewSchema.Items[i];
                item.ItemCheckBox.CheckedChanged -= new EventHandler(listViewSchema_ItemCheckedChanged);
                item.CheckBoxCheckStateChanged -= new EventHandler(listViewSchema_ItemCheckStateChanged);
            }

            // ListView.Clear removes the columns along with the items.
            listViewSchema.Clear();
            
            GC.KeepAlive(this);
        }

        ///<summary>Checks whether combo box for a cell is editable, only cells for X Column, Y Column, Z Column and Identity Property.</summary>
        /// <param name="iCol">Column index of item to check.</param>
        /// <param name="iRow">Row index of item to check.</param>
        ///<returns>true if it is editable.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsComboBoxEditable(int iCol, int iRow)
        {
            // A row or column outside the list's range is never editable.
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    // Only identity, X, Y and Z cells can be edited. Example: column 0, the class
                    // name, returns false.
                    if ((iCol != _idxXColumn) && (iCol != _idxYColumn) && (iCol != _idxZColumn) && (iCol != _idxIdentityColumn))
                    {
                        return false;
                    }

                    ListViewItem lviClass = listViewSchema.Items[iRow];
                    // Within an editable column the cell is editable unless the class is already
                    // used by a layer of this feature source.
                    return ((ItemHasLayer(lviClass)) ? false : true);
                }
                GC.KeepAlive(this);
                return false;
            }
            GC.KeepAlive(this);
            return false;
        }

        ///<summary>Checks whether list item has layer.</summary>
        /// <param name="lviClass">List item to check.</param>
        ///<returns>true if it has layer.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool ItemHasLayer(ListViewItem lviClass)
        {
            // Startup case when the plug-in is creating a new FeatureSource is not really interested in these connection settings.
            if (string.IsNullOrEmpty(_plugin.FeatureSourceName))
            {
                // A new feature source has no layers to conflict with, so nothing is locked.
                GC.KeepAlive(this);
                return false;
            }

            // Layers are looked up by the class name in the item's Tag; a null or empty result
            // means no layer uses the class.
            ArrayList lstLayerNames = LayerSourceHelper.NamesUsingFeatureClass(lviClass.Tag.ToString());
            if ((null != lstLayerNames) && (0 < lstLayerNames.Count))
            {
                foreach (string layerName in lstLayerNames)
                {
                    string layerFsName = LayerSourceHelper.FeatureSourceName(layerName);
                    // Case-sensitive string equality; a layer that uses the class from a different
                    // feature source does not count.
                    if (_plugin.FeatureSourceName == layerFsName)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }

            GC.KeepAlive(this);
            return false;
        }

        ///<summary>Displays combo box as dropdown shape for item over one cell selected.</summary>
        /// <param name="comboBox">Combo box to display.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void DisplayColumnComboBox(CheckComboBox comboBox, int iCol, int iRow)
        {
            // The drop-down is filled, then embedded and focused, and only then opened, so it
            // opens in its final position with current items.
            LoadColumnComboBox(comboBox, iCol, iRow);
            AddComboBoxToCell(comboBox, iCol, iRow);
            comboBox.DroppedDown = true;
            GC.KeepAlive(this);
        }
        
        ///<summary>Displays combo box as dropdown shape for item over one cell selected.</summary>
        /// <param name="comboBox">Combo box to display.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void DisplayColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            // Same sequence for the single-choice X/Y/Z drop-down.
            LoadColumnComboBox(comboBox, iCol, iRow);
            AddComboBoxToCell(comboBox, iCol, iRow);
            comboBox.DroppedDown = true;
            GC.KeepAlive(this);
        }

        ///<summary>Loads combo box for item over one cell selected.</summary>
        /// <param name="comboBox">Combo box to load.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void LoadColumnComboBox(CheckComboBox comboBox, int iCol, int iRow)
        {
            // Out-of-range rows or columns, and non-editable columns, leave the drop-down
            // unchanged.
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    if ((iCol == _idxXColumn) || (iCol == _idxYColumn) || (iCol == _idxZColumn) || (iCol == _idxIdentityColumn))
                    {
                        ListViewItem lviClass = listViewSchema.Items[iRow];
                        // The old text is trimmed before it is split or compared with the "none"
                        // text.
                        string strOldSelection = lviClass.SubItems[iCol].Text.Trim();

                        string strName = lviClass.Tag.ToString();

                        comboBox.BeginUpdate();
                        comboBox.Clear();

                        // The choices come from _classIdentityProperties; a class with no entry
                        // gets an empty list, but its Text is still set below.
                        IList colName = (IList)_classIdentityProperties[strName];
                        if (null != colName)
                        {
                            // A cell holding the "none" text loads every column unchecked.
                            if ((strOldSelection.Length != 0) && (strOldSelection == _strNoneColumnNameOption))
                            {
                                foreach (string sColumnName in colName)
                                {
                                    comboBox.AddItem(sColumnName, false);
                                }
                            }
                            else
                            {
                                // The split pieces are trimmed, since AddSubItems and
                                // ResetClassStatus write " <delimiter> " with spaces around it.
                                // Names that sat next to a delimiter are therefore compared
                                // without those spaces.
                                string[] keys = strOldSelection.Split(new Char[] { (char)comboBox.Delimiter });
                                // Example: the cell "ID <delimiter> CODE" with columns [ID, NAME,
                                // CODE] checks ID and CODE; matching is exact and case-sensitive.
                                for (int n = 0; n < keys.Length; ++n)
                                    keys[n] = keys[n].Trim();
                                foreach (string sColumnName in colName)
                                {
                                    // Placeholder text that equals no column name leaves every box
                                    // unchecked.
                                    bool bCheck = ((-1 != Array.IndexOf(keys, sColumnName)) ? true : false);
                                    comboBox.AddItem(sColumnName, bCheck);
                                }
                            }
                        }

                        // Select the current property and move it to the front of the list.
                        if (strOldSelection.Length == 0)
                        {
                            // An empty cell shows the "none" text in the drop-down.
                            strOldSelection = _strNoneColumnNameOption;
                        }

                        comboBox.Text = strOldSelection;
                        // EndUpdate pairs with the BeginUpdate above, so the list redraws once
                        // after all items are added.
                        comboBox.EndUpdate();
                        GC.KeepAlive(this);
                    }
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        ///<summary>Loads combo box for item over one cell selected.</summary>
        /// <param name="comboBox">Combo box to load.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void LoadColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            // The same range and column guards as the identity overload.
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    if ((iCol == _idxXColumn) || (iCol == _idxYColumn) || (iCol == _idxZColumn) || (iCol == _idxIdentityColumn))
                    {
                        ListViewItem lviClass = listViewSchema.Items[iRow];
                        // Not trimmed here; only the emptiness test below uses the trimmed text.
                        string strOldSelection = lviClass.SubItems[iCol].Text;

                        string strName = lviClass.Tag.ToString();

                        comboBox.BeginUpdate();
                        comboBox.Items.Clear();

                        // X/Y/Z choices come from _classGeometricProperties, each wrapped as an
                        // unchecked CheckComboBoxItem.
                        IList colName = (IList)_classGeometricProperties[strName];
                        if (null != colName)
                        {
                            foreach (string s in colName)
                            {
                                comboBox.Items.Add(new CheckComboBoxItem(s, false));
                            }
                            // The "none" choice is appended last, and only when the class has a
                            // column list; without one the list stays empty.
                            comboBox.Items.Add(new CheckComboBoxItem(_strNoneColumnNameOption, false));
                        }

                        // Select the current property and move it to the front of the list.
                        if (strOldSelection.Trim().Length == 0)
                        {
                            // A blank cell shows "none" in the drop-down.
                            strOldSelection = _strNoneColumnNameOption;
                        }

                        comboBox.Text = strOldSelection;
                        comboBox.EndUpdate();
                        GC.KeepAlive(this);
                    }
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        ///<summary>Saves contents in combo box when it gets focus.</summary>
        /// <param name="comboBox">Combo box to save.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void SaveColumnComboBox(CheckComboBox comboBox, int iCol, int iRow)
        {
            // Guards match the load methods, so a save for row -1 (no cell open) does nothing.
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    if ((iCol == _idxXColumn) || (iCol == _idxYColumn) || (iCol == _idxZColumn) || (iCol == _idxIdentityColumn))
                    {
                        ListViewItem lviClass = listViewSchema.Items[iRow];
                        string strSelection = string.Empty;

                        // With no box checked, the cell gets the identity placeholder rather than
                        // an empty string.
                        if (comboBox.CheckedCount == 0)
                            strSelection = _strIdentityPropDesc;
                        else
                            strSelection = comboBox.Text;

                        // The column count guard protects rows whose subitems were never appended
                        // by AddSubItems.
                        if (lviClass.SubItems.Count > iCol)
                            lviClass.SubItems[iCol].Text = strSelection;

                        // Any saved change reruns the Connect validation.
                        OnConnectButtonUpdateState();
                    }
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        ///<summary>Saves contents in combo box when it gets focus.</summary>
        /// <param name="comboBox">Combo box to save.</param>
        /// <param name="iCol">Column index of item selected.</param>
        /// <param name="iRow">Row index of item selected.</param>
        protected void SaveColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    if ((iCol == _idxXColumn) || (iCol == _idxYColumn) || (iCol == _idxZColumn) || (iCol == _idxIdentityColumn))
                    {
                        ListViewItem lviClass = listViewSchema.Items[iRow];
                        string strSelection = string.Empty;
                        // No selection saves an empty cell.
                        if (comboBox.SelectedIndex != -1)
                        {
                            strSelection = comboBox.SelectedItem.ToString();
                        }

                        // Picking "none" also clears the cell, so an empty X/Y/Z cell means no
                        // column. Example: "none" saved into the Z cell leaves it "".
                        if (strSelection == _strNoneColumnNameOption)
                        {
                            strSelection = string.Empty;
                        }

                        if (lviClass.SubItems.Count > iCol)
                            lviClass.SubItems[iCol].Text = strSelection;

                        // The Connect state is recomputed from every checked row, not only this
                        // one.
                        OnConnectButtonUpdateState();
                    }
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        ///<summary>Adds combo box to cell where trigger to display.</summary>
        /// <param name="comboBox">Combo box to display.</param>
        /// <param name="iCol">Column index of item to display.</param>
        /// <param name="iRow">Row index of item to display.</param>
        protected void AddComboBoxToCell(CheckComboBox comboBox, int iCol, int iRow)
        {
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    // The embedded check keeps a second call from attaching the handlers twice.
                    if (false == listViewSchema.ContainsEmbeddedControl(comboBox))
                    {
                        listViewSchema.AddEmbeddedControl(comboBox, iCol, iRow);
                        // The check drop-down hooks comboBox_SelectedValueChanged to
                        // DropDownClosed, while the single-choice overload hooks it to
                        // SelectedValueChanged.
                        comboBox.DropDownClosed += new EventHandler(comboBox_SelectedValueChanged);
                        comboBox.Leave += new EventHandler(comboBox_Leave);
                        comboBox.KeyPress += new KeyPressEventHandler(comboBox_KeyPress);

                        comboBox.Visible = true;
                        comboBox.BringToFront();
                        // Focus is taken so that moving focus elsewhere raises Leave, which
                        // removes the drop-down.
                        comboBox.Focus();
                    }

                    GC.KeepAlive(this);
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        ///<summary>Adds combo box to cell where trigger to display.</summary>
        /// <param name="comboBox">Combo box to display.</param>
        /// <param name="iCol">Column index of item to display.</param>
        /// <param name="iRow">Row index of item to display.</param>
        protected void AddComboBoxToCell(ComboBox comboBox, int iCol, int iRow)
        {
            if ((iRow >= 0) && (iRow < listViewSchema.Items.Count))
            {
                if ((iCol >= 0) && (iCol < listViewSchema.Columns.Count))
                {
                    // Same duplicate guard as the CheckComboBox overload.
                    if (false == listViewSchema.ContainsEmbeddedControl(comboBox))
                    {
                        listViewSchema.AddEmbeddedControl(comboBox, iCol, iRow);
                        // For the single-choice combo each change of selection raises
                        // comboBox_SelectedValueChanged.
                        comboBox.SelectedValueChanged += new EventHandler(comboBox_SelectedValueChanged);
                        comboBox.Leave += new EventHandler(comboBox_Leave);
                        comboBox.KeyPress += new KeyPressEventHandler(comboBox_KeyPress);

                        comboBox.Visible = true;
                        comboBox.BringToFront();
                        comboBox.Focus();
                    }

                    GC.KeepAlive(this);
                }
                else
                {
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }
        
        ///<summary>Removes combo box.</summary>
        /// <param name="comboBox">Combo box to remove.</param>
        protected void RemoveComboBoxFromCell(CheckComboBox comboBox)
        {
            // Removing a drop-down that is not embedded does nothing, so repeated calls are
            // harmless.
            if (null != (object)comboBox)
            {
                if (listViewSchema.ContainsEmbeddedControl(comboBox))
                {
                    // Each -= passes a new delegate for the same method and target, which matches
                    // the one added in AddComboBoxToCell and so detaches it.
                    comboBox.Visible = false;
                    comboBox.DropDownClosed -= new EventHandler(comboBox_SelectedValueChanged);
                    comboBox.Leave -= new EventHandler(comboBox_Leave);
                    comboBox.KeyPress -= new KeyPressEventHandler(comboBox_KeyPress);
                    
                    // Nothing is saved here; only Return in comboBox_KeyPress writes the choice
                    // into the cell first.
                    listViewSchema.RemoveEmbeddedControl(comboBox);
                    // Clearing the hit cell marks that no drop-down is open anymore.
                    _iRowHit = -1;
                    _iColHit = -1;
                    // Focus returns to the list so keyboard input goes back to the rows.
                    listViewSchema.Focus();
                }
                GC.KeepAlive(this);
            }
        }
        
        ///<summary>Removes combo box.</summary>
        /// <param name="comboBox">Combo box to remove.</param>
        protected void RemoveComboBoxFromCell(ComboBox comboBox)
        {
            // Mirrors the CheckComboBox overload, detaching SelectedValueChanged instead of
            // DropDownClosed.
            if (null != (object)comboBox)
            {
                if (listViewSchema.ContainsEmbeddedControl(comboBox))
                {
                    comboBox.Visible = false;
                    comboBox.SelectedValueChanged -= new EventHandler(comboBox_SelectedValueChanged);
                    comboBox.Leave -= new EventHandler(comboBox_Leave);
                    comboBox.KeyPress -= new KeyPressEventHandler(comboBox_KeyPress);

                    listViewSchema.RemoveEmbeddedControl(comboBox);
                    _iRowHit = -1;
                    _iColHit = -1;
                    listViewSchema.Focus();
                }
                GC.KeepAlive(this);
            }
        }

        ///<summary>Checks button state based on conditions.</summary>
        protected void OnConnectButtonUpdateState()
        {
            // Only checked rows are validated; unchecked rows may hold any column choices.
            List<GenericTreeListViewItem> lstCheckedItems = listViewSchema.CheckedItemsEx;
            for (int i = 0; i < lstCheckedItems.Count; ++i)
            {
                GenericTreeListViewItem lvSelectedItem = lstCheckedItems[i];
                string xColumnName = lvSelectedItem.SubItems[_idxXColumn].Text.Trim();
                string yColumnName = lvSelectedItem.SubItems[_idxYColumn].Text.Trim();
                string zColumnName = lvSelectedItem.SubItems[_idxZColumn].Text.Trim();

                // X and Y must be set together, and when both are set X, Y and Z must all differ.
                // Example: X "LON", Y "LAT", Z "LAT" disables Connect. With X and Y both empty, Z
                // is not examined here.
                if (((xColumnName.Length > 0) && (yColumnName.Length == 0)) ||
                        ((xColumnName.Length == 0) && (yColumnName.Length > 0)) ||
                        ((xColumnName.Length > 0) && (yColumnName.Length > 0) &&
                        ((xColumnName == yColumnName) ||
                            (xColumnName == zColumnName) ||
                            (yColumnName == zColumnName))))
                {
                    buttonConnect.Enabled = false;
                    GC.KeepAlive(this);
                    return;
                }

                // The identity check runs only for a real selection, skipping the placeholder and
                // empty cells.
                string strIdentityColumn = lstCheckedItems[i].SubItems[_idxIdentityColumn].Text.Trim();
                if ((strIdentityColumn != _strIdentityPropDesc) && (strIdentityColumn.Length > 0))
                {
                    // Each identity column is trimmed and must not also be X, Y or Z. Example:
                    // identity "ID <delimiter> LON" with X "LON" disables Connect.
                    string[] colKeyColumns = strIdentityColumn.Split(new Char[] { (char)_checkBoxComboBox.Delimiter });
                    for (int n = 0; n < colKeyColumns.Length; ++n)
                    {
                        string k = colKeyColumns[n].Trim();
                        if ((k == xColumnName) ||
                            (k == yColumnName) ||
                            (k == zColumnName))
                        {
                            buttonConnect.Enabled = false;
                            GC.KeepAlive(this);
                            return;
                        }
                    }
                }
            }

            // With no failures, Connect is enabled only when at least one row is checked; an empty
            // selection disables it.
            buttonConnect.Enabled = ((lstCheckedItems.Count > 0) ? true : false);
            GC.KeepAlive(this);
        }

        ///<summary>Processes a command key; Return clicks the Connect button when it is enabled.</summary>
        /// <param name="msg">Window message.</param>
        /// <param name="keyData">Key to process.</param>
        ///<returns>true if the key was processed.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Return is consumed only while Connect is enabled; otherwise the key goes to the base
            // handling unchanged.
            if (keyData == Keys.Return)
            {
                if (buttonConnect.Enabled)
                {
                    buttonConnect.PerformClick();
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Event Callbacks
        //////////////////////////////////////////////////////////////////////
        // UI Events
        //////////////////////////////////////////////////////////////////////
        protected void Controls_TextChanged(object sender, EventArgs e)
        {
            // Shared by both text boxes, so either edit re-evaluates Browse and Test Connection.
            EnableControls();
        }

        protected void buttonBrowseDSN_Click(object sender, EventArgs e)
        {
            // The DSN dialog is wrapped between PaletteSetAutoRollUpHelper.Disable and Restore.
            PaletteSetAutoRollUpHelper.Disable();

            // Only open the DSN form if this is the DSN connection type.
            if (OdbcSourceType.DSN == SourceType)
            {
                // The dialog starts with the current DSN, and only OK writes its choice back;
                // Cancel leaves SourceDSN unchanged.
                ODBCDSNForm dlg = new ODBCDSNForm();
                dlg.DSNName = SourceDSN;
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    SourceDSN = dlg.DSNName;
                }
            }

            PaletteSetAutoRollUpHelper.Restore();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The text box is first saved into the field of the old type, so each kind keeps its own
        /// text. Example: with DSN active and "MyDsn" typed, switching to Connection stores "MyDsn"
        /// in _sourceDSN, and switching back restores it.
        /// </summary>
        protected void comboBoxSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Save the source based on the current source type.
            if (OdbcSourceType.Connection == _sourceType)
                _sourceConnection = textBoxSourceName.Text;
            else if (OdbcSourceType.DSN == _sourceType)
                _sourceDSN = textBoxSourceName.Text;

            // An index other than 0 or 1, such as -1, saves the text but leaves the type and text
            // box as they were.
            switch (comboBoxSourceType.SelectedIndex)
            {
                case 0:
                {
                    // _sourceType is assigned before the text box is written, so the
                    // TextChanged-driven EnableControls already sees the new type.
                    _sourceType = OdbcSourceType.Connection;
                    textBoxSourceName.Text = _sourceConnection;
                }
                break;

                case 1:
                {
                    _sourceType = OdbcSourceType.DSN;
                    textBoxSourceName.Text = _sourceDSN;
                }
                break;
            }
            GC.KeepAlive(this);
        }
        #endregion

        #region Mouse Events
        ///<summary>Handles event of mouse release of list view.</summary>
        ///<param name="sender">Object.</param>
        ///<param name="e">Mouse event arguments.</param>
        protected void listViewSchema_MouseUp(object sender, MouseEventArgs e)
        {
            // An open drop-down is removed without saving, so a click elsewhere in the list
            // discards an unconfirmed choice.
            if ((-1 != _iColHit) && (-1 != _iRowHit))
            {
                if (_iColHit == _idxIdentityColumn)
                    RemoveComboBoxFromCell(_checkBoxComboBox);
                else
                    RemoveComboBoxFromCell(_comboBox);
            }

            // The hit cell is reset so a click that misses every row leaves no drop-down recorded
            // as open.
            _iRowHit = -1;
            _iColHit = -1;

            // When nothing is found at the click point, a second lookup at x = 25 on the same
            // height still resolves the row of a click on a subitem.
            ListViewItem pos = listViewSchema.GetItemAt(e.X, e.Y);
            if (null == (object)pos)
            {
                pos = listViewSchema.GetItemAt(25, e.Y);
                if (null == (object)pos)
                {
                    GC.KeepAlive(this);
                    return;
                }
            }

            int hit = -1;
            int colHitBound = -1;
            Rectangle rect = Rectangle.Empty;
            // Checks each subitem's bounds; if none contains the click, colHitBound stays -1.
            for (hit = 0; hit < pos.SubItems.Count; ++hit)
            {
                rect = listViewSchema.GetSubItemBounds(pos, hit);
                if (rect.Contains(e.X, e.Y))
                {
                    colHitBound = hit;
                    break;
                }
            }
            // The hit is recorded even for non-editable cells, so comboBox_Leave and
            // comboBox_KeyPress later pick a drop-down based on this column.
            _iColHit = colHitBound;
            _iRowHit = pos.Index;

            // If you did not hit a subitem, there is no point
            // in testing for column index clicks.
            // Check to see if combo box for cell.
            if ((colHitBound == _idxXColumn) || (colHitBound == _idxYColumn) ||
                (colHitBound == _idxZColumn) || (colHitBound == _idxIdentityColumn))
            {
                if (IsComboBoxEditable(colHitBound, pos.Index))
                {
                    // The cell is scrolled into view before the drop-down is embedded over it.
                    listViewSchema.ScrollRectVisible(rect);
                    if (_iColHit == _idxIdentityColumn)
                    {
                        // The identity drop-down opens only for classes with no original identity
                        // columns; an ArrayList value is assumed by the cast.
                        ArrayList arIdentityProperties = (ArrayList)_classOriginalIdentityProperties[pos.Tag.ToString()];
                        if (null == arIdentityProperties || arIdentityProperties.Count == 0)
                        {
                            DisplayColumnComboBox(_checkBoxComboBox, _iColHit, _iRowHit);
                        }
                    }
                    else
                        DisplayColumnComboBox(_comboBox, _iColHit, _iRowHit);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both check events rerun the full Connect validation over all checked rows.
        /// </summary>
        protected void listViewSchema_ItemCheckStateChanged(object sender, EventArgs e)
        {
            OnConnectButtonUpdateState();
        }

        protected void listViewSchema_ItemCheckedChanged(object sender, EventArgs e)
        {
            OnConnectButtonUpdateState();
        }
        #endregion

        #region ComboBox Events
        /// <summary>Handles event that combo box for cell leaves focus of user.</summary>
        /// <param name="sender">Object that calls.</param>
        /// <param name="e">Event arguments used.</param>
        protected void comboBox_Leave(object sender, EventArgs e)
        {
            // _iColHit selects which shared drop-down to remove; removal resets both hit fields to
            // -1.
            if (_iColHit == _idxIdentityColumn)
                RemoveComboBoxFromCell(_checkBoxComboBox);
            else
                RemoveComboBoxFromCell(_comboBox);
        }

        /// <summary>Handles event that combo box is attempted for a keydown event for user.</summary>
        /// <param name="sender">Object that calls.</param>
        /// <param name="e">Event arguments used.</param>
        protected void comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyChar is compared with the Keys values for Return and Escape, which equal the
            // carriage return and escape character codes.
            int key = e.KeyChar;
            switch (key)
            {
                // Return saves through the drop-down that is open for the cell. Escape closes the
                // single-choice drop-down without saving.
                case (int)Keys.Return:
                {
                    // Saving comes before removal because RemoveComboBoxFromCell resets _iColHit
                    // and _iRowHit to -1, and a save with row -1 would be ignored by its guards.
                    if (_iColHit == _idxIdentityColumn)
                        SaveColumnComboBox(_checkBoxComboBox, _iColHit, _iRowHit);
                    else
                        SaveColumnComboBox(_comboBox, _iColHit, _iRowHit);
                    // _iColHit is still valid here because SaveColumnComboBox leaves the hit
                    // fields untouched.
                    if (_iColHit == _idxIdentityColumn)
                        RemoveComboBoxFromCell(_checkBoxComboBox);
                    else
                        RemoveComboBoxFromCell(_comboBox);
                }
                break;

                case (int)Keys.Escape:
                {
                    // Escape always removes the single-choice combo, whichever column is open.
                    RemoveComboBoxFromCell(_comboBox);
                }
                break;
            }
        }
        #endregion
    }
}
