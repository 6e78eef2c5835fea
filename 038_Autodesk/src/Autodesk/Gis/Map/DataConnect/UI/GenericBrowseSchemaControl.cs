/*
 * Shows a data source's schema as a tree-like list of schemas, feature classes and geometries, and
 * lets the user check classes, change a row's coordinate system through a combo box placed in the
 * cell, and add the checked classes to the map. The constructor builds the designer controls,
 * swaps both tool strips for ToolStripEx instances, creates the tree view and wires its events.
 * SetPlugin must run before anything reads the plugin; it subscribes to map coordinate-system
 * changes and reloads everything. Virtual members let derived controls hide buttons and columns
 * and change how classes are added. The single combo box editor is tracked by the hit column and
 * row fields, which -1 marks as inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.DataConnect.UI.Events;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map.UI;

using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	/// <summary>
	/// Summary description for GenericBrowseSchemaControl.
	/// </summary>
	public partial class GenericBrowseSchemaControl : UserControl
	{
		/// <summary>
		/// Null until SetPlugin; tooltip building, schema item creation and the spatial context
		/// form read its provider and feature source names, so SetPlugin has to come first.
		/// </summary>
		protected IDataConnectPlugin	_plugin;
		protected System.Windows.Forms.Label labelAddDataHelp;
		/// <summary>
		/// After CreateAndAddListViewSchema this is the same object as _schemaClassTreeView, held
		/// through its base type for hit-testing and embedding the combo box.
		/// </summary>
		protected ListViewEx	_listViewSchema;
        protected SchemaClassTreeView _schemaClassTreeView;
        protected System.Windows.Forms.ImageList imageListSchema;
        protected TableLayoutPanel tableLayoutPanelMapCS;
        protected System.Windows.Forms.GroupBox groupBoxMapCS;
        protected System.Windows.Forms.GroupBox groupBoxMapVCS;
        protected System.Windows.Forms.Panel panelCustom;
        protected System.Windows.Forms.Label labelMapCSValue;
        protected System.Windows.Forms.Label labelMapCSDesc;
        protected System.Windows.Forms.Label labelMapCSUnits;
        protected System.Windows.Forms.Label labelMapVCSValue;
        protected System.Windows.Forms.Label labelMapVCSDesc;
        protected System.Windows.Forms.Label labelMapVCSUnits;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStripSchema;
        protected System.Windows.Forms.ToolStripMenuItem schemaEditCoordinateSystemMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem schemaEditSelectAllMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem schemaEditSelectNoneToolStripMenuItem;
        protected System.Windows.Forms.ToolStripSeparator schemaEditToolStripSeparator;
        protected System.Windows.Forms.ToolStripContainer toolStripContainerSchema;
        protected System.Windows.Forms.ToolStrip toolStripSchema;
        protected System.Windows.Forms.ToolStripButton schemaRefreshButton;
        protected System.Windows.Forms.ToolStripButton schemaEditCoordinateSystemsButton;
        protected System.Windows.Forms.ToolStripSeparator toolStripSeparatorSchema;
        protected System.Windows.Forms.ToolStrip toolStripAddToMap;
        protected System.Windows.Forms.ToolStripSplitButton addToMapSplitButton;
        protected System.Windows.Forms.ToolStripMenuItem addToMapMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem addToMapWithQueryMenuItem;
        protected TableLayoutPanel tableLayoutPanelAddToMap;

        /// <summary>
        /// Static, so every instance of the control shares one table; keys compare without regard
        /// to case.
        /// </summary>
        static public System.Collections.Hashtable addedLayerNameInMap = CollectionsUtil.CreateCaseInsensitiveHashtable();

        /// <summary>
        /// One editor reused for every editable cell; it stays hidden and unparented until
        /// AddComboBoxToCell places it.
        /// </summary>
        protected ComboBoxInputKey	_comboBox;
		/// <summary>
		/// Column and row of the cell the combo box edits; -1 means no cell, and
		/// RemoveComboBoxFromCell resets both.
		/// </summary>
		protected int			    _iColHit;
		protected int			    _iRowHit;
        /// <summary>
        /// Map coordinate system code read by OnMapCoordinateSystemChanged; empty when the map has
        /// none, in which case it is left out of the combo box choices.
        /// </summary>
        protected string            _strMapCoordSystem;
        protected string            _strCsUnknown;
        protected string            _strCsOther;
        /// <summary>
        /// Sub-item index that holds the coordinate system text, whose Tag carries the row's
        /// SpatialContextInfo; 1 unless SetCoordSystemColIndex changes it.
        /// </summary>
        protected int               _k_iCoordSystemColIndex;
        /// <summary>
        /// Kept so SetPlugin can unsubscribe from the previous plugin's UI before attaching to a
        /// new one.
        /// </summary>
        protected IMapCoordinateSystemChangedEvent _pIMapCoordinateSystemChangedEvent;

		/// <summary>
		/// Set once in the constructor and used to pick the schema column header text.
		/// </summary>
		protected bool				_isRunningXPOrLater;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set to true by OnAddButtonUpdateState whenever checks or coordinate systems change.
		/// </summary>
		private bool			    m_bAddToMapDirty;
        /// <summary>
        /// Set by the begin-load, expand and collapse handlers of the tree.
        /// </summary>
        private bool                m_beginLoad;
        /// <summary>
        /// Set when an item check box is checked.
        /// </summary>
        private bool                m_tryLoadHiddenItems;
        /// <summary>
        /// Changed only through SetForceLoadFullSchema.
        /// </summary>
        private bool                m_forceLoadFullSchema;
        private ValueType           m_incrementalLoadSchema;

		/// <summary>
		/// The order matters: the resource strings and column index are set first,
		/// InitializeComponent creates the controls that ReplaceToolStrips and
		/// CreateAndAddListViewSchema then rework, and event wiring comes last once those controls
		/// exist.
		/// </summary>
		public GenericBrowseSchemaControl()
		{
            m_bAddToMapDirty = false;
            m_beginLoad = false;
            m_tryLoadHiddenItems = false;
            m_forceLoadFullSchema = false;
            m_incrementalLoadSchema = null;
			_plugin = null;
			_listViewSchema = null;
			_iColHit = -1;
			_iRowHit = -1;
			_strMapCoordSystem = String.Empty;
            _k_iCoordSystemColIndex = 1;

            _pIMapCoordinateSystemChangedEvent = null;
            bool complete = false;
            try
            {
                _strCsUnknown = ResourceMgr.Instance.GetString("Generic.BrowseSchema.CoordinateSystem.Unknown");
                _strCsOther = ResourceMgr.Instance.GetString("Generic.BrowseSchema.CoordinateSystem.Other");
                SetCoordSystemColIndex(1);
                InitializeComponent();
                ReCalcLocalAndSize(this.labelMapVCSValue, HiDpi.GetDpiScalingValue());
                ReCalcLocalAndSize(this.labelMapVCSDesc, HiDpi.GetDpiScalingValue());
                ReCalcLocalAndSize(this.labelMapVCSUnits, HiDpi.GetDpiScalingValue());

                SuspendLayout();
                _isRunningXPOrLater = false;
                // Example: version 5.0 gives false, 5.1 and 6.x give true.
                if (System.Environment.OSVersion.Version.Major > 5 ||
                    (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor >= 1))
                {
					_isRunningXPOrLater = true;
				}

                CreateAndAddListViewSchema();

                ReplaceToolStrips();
			
				// DropDownList keeps the user to the listed values; the box stays hidden until it
				// is embedded in a cell.
				_comboBox = new ComboBoxInputKey();
				_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				_comboBox.FormattingEnabled = true;
				_comboBox.Location = new System.Drawing.Point(1, 1);
				_comboBox.Name = "comboBoxBrowseSchema";
				_comboBox.Size = new System.Drawing.Size(45, 21);
				_comboBox.TabIndex = 10;
				_comboBox.Visible = false;			// Hide it first.

				// The split button starts on the plain add item, copying its image and text.
				UpdateAddToMapSplitButtonDefaultItem(addToMapMenuItem);
				// These overridable properties run from the base constructor, so an override sees
				// a derived class's fields before that class's own constructor body has set them.
				schemaRefreshButton.Visible = ButtonVisibleRefreshSchema;
				schemaEditCoordinateSystemsButton.Visible = ButtonVisibleEditCoordinateSystems;
                schemaEditToolStripSeparator.Visible = ButtonVisibleEditCoordinateSystems;
                schemaEditCoordinateSystemMenuItem.Visible = ButtonVisibleEditCoordinateSystems;
                // With neither toolbar button wanted, the whole top tool strip panel is hidden
                // rather than left empty.
                if (!ButtonVisibleRefreshSchema && !ButtonVisibleEditCoordinateSystems)
				{
					this.toolStripContainerSchema.TopToolStripPanelVisible = false;
				}

				// Removing the menu item also keeps it from being reached through the split
				// button's drop-down.
				if (!ButtonVisibleAddToMap)
				{
					if (this.addToMapSplitButton.DropDownItems.Contains(this.addToMapMenuItem))
					{
						this.addToMapSplitButton.DropDownItems.Remove(this.addToMapMenuItem);
					}
				}

				if (!ButtonVisibleAddToMapWithQuery)
				{
					if (this.addToMapSplitButton.DropDownItems.Contains(this.addToMapWithQueryMenuItem))
					{
						this.addToMapSplitButton.DropDownItems.Remove(this.addToMapWithQueryMenuItem);
					}
				}

				// With both add commands removed, nothing would remain in the split button, so the
				// strip and button are hidden.
				if (!ButtonVisibleAddToMap && !ButtonVisibleAddToMapWithQuery)
				{
					this.toolStripAddToMap.Visible = false;
					this.addToMapSplitButton.Visible = false;
				}	
		
				this.ResumeLayout();

				// Columns are added on Load rather than here.
				this.Load += new System.EventHandler(this.GenericBrowseSchemaControl_Load);
				if (_listViewSchema != null)
				{
					this._listViewSchema.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewSchema_ItemChecked);
					this._listViewSchema.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewSchema_MouseUp);
					this._listViewSchema.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewSchema_MouseDoubleClick);
				}
				// Application.Idle is a static event, so this subscription keeps the control
				// reachable until ReleaseResources detaches it.
				System.Windows.Forms.Application.Idle += new System.EventHandler(this.OnIdle);

				// AutoToolTip does not know how to deal with a split button.
				this.addToMapSplitButton.AutoToolTip = false;
                // GC.KeepAlive(this), used throughout, keeps the instance reachable up to that
                // call.
                GC.KeepAlive(this);
                complete = true;
            }
            finally
            {
                // If any step above threw, the base control is disposed before the exception
                // leaves the constructor.
                if (false == complete)
                {
                    base.Dispose(true);
                }
            }
		}

        /// <summary>
        /// Called only from Dispose(true); disposes the designer container, which owns the context
        /// menu and image list, and detaches the Idle handler, which works with a new delegate
        /// because delegates compare by target and method.
        /// </summary>
        private void ReleaseResources()
        {
            if (null != components)
            {
                components.Dispose();
            }
            System.Windows.Forms.Application.Idle -= new System.EventHandler(this.OnIdle);
            GC.KeepAlive(this);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericBrowseSchemaControl));
            this.toolStripContainerSchema = new System.Windows.Forms.ToolStripContainer();
            this.toolStripSchema = new System.Windows.Forms.ToolStrip();
            this.schemaEditCoordinateSystemsButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorSchema = new System.Windows.Forms.ToolStripSeparator();
            this.schemaRefreshButton = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStripSchema = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.schemaEditSelectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schemaEditSelectNoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.schemaEditToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.schemaEditCoordinateSystemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListSchema = new System.Windows.Forms.ImageList(this.components);
            this.labelAddDataHelp = new System.Windows.Forms.Label();
            this.tableLayoutPanelMapCS = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxMapCS = new System.Windows.Forms.GroupBox();
            this.labelMapCSValue = new System.Windows.Forms.Label();
            this.labelMapCSDesc = new System.Windows.Forms.Label();
            this.labelMapCSUnits = new System.Windows.Forms.Label();
            this.groupBoxMapVCS = new System.Windows.Forms.GroupBox();
            this.labelMapVCSValue = new System.Windows.Forms.Label();
            this.labelMapVCSDesc = new System.Windows.Forms.Label();
            this.labelMapVCSUnits = new System.Windows.Forms.Label();
            this.panelCustom = new System.Windows.Forms.Panel();
            this.toolStripAddToMap = new System.Windows.Forms.ToolStrip();
            this.addToMapSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.addToMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToMapWithQueryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanelAddToMap = new System.Windows.Forms.TableLayoutPanel();
            this.toolStripContainerSchema.TopToolStripPanel.SuspendLayout();
            this.toolStripContainerSchema.SuspendLayout();
            this.toolStripSchema.SuspendLayout();
            this.contextMenuStripSchema.SuspendLayout();
            this.groupBoxMapCS.SuspendLayout();
            this.groupBoxMapVCS.SuspendLayout();
            this.tableLayoutPanelMapCS.SuspendLayout();
            this.toolStripAddToMap.SuspendLayout();
            this.tableLayoutPanelAddToMap.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainerSchema
            // 
            resources.ApplyResources(this.toolStripContainerSchema, "toolStripContainerSchema");
            resources.ApplyResources(this.toolStripContainerSchema.ContentPanel, "toolStripContainerSchema.ContentPanel");
            this.toolStripContainerSchema.Name = "toolStripContainerSchema";
            // 
            // toolStripContainerSchema.TopToolStripPanel
            // 
            this.toolStripContainerSchema.TopToolStripPanel.Controls.Add(this.toolStripSchema);
            // 
            // toolStripSchema
            // 
            this.toolStripSchema.CanOverflow = false;
            resources.ApplyResources(this.toolStripSchema, "toolStripSchema");
            this.toolStripSchema.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSchema.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.schemaEditCoordinateSystemsButton,
            this.toolStripSeparatorSchema,
            this.schemaRefreshButton});
            this.toolStripSchema.Name = "toolStripSchema";
            // 
            // schemaEditCoordinateSystemsButton
            // 
            resources.ApplyResources(this.schemaEditCoordinateSystemsButton, "schemaEditCoordinateSystemsButton");
            this.schemaEditCoordinateSystemsButton.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "schemaeditcoordinatesystems", null, false);
            this.schemaEditCoordinateSystemsButton.Name = "schemaEditCoordinateSystemsButton";
            this.schemaEditCoordinateSystemsButton.Click += new System.EventHandler(this.buttonOverrideCoordinateSystems_Click);
            // 
            // toolStripSeparatorSchema
            // 
            this.toolStripSeparatorSchema.Name = "toolStripSeparatorSchema";
            resources.ApplyResources(this.toolStripSeparatorSchema, "toolStripSeparatorSchema");
            // 
            // schemaRefreshButton
            // 
            resources.ApplyResources(this.schemaRefreshButton, "schemaRefreshButton");
            this.schemaRefreshButton.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "schemaRefresh", null, false);
            this.schemaRefreshButton.Name = "schemaRefreshButton";
            this.schemaRefreshButton.Click += new System.EventHandler(this.buttonRefreshSchema_Click);
            // 
            // contextMenuStripSchema
            // 
            this.contextMenuStripSchema.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.schemaEditSelectAllMenuItem,
            this.schemaEditSelectNoneToolStripMenuItem,
            this.schemaEditToolStripSeparator,
            this.schemaEditCoordinateSystemMenuItem});
            this.contextMenuStripSchema.Name = "contextMenuStripSchemaListView";
            resources.ApplyResources(this.contextMenuStripSchema, "contextMenuStripSchema");
            this.contextMenuStripSchema.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSchema_Opening);
            // 
            // schemaEditSelectAllMenuItem
            // 
            this.schemaEditSelectAllMenuItem.Name = "schemaEditSelectAllMenuItem";
            resources.ApplyResources(this.schemaEditSelectAllMenuItem, "schemaEditSelectAllMenuItem");
            this.schemaEditSelectAllMenuItem.Click += new System.EventHandler(this.schemaEditSelectAllMenuItem_Click);
            // 
            // schemaEditSelectNoneToolStripMenuItem
            // 
            this.schemaEditSelectNoneToolStripMenuItem.Name = "schemaEditSelectNoneToolStripMenuItem";
            resources.ApplyResources(this.schemaEditSelectNoneToolStripMenuItem, "schemaEditSelectNoneToolStripMenuItem");
            this.schemaEditSelectNoneToolStripMenuItem.Click += new System.EventHandler(this.schemaEditSelectNoneMenuItem_Click);
            // 
            // schemaEditToolStripSeparator
            // 
            this.schemaEditToolStripSeparator.Name = "schemaEditToolStripSeparator";
            resources.ApplyResources(this.schemaEditToolStripSeparator, "schemaEditToolStripSeparator");
            // 
            // schemaEditCoordinateSystemMenuItem
            // 
            resources.ApplyResources(this.schemaEditCoordinateSystemMenuItem, "schemaEditCoordinateSystemMenuItem");
            this.schemaEditCoordinateSystemMenuItem.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "schemaeditcoordinatesystems", null, false);
            this.schemaEditCoordinateSystemMenuItem.Name = "schemaEditCoordinateSystemMenuItem";
            this.schemaEditCoordinateSystemMenuItem.Click += new System.EventHandler(this.buttonOverrideCoordinateSystems_Click);
            // 
            // imageListSchema
            // 
            this.imageListSchema.ImageSize = new System.Drawing.Size(Convert.ToInt32(20 * HiDpi.GetDpiScalingValue()), Convert.ToInt32(20 * HiDpi.GetDpiScalingValue()));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "classusednone", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "classusedone", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "classusedmulti", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "attributetable", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "schemacollpase", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "schemaexpand", null, false));
            this.imageListSchema.Images.Add(global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "geometrynode", null, false));
            this.imageListSchema.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSchema.Images.SetKeyName(0, "class_used_none");
            this.imageListSchema.Images.SetKeyName(1, "class_used_one");
            this.imageListSchema.Images.SetKeyName(2, "class_used_multi");
            this.imageListSchema.Images.SetKeyName(3, "attribute_table");
            this.imageListSchema.Images.SetKeyName(4, "schema_collpase");
            this.imageListSchema.Images.SetKeyName(5, "schema_expand");
            this.imageListSchema.Images.SetKeyName(6, "geometry_node");
            // 
            // labelAddDataHelp
            // 
            resources.ApplyResources(this.labelAddDataHelp, "labelAddDataHelp");
            this.labelAddDataHelp.Name = "labelAddDataHelp";
            // 
            // labelMapCSValue
            // 
            resources.ApplyResources(this.labelMapCSValue, "labelMapCSValue");
            this.labelMapCSValue.AutoEllipsis = true;
            this.labelMapCSValue.Name = "labelMapCSValue";
            // 
            // tableLayoutPanelMapCS
            // 
            resources.ApplyResources(this.tableLayoutPanelMapCS, "tableLayoutPanelMapCS");
            this.tableLayoutPanelMapCS.ColumnCount = 1;
            this.tableLayoutPanelMapCS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMapCS.RowCount = 1;
            this.tableLayoutPanelMapCS.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMapCS.Controls.Add(this.groupBoxMapCS, 0, 0);
            this.tableLayoutPanelMapCS.Name = "tableLayoutPanelMapCS";
            // 
            // groupBoxMapCS
            // 
            resources.ApplyResources(this.groupBoxMapCS, "groupBoxMapCS");
            this.groupBoxMapCS.Controls.Add(this.labelMapCSDesc);
            this.groupBoxMapCS.Controls.Add(this.labelMapCSUnits);
            this.groupBoxMapCS.Controls.Add(this.labelMapCSValue);
            this.groupBoxMapCS.Name = "groupBoxMapCS";
            this.groupBoxMapCS.TabStop = false;
            // 
            // groupBoxMapVCS
            // 
            resources.ApplyResources(this.groupBoxMapVCS, "groupBoxMapVCS");
            this.groupBoxMapVCS.Controls.Add(this.labelMapVCSDesc);
            this.groupBoxMapVCS.Controls.Add(this.labelMapVCSUnits);
            this.groupBoxMapVCS.Controls.Add(this.labelMapVCSValue);
            this.groupBoxMapVCS.Name = "groupBoxMapVCS";
            this.groupBoxMapVCS.Visible = false;
            // 
            // labelMapCSDesc
            // 
            resources.ApplyResources(this.labelMapCSDesc, "labelMapCSDesc");
            this.labelMapCSDesc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMapCSDesc.AutoEllipsis = true;
            this.labelMapCSDesc.Name = "labelMapCSDesc";
            // 
            // labelMapCSUnits
            // 
            resources.ApplyResources(this.labelMapCSUnits, "labelMapCSUnits");
            this.labelMapCSUnits.AutoEllipsis = true;
            this.labelMapCSUnits.Name = "labelMapCSUnits";
            // 
            // labelMapVCSValue
            // 
            resources.ApplyResources(this.labelMapVCSValue, "labelMapVCSValue");
            this.labelMapVCSValue.AutoEllipsis = true;
            this.labelMapVCSValue.Name = "labelMapVCSValue";
            // 
            // labelMapVCSDesc
            // 
            resources.ApplyResources(this.labelMapVCSDesc, "labelMapVCSDesc");
            this.labelMapVCSDesc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMapVCSDesc.AutoEllipsis = true;
            this.labelMapVCSDesc.Name = "labelMapVCSDesc";
            // 
            // labelMapVCSUnits
            // 
            resources.ApplyResources(this.labelMapVCSUnits, "labelMapVCSUnits");
            this.labelMapVCSUnits.AutoEllipsis = true;
            this.labelMapVCSUnits.Name = "labelMapVCSUnits";
            // 
            // panelCustom
            // 
            resources.ApplyResources(this.panelCustom, "panelCustom");
            this.panelCustom.Name = "panelCustom";
            // 
            // toolStripAddToMap
            // 
            resources.ApplyResources(this.toolStripAddToMap, "toolStripAddToMap");
            this.toolStripAddToMap.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripAddToMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToMapSplitButton});
            this.toolStripAddToMap.Name = "toolStripAddToMap";
            // 
            // addToMapSplitButton
            // 
            this.addToMapSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToMapMenuItem,
            this.addToMapWithQueryMenuItem});
            resources.ApplyResources(this.addToMapSplitButton, "addToMapSplitButton");
            this.addToMapSplitButton.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "addtomapwithquery", null, false);
            this.addToMapSplitButton.Name = "addToMapSplitButton";
            this.addToMapSplitButton.ButtonClick += new System.EventHandler(this.splitButtonAddToMap_ButtonClick);
            // 
            // addToMapMenuItem
            // 
            resources.ApplyResources(this.addToMapMenuItem, "addToMapMenuItem");
            this.addToMapMenuItem.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "addtomap", null, false);
            this.addToMapMenuItem.Name = "addToMapMenuItem";
            this.addToMapMenuItem.Click += new System.EventHandler(this.buttonAddToMap_Click);
            // 
            // addToMapWithQueryMenuItem
            // 
            resources.ApplyResources(this.addToMapWithQueryMenuItem, "addToMapWithQueryMenuItem");
            this.addToMapWithQueryMenuItem.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "addtomapwithquery", null, false);
            this.addToMapWithQueryMenuItem.Name = "addToMapWithQueryMenuItem";
            this.addToMapWithQueryMenuItem.Click += new System.EventHandler(this.buttonAddToMapWithQuery_Click);
            // 
            // tableLayoutPanelAddToMap
            // 
            resources.ApplyResources(this.tableLayoutPanelAddToMap, "tableLayoutPanelAddToMap");
            this.tableLayoutPanelAddToMap.Controls.Add(this.panelCustom, 0, 0);
            this.tableLayoutPanelAddToMap.Controls.Add(this.toolStripAddToMap, 1, 0);
            this.tableLayoutPanelAddToMap.Name = "tableLayoutPanelAddToMap";
            // 
            // GenericBrowseSchemaControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanelAddToMap);
            this.Controls.Add(this.toolStripContainerSchema);
            this.Controls.Add(this.tableLayoutPanelMapCS);
            this.Controls.Add(this.labelAddDataHelp);
            this.Name = "GenericBrowseSchemaControl";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GenericBrowseSchemaControl_KeyPress);
            this.toolStripContainerSchema.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainerSchema.TopToolStripPanel.PerformLayout();
            this.toolStripContainerSchema.ResumeLayout(false);
            this.toolStripContainerSchema.PerformLayout();
            this.toolStripSchema.ResumeLayout(false);
            this.toolStripSchema.PerformLayout();
            this.contextMenuStripSchema.ResumeLayout(false);
            this.groupBoxMapCS.ResumeLayout(false);
            this.groupBoxMapVCS.ResumeLayout(false);
            this.tableLayoutPanelMapCS.ResumeLayout(false);
            this.toolStripAddToMap.ResumeLayout(false);
            this.toolStripAddToMap.PerformLayout();
            this.tableLayoutPanelAddToMap.ResumeLayout(false);
            this.tableLayoutPanelAddToMap.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Throws ArgumentNullException for null. Any subscription to the previous plugin's UI is
		/// dropped first, so calling this again, even with the same plugin, never leaves the
		/// handler attached twice. The UI object is subscribed to only if it implements
		/// IMapCoordinateSystemChangedEvent; RefreshAll then reloads the schema and the map
		/// coordinate system.
		/// </summary>
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			if (null == plugin)
            {
                throw new ArgumentNullException();
            }

			if (_pIMapCoordinateSystemChangedEvent != null)
			{
				_pIMapCoordinateSystemChangedEvent.OnMapCoordinateSystemChanged -= new
                    MapCoordinateSystemChangedEventHandler(this.OnMapCoordinateSystemChanged);
				_pIMapCoordinateSystemChangedEvent = null;
			}

			_plugin = plugin;
            _pIMapCoordinateSystemChangedEvent =
                (object)plugin.DataConnectUI as IMapCoordinateSystemChangedEvent;
            if (_pIMapCoordinateSystemChangedEvent != null)
			{
                _pIMapCoordinateSystemChangedEvent.OnMapCoordinateSystemChanged += new
                    MapCoordinateSystemChangedEventHandler(this.OnMapCoordinateSystemChanged);
			}

			RefreshAll();
		}

		#region Virtual Methods

		/// <summary>
		/// Base default: no single display class.
		/// </summary>
		public virtual string GetDisplayClassIfSingle()
		{
			return null;		// return something like "Default_Point"
		}

		public virtual bool IsGeometryVisible(string geometryName)
		{
			return true;		
		}

		/// <summary>
		/// Base default: only feature classes are wanted.
		/// </summary>
		public virtual bool FeatureClassesOnly
		{
			get
			{
				return true;
			}
		}

		public virtual bool RequiresGeometryProperty
		{
			get
			{
				return false;
			}
		}		
        
		public virtual bool ClassesWithIdentityOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Controls whether GetSchemaListViewColumns adds the coordinate system column, whether
		/// that column is editable and whether tooltips list coordinate systems.
		/// </summary>
		public virtual bool CoordinateSystemColumnVisible
		{
			get
			{
				return true;
			}
		}
        
		protected virtual void OnComboxSelectedValueChanged()
		{
		}

		/// <summary>
		/// Runs on Load. The schema column is 200 wide with text chosen by the OS check; the
		/// coordinate system column, 160 wide, comes second, which matches the default coordinate
		/// system index of 1.
		/// </summary>
		protected virtual ColumnHeader[] GetSchemaListViewColumns()
		{
			ColumnHeader columnSchema = new ColumnHeader();
			if (_isRunningXPOrLater)
				columnSchema.Text = ResourceMgr.Instance.GetString("Generic.BrowseSchema.ColumnHeader.Schema");
			else
				columnSchema.Text = ResourceMgr.Instance.GetString("Generic.BrowseSchema.ColumnHeader.Schema.NonXP");
			columnSchema.Width = 200;

			List<ColumnHeader> listColumns = new List<ColumnHeader>();
            listColumns.Add(columnSchema);

			if (CoordinateSystemColumnVisible)
			{
				ColumnHeader columnCoordSystem = new ColumnHeader();
                columnCoordSystem.Text = ResourceMgr.Instance.GetString("Generic.BrowseSchema.ColumnHeader.CoordinateSystem");
                columnCoordSystem.Width = 160;

                listColumns.Add(columnCoordSystem);
			}

            ColumnHeader[] ret = listColumns.ToArray();

            GC.KeepAlive(this);

            return ret;
		}
        
		/// <summary>
		/// Hook for derived controls; empty here.
		/// </summary>
		protected virtual void AddSubItems(ListViewItem item)
		{
		}

		/// <summary>
		/// Marks the add command as needing an update; called on check changes and after spatial
		/// contexts change.
		/// </summary>
		protected virtual void OnAddButtonUpdateState()
		{
			m_bAddToMapDirty = true;
		}

		/// <summary>
		/// A true result makes the click handler clear the tree's selection afterwards.
		/// </summary>
		protected virtual bool OnAddButtonClicked(bool useCompositeSymbolizations)
		{
			return AddClassesToMap(useCompositeSymbolizations);
		}

		protected virtual bool OnAddWithQueryButtonClicked(bool useCompositeSymbolizations)
		{
			return AddClassesToMapWithQuery(useCompositeSymbolizations);
		}
        
		/// <summary>
		/// Base default of false means a mouse-up never opens the combo box editor unless a derived
		/// control overrides this.
		/// </summary>
		protected virtual bool IsColumnComboBoxEditable(int iCol, int iRow)
		{
			return false;
		}

		/// <summary>
		/// A cell counts as the coordinate system cell only when columns cannot be reordered and
		/// the column is shown, so the fixed index matches the column clicked.
		/// </summary>
		protected virtual bool IsColumnCoordinateSystemComboBox(int iCol, int iRow)
		{
			if (!_listViewSchema.AllowColumnReorder && CoordinateSystemColumnVisible)
			{
				return (_k_iCoordSystemColIndex == iCol) ? true : false;
			}

			return false;
		}

		/// <summary>
		/// Does nothing for a row or column out of range or a row without that sub-item. For the
		/// coordinate system column the choices are the cell's value (or the Unknown text when
		/// empty), then the map's system if known, then Other; e.g. cell "CS1" with map "CS2" gives
		/// [CS1, CS2, Other], an empty cell with no map system gives [Unknown, Other]. Other
		/// columns just take the cell text.
		/// </summary>
		protected virtual void LoadColumnComboBox(ComboBox comboBox, int iCol, int iRow)
		{
			if ((iRow >= 0) && (iRow < _listViewSchema.Items.Count))
			{
				if ((iCol >= 0) && (iCol < _listViewSchema.Columns.Count))
				{
					ListViewItem item = _listViewSchema.Items[iRow];
					if (iCol >= item.SubItems.Count)
					{
						GC.KeepAlive(this);
						return;
					}
					
					comboBox.BeginUpdate();
					comboBox.Items.Clear();

					if (IsColumnCoordinateSystemComboBox(iCol, iRow))
					{
						String strCoordSystem = item.SubItems[iCol].Text;
						if (strCoordSystem.Length > 0)
						{
							comboBox.Items.Add(strCoordSystem);
						}
						else
						{
							comboBox.Items.Add(_strCsUnknown);
						}

						if (_strMapCoordSystem.Length > 0)
						{
							comboBox.Items.Add(_strMapCoordSystem);
						}

						comboBox.Items.Add(_strCsOther);
						comboBox.Text = strCoordSystem;
					}
					else
					{
						comboBox.Text = item.SubItems[iCol].Text;
					}

					comboBox.EndUpdate();

                    GC.KeepAlive(this);

                    return;
				}
			}

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Loads before embedding because embedding shows and focuses the box; the list is then
		/// dropped open at once.
		/// </summary>
		protected virtual void DisplayColumnComboBox(ComboBox comboBox, int iCol, int iRow)
		{
			LoadColumnComboBox(comboBox, iCol, iRow);
			AddComboBoxToCell(comboBox, iCol, iRow);
			comboBox.DroppedDown = true;

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Writes the chosen item back to the sub-item, or an empty string when nothing is
		/// selected. Choosing Other opens the coordinate system dialog, seeded with the first item
		/// when there is more than one; cancelling returns with the cell unchanged, while a result
		/// rebuilds the list as [new, map system if known and not the Unknown text, Other] and
		/// stores the new value.
		/// </summary>
		protected virtual void SaveColumnComboBox(ComboBox comboBox, int iCol, int iRow)
		{
			string strNew = null;

			if ((iRow >= 0) && (iRow < _listViewSchema.Items.Count))
			{
				if ((iCol >= 0) && (iCol < _listViewSchema.Columns.Count))
				{
					ListViewItem item = _listViewSchema.Items[iRow];
					if (iCol >= item.SubItems.Count)
					{
						GC.KeepAlive(this);
						return;
					}

					strNew = string.Empty;
					if (comboBox.SelectedIndex != -1)
					{
						strNew = comboBox.SelectedItem.ToString();
					}

					if (IsColumnCoordinateSystemComboBox(iCol, iRow) &&
						(strNew != _strCsUnknown) && (0 == strNew.CompareTo(_strCsOther)))
					{
						String defClass = null;
						if (comboBox.Items.Count > 1)
						{
							defClass = comboBox.Items[0].ToString();
						}

						String[] strNewArray = CoordSysUtils.ShowCsCoordSystemDialog(Handle, null, null, defClass);
						if (null != strNewArray)
						{
							strNew = strNewArray[0];

							comboBox.Items.Clear();
							comboBox.Items.Add(strNew);
                            if (_strMapCoordSystem.Length > 0 && _strMapCoordSystem != _strCsUnknown)
							{
								comboBox.Items.Add(_strMapCoordSystem);
							}
							comboBox.Items.Add(_strCsOther);
							comboBox.Text = strNew;
						}
						else
						{
							GC.KeepAlive(this);
							return;
						}
					}

                    item.SubItems[iCol].Text = strNew;

                    GC.KeepAlive(this);
                    
                    return;			// Bail out
                }
			}

            GC.KeepAlive(this);
        }

		/// <summary>
		/// Both add paths go through one helper; the first argument is false here and true for the
		/// query variant.
		/// </summary>
		protected virtual bool AddClassesToMap(bool useCompositeSymbolizations)
		{
			return AddClassesToMapHelper(false, useCompositeSymbolizations);
		}

		protected virtual bool AddClassesToMapWithQuery(bool useCompositeSymbolizations)
		{
			return AddClassesToMapHelper(true, useCompositeSymbolizations);
		}

		/// <summary>
		/// The map handler ignores its arguments and reads the current map system itself, so empty
		/// strings are enough.
		/// </summary>
		protected virtual void RefreshAll()
		{
			RefreshSchemaBrowser();
            OnMapCoordinateSystemChanged(String.Empty, String.Empty);
        }

        /// <summary>
        /// Rebuilds tooltips only for rows NeedRefreshTooltip accepts that also have a coordinate
        /// system sub-item. Each tooltip has the qualified name (plus "-geometry" for geometry
        /// rows), the number of layers using it or the None text, the horizontal and vertical
        /// systems when the column is shown, and the spatial context name or the Unknown text.
        /// </summary>
        protected virtual void RefreshTooltipsInSchemaListView()
        {
            StringBuilder stringBuilder;
            String strFeatureClassQName;
            ListViewItem     lvi;
            String strGeometry;
            String strSpatialContextName;
            Tuple<String, String>  coordinateSystems;
			int iLast;

			foreach (ListViewItem item in _schemaClassTreeView.Items)
			{
				lvi = item;

				if (!NeedRefreshTooltip(lvi))
				{
					continue;
				}

				if (lvi.SubItems.Count <= _k_iCoordSystemColIndex)
				{
					continue;				// We need the colum "Coordinate System". Not display "Tooltip".
				}

				strFeatureClassQName = GetFeatureClassQNameFromListViewItem(lvi);
				strGeometry = null;
				SchemaClassTreeViewItem schemaClass = item as SchemaClassTreeViewItem;
				// Geometry rows keep "class:geometry" in the name; splitting at the last colon
				// turns "S:C:G" into class "S:C" and geometry "G".
				if (schemaClass != null && schemaClass.IsGeometry)
				{
					iLast = strFeatureClassQName.LastIndexOf(":");
					strGeometry = strFeatureClassQName.Substring(iLast + 1, strFeatureClassQName.Length - iLast - 1);
					strFeatureClassQName = strFeatureClassQName.Substring(0, iLast);
				}

				ArrayList layers = LayerSourceHelper.NamesUsingFeatureClass(strFeatureClassQName, strGeometry);

				// For this one provider the name is passed through ReplaceDot only after the layer
				// lookup, so that lookup still uses the unaltered name.
				if (_plugin.ProviderName == "Autodesk.ArcGISPro.4.2")
				{
					strFeatureClassQName = DataConnectUtils.ReplaceDot(strFeatureClassQName);
				}					

				stringBuilder = new StringBuilder(strFeatureClassQName);

				if (!String.IsNullOrEmpty(strGeometry))
                {
                    stringBuilder.Append("-");
                    stringBuilder.Append(strGeometry);
                }

                stringBuilder.Append("\n");
				stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.NumberLayersUsing"));
                stringBuilder.Append(" ");
                if (layers.Count > 0)
                {
					stringBuilder.Append(layers.Count);
				}
				else
				{
					stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.SourceOfData.None"));
				}

				if (CoordinateSystemColumnVisible)
				{
					// Only the horizontal part decides whether any system is shown; a vertical
					// system is added only beneath a non-empty horizontal one.
					coordinateSystems = CoordSysUtils.UnCombineCoordinateSystem(lvi.SubItems[_k_iCoordSystemColIndex].Text);
					if (coordinateSystems != null)
					{
						string horzCS = coordinateSystems.Item1;
						string vertCS = coordinateSystems.Item2;

						if (horzCS != null && horzCS.Length > 0)
						{
							stringBuilder.Append("\n");
							stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.CoordinateSystem"));
							stringBuilder.Append(horzCS);
							if (vertCS != null && vertCS.Length > 0)
							{
								stringBuilder.Append("\n");
								stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.VerticalCoordinateSystem"));
								stringBuilder.Append(vertCS);
							}
						}
					}
				}

				SpatialContextInfo spatialContextInfo = GetSpatialContextInfo(lvi);
				if (spatialContextInfo != null)
				{
					stringBuilder.Append("\n");

					stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.SpatialContextName"));
					strSpatialContextName = DataConnectUtils.GetSpatialContextName(spatialContextInfo);
					if (!String.IsNullOrEmpty(strSpatialContextName))
					{
						stringBuilder.Append(strSpatialContextName);
					}
					else
					{
						stringBuilder.Append(ResourceMgr.Instance.GetString("Generic.BrowseSchema.SpatialContextName.Unknown"));
					}
				}

				lvi.ToolTipText = stringBuilder.ToString();
			}

            GC.KeepAlive(this);

        }

		/// <summary>
		/// True only for a SchemaClassTreeViewItem that is a feature class or geometry and whose
		/// State is Completed.
		/// </summary>
		protected virtual bool NeedRefreshTooltip(ListViewItem item)
		{
			SchemaClassTreeViewItem schemaClass = item as SchemaClassTreeViewItem;
			if (schemaClass == null)
			{
				return false;
			}

			if (!schemaClass.IsFeatureClass && !schemaClass.IsGeometry)
			{
				GC.KeepAlive(this);
				return false;
			}

			if (schemaClass.State != SchemaClassTreeViewItem.States.Completed)
            {
				GC.KeepAlive(this);
				return false;
            }

			return true;
		}
        
		protected virtual void EndUpdateRefreshSchemaBrowser()
		{
		}

		protected virtual bool ButtonVisibleRefreshSchema
		{
			get
			{
				return true;
			}
		}

		protected virtual bool ButtonVisibleEditCoordinateSystems
		{
			get
			{
				return true;
			}
		}

		protected virtual bool ButtonVisibleAddToMap
		{
			get
			{
				return true;
			}
		}

		protected virtual bool ButtonVisibleAddToMapWithQuery
		{
			get
			{
				return true;
			}
		}
        
		/// <summary>
		/// The row's Tag is cast directly to string, so a null Tag gives null; a null row gives an
		/// empty string.
		/// </summary>
		protected virtual string GetFeatureClassQNameFromListViewItem(ListViewItem lvi)
		{
			if (lvi != null)
            {
				string ret = (string)lvi.Tag;

				GC.KeepAlive(this);

				return ret;
            }

			GC.KeepAlive(this);

			return string.Empty;
		}
        
		/// <summary>
		/// A left double-click on the coordinate system column opens the spatial context form, if
		/// that command is shown and the row is either not a SchemaClassTreeViewItem or has
		/// finished loading.
		/// </summary>
		protected virtual void OnListViewSchemaDoubleClick(ListViewItem lviHit, int nColumn, MouseEventArgs e)
		{
			SchemaClassTreeViewItem schemaItem = lviHit as SchemaClassTreeViewItem;

			if (MouseButtons.Left == e.Button)
			{
				if (_k_iCoordSystemColIndex == nColumn)
				{
					// Here is where we popup the box for editing the Spatial Context Definition associated
					// with this item.
					if (schemaItem == null || schemaItem.State == SchemaClassTreeViewItem.States.Completed)
					{
						if (ButtonVisibleEditCoordinateSystems)
						{
							ShowSpatialContextForm();
						}
					}

                    return;
				}
			}
		}

		// Returns NULL is not found
		protected virtual SpatialContextInfo GetSpatialContextInfo(ListViewItem lvi)
		{
			// The row must have a sub-item at the coordinate system index; its Tag is cast
			// directly to SpatialContextInfo.
			if (lvi != null)
			{
				if (lvi.SubItems[_k_iCoordSystemColIndex].Tag != null)
				{
					SpatialContextInfo spatialContextInfo =
						(SpatialContextInfo)lvi.SubItems[_k_iCoordSystemColIndex].Tag;

					GC.KeepAlive(this);

					return spatialContextInfo;
				}
			}

			GC.KeepAlive(this);

			return null;
		}

		/// <summary>
		/// Returns null for a null name. For one provider the shown text goes through ReplaceDot,
		/// but Name always keeps the raw schema name. The item is added as already Completed with
		/// the expanded image.
		/// </summary>
		protected virtual SchemaClassTreeViewItem CreateSchemaItem(string schemaName)
		{
			if (null == schemaName)
            {
                GC.KeepAlive(this);
                return null;
            }

            SchemaClassTreeViewItem schemaItem;
			if (_plugin.ProviderName == "Autodesk.ArcGISPro.4.2")
			{
				schemaItem = new SchemaClassTreeViewItem(DataConnectUtils.ReplaceDot(schemaName), SchemaClassTreeViewItem.ItemType.Schema);
			}
			else
			{
				schemaItem = new SchemaClassTreeViewItem(schemaName, SchemaClassTreeViewItem.ItemType.Schema);
			}

            schemaItem.State = SchemaClassTreeViewItem.States.Completed;
            schemaItem.ImageKey = "schema_expand";
            _schemaClassTreeView.AddSchema(schemaItem);

            schemaItem.Name = schemaName;

            GC.KeepAlive(this);

            return schemaItem;
        }

		/// <summary>
		/// Hook taking a native feature source pointer; empty here.
		/// </summary>
		protected virtual unsafe void ExtendSchemaBrowserDynamicColumns(IGWSFeatureSource* featureSource)
		{
		}

		/// <summary>
		/// Hook to adjust the form before it is shown; empty here.
		/// </summary>
		protected virtual void SetVerticalUnitsForOverride(SpatialContextForm scForm)
		{
		}        

		#endregion
        
		#region Private Methods

		/// <summary>
		/// When exactly one feature class exists and it has finished loading, it is checked
		/// automatically.
		/// </summary>
		private void CheckSingleFeatureClass()
		{
			var collections = _schemaClassTreeView.GetFeatureClass();
			if (collections.Count == 1 &&
                collections[0].State == SchemaClassTreeViewItem.States.Completed)
			{
				collections[0].Checked = true;
			}

            GC.KeepAlive(this);
        }

		#endregion

		#region Event Handler & Helper

		private void OnListSchemaView_BeginLoad(object sender, EventArgs e)
		{
			m_beginLoad = true;
		}

		/// <summary>
		/// The sender is cast straight to SchemaClassTreeViewItem. Schema rows switch to the
		/// expanded image, coordinate systems and tooltips are refreshed for the whole tree, and an
		/// expanded feature class row then has its coordinate system text cleared.
		/// </summary>
		private void OnListSchemaView_ItemExpanded(object sender, System.EventArgs e)
        {
			SchemaClassTreeViewItem schemaItem = (SchemaClassTreeViewItem)sender;
            if (schemaItem != null && schemaItem.IsSchema)
            {
                schemaItem.ImageKey = "schema_expand";
            }

			RefreshCoordinateSystemsInSchemaListView();
            RefreshTooltipsInSchemaListView();

            if (schemaItem.IsFeatureClass && schemaItem.SubItems.Count > _k_iCoordSystemColIndex)
            {
				schemaItem.SubItems[_k_iCoordSystemColIndex].Text = String.Empty;
            }

            m_beginLoad = true;
        }

        /// <summary>
        /// Mirrors the expand handler, without clearing any text.
        /// </summary>
        private void OnListSchemaView_ItemCollapsed(object sender, System.EventArgs e)
        {
			SchemaClassTreeViewItem schemaItem = (SchemaClassTreeViewItem)sender;
            if (schemaItem != null && schemaItem.IsSchema)
            {
                schemaItem.ImageKey = "schema_collpase";
            }

			RefreshCoordinateSystemsInSchemaListView();
            RefreshTooltipsInSchemaListView();

            m_beginLoad = true;
        }

		/// <summary>
		/// Skipped in the designer. Builds ToolStripEx replacements and moves the existing items
		/// onto them, so their click handlers stay attached. Both image dimensions use the X scale
		/// times 16, e.g. a 1.5 scale gives 24x24; the drop-down arrow width is 11 times the scale,
		/// so 1.5 gives 16.5, which Convert.ToInt32 rounds to even as 16.
		/// </summary>
		protected void ReplaceToolStrips()
        {
			if (!DesignMode)
            {
				ToolStripEx newToolStripAdd;
				ToolStripEx newToolStripSchema;
				System.ComponentModel.ComponentResourceManager resources =
					new System.ComponentModel.ComponentResourceManager(typeof(GenericBrowseSchemaControl));

				double dpiwidth = HiDpi.GetMonitorDpiXScale(System.IntPtr.Zero);
				int width = Convert.ToInt32(dpiwidth * 16);
				int height = Convert.ToInt32(HiDpi.GetMonitorDpiXScale(System.IntPtr.Zero) * 16);
				System.Drawing.Size imageScalingSize = new System.Drawing.Size(height, width);

				newToolStripAdd = new ToolStripEx();
				resources.ApplyResources(newToolStripAdd, "toolStripAddToMap");
				newToolStripAdd.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				// The split button is taken off the old strip before being added to the new one.
				this.toolStripAddToMap.Items.Remove(this.addToMapSplitButton);
				newToolStripAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.addToMapSplitButton });
				newToolStripAdd.Name = "toolStripAddToMap";
				newToolStripAdd.ImageScalingSize = imageScalingSize;
				this.addToMapSplitButton.DropDownButtonWidth = Convert.ToInt32(dpiwidth * 11);

				this.tableLayoutPanelAddToMap.Controls.Remove(this.toolStripAddToMap);
				this.toolStripAddToMap = newToolStripAdd;
				this.tableLayoutPanelAddToMap.Controls.Add(this.toolStripAddToMap, 1, 0);



				newToolStripSchema = new ToolStripEx();
				newToolStripSchema.CanOverflow = false;
				resources.ApplyResources(newToolStripSchema, "toolStripSchema");
				newToolStripSchema.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				newToolStripSchema.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.schemaEditCoordinateSystemsButton,
				this.toolStripSeparatorSchema,
				this.schemaRefreshButton});
				newToolStripSchema.Name = "toolStripSchema";
				newToolStripSchema.ImageScalingSize = imageScalingSize;
				this.toolStripContainerSchema.TopToolStripPanel.Controls.Remove(this.toolStripSchema);
				this.toolStripContainerSchema.TopToolStripPanel.Controls.Add(newToolStripSchema);
				this.toolStripSchema = newToolStripSchema;
			}
		}

		protected void SetForceLoadFullSchema(bool value)
		{
			m_forceLoadFullSchema = value;
		}

		/// <summary>
		/// Returns false if the tree already exists or the tool strip container is missing;
		/// otherwise it creates one SchemaClassTreeView, aliases it in both fields, wires its
		/// check, begin-load, expand and collapse events and docks it in the container's content
		/// panel.
		/// </summary>
		protected virtual bool CreateAndAddListViewSchema()
		{
			if (null != _listViewSchema)
            {
                return false;
            }

            if (null == toolStripContainerSchema)
            {
                return false;
            }

			_schemaClassTreeView = new SchemaClassTreeView();
			_listViewSchema = _schemaClassTreeView;

			// Column reordering stays off, which IsColumnCoordinateSystemComboBox requires before
			// treating the fixed index as the coordinate system column.
			_listViewSchema.AllowColumnReorder = false;
            this._schemaClassTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this._schemaClassTreeView.ContextMenuStrip = this.contextMenuStripSchema;
            this._schemaClassTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._schemaClassTreeView.FullRowSelect = true;
            this._schemaClassTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._schemaClassTreeView.Name = "listViewSchema";
            this._schemaClassTreeView.ShowItemToolTips = true;
            this._schemaClassTreeView.SmallImageList = this.imageListSchema;
            this._schemaClassTreeView.TabIndex = 0;
            this._schemaClassTreeView.UseCompatibleStateImageBehavior = false;
            this._schemaClassTreeView.Dock = DockStyle.Fill;
            this._schemaClassTreeView.View = System.Windows.Forms.View.Details;
            this._schemaClassTreeView.FullRowSelect = true;

            this._schemaClassTreeView.ItemCheckBoxChecked += this.itemCheckboxChecked;
            this._schemaClassTreeView.BeginLoadClassDefinitions += this.OnListSchemaView_BeginLoad;
			this._schemaClassTreeView.ItemExpanded += this.OnListSchemaView_ItemExpanded;
			this._schemaClassTreeView.ItemCollapsed += this.OnListSchemaView_ItemCollapsed;

            this.toolStripContainerSchema.ContentPanel.Controls.Add(this._listViewSchema);
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Removes the editor first because changing widths moves cell bounds. Column 0 only grows,
		/// to the widest item; the other columns, and column 0 of an empty list, get -2, which
		/// makes the list view size them to fit header and content.
		/// </summary>
		protected void ResizeSchemaListViewColumns()
		{
			if (_schemaClassTreeView != null)
			{
				RemoveComboBoxFromCell(_comboBox);

				foreach (ColumnHeader column in _schemaClassTreeView.Columns)
				{
					if (column.Index == 0)
					{
						if (_schemaClassTreeView.Items.Count > 0)
						{
							int size = _schemaClassTreeView.GetWidestSize(column);
							if (size > column.Width)
								column.Width = size;
						}
						else
							column.Width = -2;
					}
					else
						column.Width = -2;
				}
			}
			GC.KeepAlive(this);

		}

		/// <summary>
		/// Handlers are attached only when the box is not already embedded, so repeated calls never
		/// stack them. The box becomes visible only after embedding, then takes focus.
		/// </summary>
		protected void AddComboBoxToCell(ComboBox comboBox, int iCol, int iRow)
		{
			if ((iRow >= 0) && (iRow < _listViewSchema.Items.Count))
			{
				if ((iCol >= 0) && (iCol < _listViewSchema.Columns.Count))
				{
					if (!_listViewSchema.ContainsEmbeddedControl(comboBox))
					{
						_listViewSchema.AddEmbeddedControl(comboBox, iCol, iRow);
						comboBox.SelectedValueChanged += new System.EventHandler(this.comboBox_SelectedValueChanged);
						comboBox.Leave += new System.EventHandler(this.comboBox_Leave);
						comboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBox_KeyPress);

						comboBox.Visible = true;			// Show it after added to _listViewSchema
						comboBox.BringToFront();
						comboBox.Focus();
					}

					GC.KeepAlive(this);

					return;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Safe to call with null or with a box that is not embedded. Otherwise it detaches the
		/// handlers AddComboBoxToCell attached, resets the hit cell to -1 and returns focus to the
		/// list.
		/// </summary>
		protected void RemoveComboBoxFromCell(ComboBox comboBox)
		{
			if (null != comboBox)
			{
				if (_listViewSchema.ContainsEmbeddedControl(comboBox))
				{
					comboBox.Visible = false;			// Hide it first.

					comboBox.SelectedValueChanged -= new System.EventHandler(this.comboBox_SelectedValueChanged);
					comboBox.Leave -= new System.EventHandler(this.comboBox_Leave);
					comboBox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.comboBox_KeyPress);
					_listViewSchema.RemoveEmbeddedControl(comboBox);
					_iRowHit = -1;
					_iColHit = -1;
					_listViewSchema.Focus();
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The form targets the first selected class or geometry row that is not an expanded
		/// feature class; its spatial context name, or the resource default, or "Default", is
		/// passed on. With no such row the form opens for the feature source alone. Palette auto
		/// roll-up is off while the modal dialog is up.
		/// </summary>
		protected void ShowSpatialContextForm()
		{
			string name = string.Empty;

			if (_schemaClassTreeView.SelectedItems.Count > 0)
			{
				SchemaClassTreeViewItem item = null;

				int i = 0;
				for (; i < _schemaClassTreeView.SelectedItems.Count; i++)
				{
					SchemaClassTreeViewItem selectItem = (SchemaClassTreeViewItem)(_schemaClassTreeView.SelectedItems[i]);
					if (SchemaClassTreeView.IsClassOrGeometryItem(selectItem) && (!selectItem.IsFeatureClass
						|| !selectItem.IsExpanded))
					{
						item = selectItem;
						break;
					}
				}

				SpatialContextInfo spatialContextInfo = GetSpatialContextInfo(item);
           	    if (spatialContextInfo != null)
				{
					name = spatialContextInfo.Name;
					if (String.IsNullOrEmpty(name))
					{
                        name = ResourceMgr.Instance.GetString("SpatialContext.DefaultName");
                        if (string.IsNullOrEmpty(name))
                        {
                            name = "Default";
                        }
					}
				}
			}

			SpatialContextForm scForm;
			if (!String.IsNullOrEmpty(name))
			{
				scForm = new SpatialContextForm(_plugin.FeatureSourceName, name);
			}
			else
			{
				scForm = new SpatialContextForm(_plugin.FeatureSourceName);
			}

			SetVerticalUnitsForOverride(scForm);

			PaletteSetAutoRollUpHelper.Disable();
			DialogResult result = ApplicationServices.Application.ShowModalDialog(FindForm(), scForm, true);
            PaletteSetAutoRollUpHelper.Restore();

			// After Cancel the list still names the contexts that an earlier OK press wrote.
			if (DialogResult.OK == result || DialogResult.Cancel == result)
			{
				string[] changedSpatialContexts = scForm.ChangedSpatialContexts;
				// Work is done only if some context changed: refresh the column and tooltips, mark
				// the add command for an update, focus the active document window, refresh the
				// affected layers and finally take focus back.
				if (changedSpatialContexts != null && changedSpatialContexts.Length > 0)
				{
					RefreshCoordinateSystemsInSchemaListView();
					RefreshTooltipsInSchemaListView();
	
					// Mark "Add Data to Map" button as dirty - we need to update so tooltips will have coordinate system info.
					// Since we are now using a SplitButton, fake this update between it and the menu items it contains
					OnAddButtonUpdateState();
	
					IntPtr dmanPtr = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Window.Handle;
					unsafe
					{
						HWND__* hwndPtr = (HWND__*)dmanPtr.ToPointer();
						if (null != hwndPtr)
						{
							SetFocus(hwndPtr);
						}
					}

					DataConnectUtils.RefreshLayers(_plugin.FeatureSourceName, changedSpatialContexts);

					Focus();
				}
			}
		}

		/// <summary>
		/// Clicking the main part of the split button reruns whichever add command was used last,
		/// since it mirrors that item's image and text.
		/// </summary>
		protected void UpdateAddToMapSplitButtonDefaultItem(ToolStripItem item)
		{
			this.addToMapSplitButton.DefaultItem = item;
			this.addToMapSplitButton.Image = item.Image;
			this.addToMapSplitButton.Text = item.Text;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Runs in the constructor before any column exists; a different index must match the
		/// layout GetSchemaListViewColumns produces.
		/// </summary>
		protected void SetCoordSystemColIndex(int index)
		{
			// Coordinate System column at this column index
			_k_iCoordSystemColIndex = index;
		}

		/// <summary>
		/// Arguments are ignored; the six returned strings are code, description and units for the
		/// horizontal system, then the same three for the vertical one. Empty horizontal values
		/// show the Unknown text. A vertical system adds a second 50% column with its group box,
		/// and its absence removes them; the column count check makes each change happen once.
		/// </summary>
		protected void OnMapCoordinateSystemChanged(string strOldCS, string strNewCS)
		{
			string[] retStrings = DataConnectUtils.GetMapCurrentCoordinateSystem();

			_strMapCoordSystem = retStrings[0];
			labelMapCSDesc.Text = retStrings[1];
			labelMapCSUnits.Text = retStrings[2];

			String strVCS = retStrings[3];
			String strVcsDesc = retStrings[4];
			String strVCSUnits = retStrings[5];

			if (_strMapCoordSystem.Length > 0)
			{
				labelMapCSValue.Text = _strMapCoordSystem;
			}
			else
			{
				labelMapCSValue.Text = _strCsUnknown;
			}

			if (String.IsNullOrEmpty(labelMapCSDesc.Text))
			{
				labelMapCSDesc.Text = _strCsUnknown;
			}

			if (String.IsNullOrEmpty(labelMapCSUnits.Text))
			{
				labelMapCSUnits.Text = _strCsUnknown;
			}

			Label tempMapCSDesc = labelMapCSDesc;
            // Width is the group width less twice its right padding, e.g. 300 and 3 give 294.
            tempMapCSDesc.Size = new Size(groupBoxMapCS.Size.Width - (groupBoxMapCS.Padding.Right * 2), tempMapCSDesc.Size.Height);

            Label tempMapVCSDesc = labelMapVCSDesc;
			tempMapVCSDesc.Size = new Size(groupBoxMapVCS.Size.Width - (groupBoxMapVCS.Padding.Right * 2), tempMapVCSDesc.Size.Height);

			if (!String.IsNullOrEmpty(strVCS))
			{
				labelMapVCSValue.Text = strVCS;

				labelMapVCSDesc.Text = strVcsDesc;
				labelMapVCSUnits.Text = strVCSUnits;

				if (tableLayoutPanelMapCS.ColumnCount <= 1)
				{
					tableLayoutPanelMapCS.ColumnCount = 2;
					tableLayoutPanelMapCS.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

					groupBoxMapVCS.Visible = true;

					tableLayoutPanelMapCS.Controls.Add(groupBoxMapVCS, 1, 0);
				}
			}
			else
			{
				if (tableLayoutPanelMapCS.ColumnCount > 1)
				{
					tableLayoutPanelMapCS.Controls.Remove(groupBoxMapVCS);
					tableLayoutPanelMapCS.ColumnStyles.RemoveAt(1);
					groupBoxMapVCS.Visible = false;
					tableLayoutPanelMapCS.ColumnCount = 1;
				}
			}

			GC.KeepAlive(this);
		}

		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Columns come from the overridable GetSchemaListViewColumns once the control loads.
		/// </summary>
		protected void GenericBrowseSchemaControl_Load(object sender, System.EventArgs e)
		{
            var listView = _schemaClassTreeView;
            if(listView != null)
			{
                listView.Columns.AddRange(GetSchemaListViewColumns());
			}

            GC.KeepAlive(this);
		}

		protected void GenericBrowseSchemaControl_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
		}

		/// <summary>
		/// Enter (13) clicks the split button, which runs its current default item.
		/// </summary>
		protected void GenericBrowseSchemaControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == Convert.ToChar(13))
			{
				if (addToMapSplitButton != null)
				{
					addToMapSplitButton.PerformClick();
				}
			}

            GC.KeepAlive(this);
        }

		/// <summary>
		/// A ToolStripItem sender, including the menu item when the split button replays it,
		/// becomes the new default. Composite symbolization is used only when it is reported as
		/// supported. On success the tree's selection is cleared.
		/// </summary>
		protected void buttonAddToMap_Click(object sender, EventArgs e)
		{
			if (sender != null)
			{
				if (sender.GetType().IsSubclassOf(typeof(ToolStripItem)))
				{
					UpdateAddToMapSplitButtonDefaultItem((ToolStripItem)sender);
				}
			}

            bool useCompositeSymbolizations = SupportsCompositeSymbolization == Amap.StylizationMode.Composite_Supported;

			if (OnAddButtonClicked(useCompositeSymbolizations))
			{
				UncheckAllItems();
			}
		}

		protected void buttonAddToMapWithQuery_Click(object sender, EventArgs e)
		{
			if (sender != null)
			{
				if (sender.GetType().IsSubclassOf(typeof(ToolStripItem)))
				{
					UpdateAddToMapSplitButtonDefaultItem((ToolStripItem)sender);
				}
			}

            bool useCompositeSymbolizations = SupportsCompositeSymbolization == Amap.StylizationMode.Composite_Supported;

			if (OnAddWithQueryButtonClicked(useCompositeSymbolizations))
			{
				UncheckAllItems();
			}
		}

		protected void buttonRefreshSchema_Click(object sender, System.EventArgs e)
		{
			RefreshAll();
		}
        
		protected void buttonOverrideCoordinateSystems_Click(object sender, System.EventArgs e)
		{
			ShowSpatialContextForm();
		}

		/// <summary>
		/// Select None is enabled only when IsOneFeatureClassSelected says so; Select All only when
		/// not everything is already selected.
		/// </summary>
		protected void contextMenuStripSchema_Opening(object sender, CancelEventArgs e)
		{
			if (_listViewSchema != null)
			{
				schemaEditSelectNoneToolStripMenuItem.Enabled = _schemaClassTreeView.IsOneFeatureClassSelected();
				schemaEditSelectAllMenuItem.Enabled = !_schemaClassTreeView.AreAllSelected();
                GC.KeepAlive(this);
			}
		}

		protected void listViewSchema_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			OnAddButtonUpdateState();
		}

		/// <summary>
		/// Any open editor is closed first. If nothing lies under the pointer, the row is looked up
		/// again at x = 25, inside the first column, so clicks past the last column still find the
		/// row at that height. The column is the sub-item whose bounds hold the point, or -1. The
		/// hit cell is recorded even when not editable.
		/// </summary>
		protected void listViewSchema_MouseUp(object sender, MouseEventArgs e)
		{
			// Clean up old values first
			if ((-1 != _iColHit) && (-1 != _iRowHit))
			{
				RemoveComboBoxFromCell(_comboBox);
			}

			_iRowHit = -1;
			_iColHit = -1;
			ListViewItem lviHit = _listViewSchema.GetItemAt(e.X, e.Y);
			if (null == lviHit)
			{
				lviHit = _listViewSchema.GetItemAt(25, e.Y);
                if(null == lviHit)
                {
                    GC.KeepAlive(this);
					return;
				}
			}

			// Try to find the column we are dealing with
			int iCol = -1;
			Rectangle r = Rectangle.Empty;
			for (int i = 0; i < lviHit.SubItems.Count; i++)
			{
				r = _listViewSchema.GetSubItemBounds(lviHit, i);
				if (r.Contains(e.X, e.Y))
				{
					iCol = i;
					break;
				}
			}
			_iColHit = iCol;
			_iRowHit = lviHit.Index;
			
			if (!IsColumnComboBoxEditable(iCol, lviHit.Index))
			{
                GC.KeepAlive(this);
				return;
			}

			// Since the listview is not owner drawn, it uses the ScrollRect function to scroll
			// the selected item into view. We need to do this, since we are going to use the
			// bounding rect to position the combobox we are embedding in the cell.

			_listViewSchema.ScrollRectVisible(r);

			DisplayColumnComboBox(_comboBox, _iColHit, _iRowHit);
		}

		/// <summary>
		/// Same row and column hit test as mouse-up, then handed to the overridable double-click
		/// handler.
		/// </summary>
		protected void listViewSchema_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			ListViewItem lviHit = _listViewSchema.GetItemAt(e.X, e.Y);

			if (null == lviHit)
			{
				lviHit = _listViewSchema.GetItemAt(25, e.Y);
				if (null == lviHit)
				{
					GC.KeepAlive(this);
					return;
				}
			}
 
			// Try to find the column we are dealing with
			int iCol = -1;
			Rectangle r = Rectangle.Empty;
			for (int i = 0; i < lviHit.SubItems.Count; i++)
			{
				r = _listViewSchema.GetSubItemBounds(lviHit, i);
				if (r.Contains(e.X, e.Y))
				{
					iCol = i;
					break;
				}
			}

			OnListViewSchemaDoubleClick(lviHit, iCol, e);
		}

		/// <summary>
		/// Every selection change is saved at once while a cell is active, so picking Other opens
		/// the dialog straight away.
		/// </summary>
		protected void comboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if (-1 != _iColHit)
			{
				OnComboxSelectedValueChanged();
				SaveColumnComboBox(_comboBox, _iColHit, _iRowHit);
			}
		}

		protected void comboBox_Leave(object sender, EventArgs e)
		{
			RemoveComboBoxFromCell(_comboBox);
		}

		/// <summary>
		/// Enter saves then closes; Escape only closes, though a value already picked was saved by
		/// the selection-change handler.
		/// </summary>
		protected void comboBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				case (char)(13):
					{
						SaveColumnComboBox(_comboBox, _iColHit, _iRowHit);
						RemoveComboBoxFromCell(_comboBox);
						break;
					}
				case (char)(27):
					{
						RemoveComboBoxFromCell(_comboBox);
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Does nothing when no default item has been set.
		/// </summary>
		protected void splitButtonAddToMap_ButtonClick(object sender, EventArgs e)
		{
			if (addToMapSplitButton.DefaultItem != null)
			{
				addToMapSplitButton.DefaultItem.PerformClick();
			}

            GC.KeepAlive(this);
		}

		protected void schemaEditSelectAllMenuItem_Click(object sender, EventArgs e)
		{
            var listView = _schemaClassTreeView;
            if (listView != null)
            {
                listView.SelectAll();
            }

            GC.KeepAlive(this);
		}

		protected void schemaEditSelectNoneMenuItem_Click(object sender, EventArgs e)
		{
			UncheckAllItems();
		}

		/// <summary>
		/// Also records that a check happened, in m_tryLoadHiddenItems.
		/// </summary>
		protected void itemCheckboxChecked(object sender, EventArgs e)
		{
			m_tryLoadHiddenItems = true;

			OnAddButtonUpdateState();
		}

		/// <summary>
		/// Deselects all items of the tree, if it exists.
		/// </summary>
		protected virtual void UncheckAllItems()
		{
			_schemaClassTreeView?.DeselectAll();

            GC.KeepAlive(this);
        }

		#endregion

		/// <summary>
		/// Base disposal runs in finally, so it still happens if releasing resources throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Meant to wrap a schema load in a using block: creation starts a progress indicator and
		/// stops tree drawing; disposal resumes drawing, ends the progress and then reports any
		/// flagged loading error.
		/// </summary>
		private class SchemaBrowserGuard : IDisposable
		{
			private GenericBrowseSchemaControl _outer;
			private readonly ProgressIndicator _progress;
			private bool _isReady;
			private bool _bSchemaLoadingError = false;

			/// <summary>Starts a schema load: the tree stops drawing and the progress shows until disposal.</summary>
			public SchemaBrowserGuard(GenericBrowseSchemaControl outer)
			{
				_outer = outer;
				_progress = new ProgressIndicator();
				_progress.Start();
				_outer._schemaClassTreeView?.BeginUpdate();
				_isReady = true;
			}

            private void EndLoading()
			{
				if (_isReady)
				{
					if (_outer != null)
					{
						SchemaClassTreeView listView = _outer._schemaClassTreeView;
						if (listView != null)
						{
							listView.EndUpdate();
						}
					}
					_progress.End();

					if (_bSchemaLoadingError)
					{
						DataConnectUtils.PushError(ResourceMgr.Instance.GetString("Connection.Error.LoadingSchema"));
						DataConnectUtils.ShowMapErrorStackDialog(ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
					}
				}

                GC.KeepAlive(this);
			}

            public bool IsReady()
			{
				return _isReady;
			}

			/// <summary>
			/// Only sets a flag; the error is pushed and shown in EndLoading, after drawing has
			/// resumed.
			/// </summary>
			public void NofityLoadingError()
			{
				_bSchemaLoadingError = true;
			}

            /// <summary>
            /// The progress indicator is disposed even if EndLoading throws.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        EndLoading();
                    }
                    finally
                    {
                        ((IDisposable)_progress).Dispose();
                    }
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }
	}
}
