/*
 * Shows the layers of a WMS source as a tree grid and collects, for each layer, a draw order,
 * image format, EPSG code, matching coordinate system, style and background color. It also offers
 * an optional combined-layer row that describes one merged image layer under a name the user
 * types. The constructor builds the extra WMS controls on top of the base control's layout, and
 * Load adds the schema columns. Each cell edit goes through an embedded picker or combo box and
 * then a Save method into the WMSLayerItem held in the row's Tag. Coordinate system choices are
 * written through SupplementalSpatialContextInfoHelper and copied to every row that shares the
 * EPSG code. Checking rows assigns draw orders, which ItemOrderChanged keeps free of gaps and
 * duplicates, and an Application.Idle handler keeps the add-to-map button in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Autodesk.Gis.Map.DataConnect;
using Autodesk.Gis.Map.UI;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map.MdfModelHelpers;
using Autodesk.Internal.Windows;
using AcMapThemeUtilMgd;

using MessageBox = System.Windows.Forms.MessageBox;
using Point = System.Drawing.Point;
using ResourceMgr = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr;
using Size = System.Drawing.Size;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Summary description for WMSBrowseSchemaControl.
    /// </summary>
    public partial class WMSBrowseSchemaControl : GenericBrowseSchemaControl
    {
        #region Member variables

        /// <summary>
        /// Check box images for the tree grid, filled in CreateAndAddListViewSchema in the order
        /// unchecked, checked, disabled, and handed to TreeGrid.CheckBoxImageList.
        /// </summary>
        protected ImageList imageListSchemaCheckbox;
        /// <summary>
        /// Tree state images for the tree grid, collapsed first and expanded second, handed to
        /// TreeGrid.TreeImageList.
        /// </summary>
        protected ImageList imageListSchemaState;

	    /// <summary>
	    /// Hosts _listViewCombinedInfo; created in CreateAndAddGroupBoxCombinedLayerInfo and placed
	    /// by the constructor between tableLayoutPanelAddToMap and tableLayoutPanelAddToMapForWMS.
	    /// </summary>
	    protected GroupBox groupBoxCombinedLayerInfo;

        /// <summary>
        /// Background picker for the combined row, built hidden in the constructor;
        /// SaveColumnColorPickerCombined copies its color and text into the combined row and its
        /// layer.
        /// </summary>
        protected ColorPicker _colorPickerCombined;
        /// <summary>
        /// Background picker for schema rows; listViewSchema_MouseUp embeds it in the clicked
        /// Background cell, and SaveColumnColorPicker copies its choice into the row and its
        /// WMSLayerItem.
        /// </summary>
        protected ColorPicker _colorpicker;
	    /// <summary>
	    /// Coordinate system picker embedded by listViewSchema_MouseUp in the matching coordinate
	    /// system cell; csPicker_Leave commits its value and removes it.
	    /// </summary>
	    protected CSPicker _csPicker;
	    /// <summary>
	    /// Coordinate system picker for the combined row; csPickerCombined_Leave commits its value
	    /// to the combined row and to schema rows with the same EPSG code.
	    /// </summary>
	    protected CSPicker _csPickerCombined;
	    /// <summary>
	    /// Drop-down for the combined row's format and EPSG cells; its tooltip handler expands EPSG
	    /// entries through _getCSDesc.
	    /// </summary>
	    protected ComboBoxEx _comBoxCombined;
	    /// <summary>
	    /// Combined-layer list view; LoadCombinedLayerInfoGroupBox fills it with a single row at
	    /// index 0, and several handlers read Items[0] directly.
	    /// </summary>
	    protected WMSListView _listViewCombinedInfo;

        protected Panel panelAddToMap;

        //for combining images/tiles
        protected CheckBox            checkBoxCombineImages;
        /// <summary>
        /// Name for the combined layer; while checkBoxCombineImages is checked and this text trims
        /// to empty, OnAddButtonUpdateState and OnIdle keep the add-to-map button disabled.
        /// </summary>
        protected TextBox             textBoxCombineImages;
        //for caching the wms data
        protected CheckBox            checkBoxCache;
        /// <summary>
        /// Declared for the cache option; the constructor does not assign it.
        /// </summary>
        protected Panel               panelCache;
        /// <summary>
        /// Shows the XAML tooltip built in the constructor when the cache check box is hovered.
        /// </summary>
        protected ControlToolTip      controlToolTipCache;
        /// <summary>
        /// Two-column row under the combined group box, holding checkBoxCache on the left and the
        /// relocated toolStripAddToMap on the right.
        /// </summary>
        protected TableLayoutPanel    tableLayoutPanelAddToMapForWMS;

        /// <summary>
        /// Designer container created in InitializeComponent and disposed in _Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Scale factors applied to every hard-coded pixel size and offset in this control. For
        /// example, a width of 100 at a scale of 1.5 becomes 150; Convert.ToInt32 rounds halves to
        /// even, so 2.5 becomes 2.
        /// </summary>
        private double dpiXScale = HiDpi.GetMonitorDpiXScale(System.IntPtr.Zero);
        private double dpiYScale = HiDpi.GetMonitorDpiYScale(System.IntPtr.Zero);

        // column indexes
        protected int _idxMatchingCSColumn = -1;
        /// <summary>
        /// Column indexes are -1 until GetSchemaListViewColumns assigns 1 to 6. Column 0 is the
        /// layer name.
        /// </summary>
        protected int _idxOrderColumn = -1;
        protected int _idxStyleColumn = -1;
        protected int _idxFormatColumn = -1;
        protected int _idxEPSGColumn = -1;
        /// <summary>
        /// Unlike its neighbours this starts at 0 rather than -1 and becomes 6 once
        /// GetSchemaListViewColumns runs.
        /// </summary>
        protected int _idxBackgroundColumn;

        // combine image
        protected int _idxCombinedMatchingCSColumn;
        /// <summary>
        /// Combined-row column indexes, set to 0 to 3 in CreateAndAddGroupBoxCombinedLayerInfo to
        /// match the order the columns are added there.
        /// </summary>
        protected int _idxCombinedFormatColumn;
        protected int _idxCombinedEPSGColumn;
        protected int _idxCombinedBackgroundColumn;

        /// <summary>
        /// Static, so every instance shares these tables; keys compare case-insensitively under the
        /// current culture.
        /// </summary>
        private static IDictionary _FeatureServerToRFIs = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        private static IDictionary _FeatureServerToRFIsWithTree = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        private static IDictionary _EPSGCodes = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Indexed by WMSLayerItem.IndexKey to look up each layer's Item_Info while _initRoot
        /// builds the tree.
        /// </summary>
        ArrayList _RFIsWithTree = null;

        // storage
        private string _currentFeatureServer = null;
        /// <summary>
        /// Keys compare case-insensitively; the constructor creates a new table again before any
        /// other setup runs.
        /// </summary>
        private Hashtable _userAddedCsListInMap = CollectionsUtil.CreateCaseInsensitiveHashtable();

        // this data structure is used to speed up the building of the whole tree
        private class Item_Info
        {
            /// <summary>
            /// Depth of the layer in the tree, copied onto TreeGridNode.Level by _initRoot.
            /// </summary>
            public int Level;
            /// <summary>
            /// Number of direct children that follow this layer in the flattened layer list;
            /// _initRoot consumes exactly this many child entries.
            /// </summary>
            public int ChildrenCount;
            public bool IsCollpased;
            /// <summary>
            /// Key into _RFIsWithTree for this item.
            /// </summary>
            public int IndexKey;
            public int ParentIndex;
            public bool Checked;
        }

        #endregion

        /// <summary>
        /// Builds the WMS-specific controls around the base layout, and the order of the steps
        /// matters. The combined group box must exist before the WMS add-to-map row is placed,
        /// because that row is positioned at its Bottom. The combine check box and text box must
        /// exist before OnAddButtonUpdateState and the Idle handler run, because both read them
        /// without null checks. If any step throws, the control disposes itself and rethrows.
        /// </summary>
        public WMSBrowseSchemaControl()
		{
            // Resets the column indexes to "not assigned" before InitializeComponent and the base
            // overrides can run.
            _idxMatchingCSColumn = -1;
            _idxOrderColumn = -1;
            _idxStyleColumn = -1;
            _idxFormatColumn = -1;
            _idxEPSGColumn = -1;

            _userAddedCsListInMap = CollectionsUtil.CreateCaseInsensitiveHashtable();

            try
            {
                //
                // Required for Windows.Forms Class Composition Designer support
                //
                InitializeComponent();

                // Hides the schema tool strip row and removes the list view's context menu, so the
                // WMS grid has no right-click menu.
                toolStripContainerSchema.TopToolStripPanelVisible = false;
                _listViewSchema.ContextMenuStrip = null;

                //comment out temporary, will be put back when using the new WFS
                schemaEditCoordinateSystemsButton.Visible = false;
                schemaRefreshButton.Visible = false;

                // Must run before tableLayoutPanelAddToMapForWMS is placed below, which reads
                // groupBoxCombinedLayerInfo.Bottom.
                CreateAndAddGroupBoxCombinedLayerInfo();
                // Passing true creates checkBoxCombineImages and textBoxCombineImages once; later
                // code in the constructor, OnAddButtonUpdateState and OnIdle dereference them.
                ShowCombineImagesControls(true);

                // Takes the add-to-map tool strip out of the base table so it can be placed in
                // column 1 of the WMS table beside the cache check box.
                tableLayoutPanelAddToMap.Controls.Remove(toolStripAddToMap);

                //cache wms data
                checkBoxCache = new CheckBox();
                checkBoxCache.Dock = System.Windows.Forms.DockStyle.Fill;
                checkBoxCache.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.CacheWMSdata");
                checkBoxCache.Checked = false;             
                
                // Column 0 takes 100 percent of the leftover width for the cache check box, and
                // column 1 auto-sizes to the tool strip.
                tableLayoutPanelAddToMapForWMS = new System.Windows.Forms.TableLayoutPanel();

                tableLayoutPanelAddToMapForWMS.Location   = new Point(Convert.ToInt32(dpiXScale * 2), groupBoxCombinedLayerInfo.Bottom);
                tableLayoutPanelAddToMapForWMS.Size       = new Size(tableLayoutPanelAddToMap.Width, Convert.ToInt32(dpiYScale  * 25));
                tableLayoutPanelAddToMapForWMS.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                tableLayoutPanelAddToMapForWMS.ColumnCount = 2;
                tableLayoutPanelAddToMapForWMS.RowCount = 1;
                tableLayoutPanelAddToMapForWMS.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                tableLayoutPanelAddToMapForWMS.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                tableLayoutPanelAddToMapForWMS.Controls.Add(this.checkBoxCache, 0, 0);
                tableLayoutPanelAddToMapForWMS.Controls.Add(this.toolStripAddToMap, 1, 0);

                this.Controls.Add(tableLayoutPanelAddToMapForWMS);            
                controlToolTipCache = new ControlToolTip();
                String cacheToolTip2 = ResourceMgr.Instance.GetString("WMS.BrowseSchema.CacheLevelTwoText");
                String cacheToolTip1 = ResourceMgr.Instance.GetString("WMS.BrowseSchema.CacheLevelOneText");
                // Builds WPF markup for a progressive tooltip: the level-one text shows first, and
                // the level-two text sits inside the nested ProgressivePanel elements. The markup
                // has no other braces, so String.Format only substitutes {0} and {1}.
                String cacheToolTipText = String.Format(@"
<StackPanel xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" xmlns:src=""clr-namespace:Autodesk.Internal.Windows;assembly=AdWindows""  >
<TextBlock>
 {0} 
</TextBlock>
<src:ProgressivePanel >
<StackPanel >
</StackPanel>
  <src:ProgressivePanel >
    <StackPanel >
	<TextBlock>
	</TextBlock>
      <TextBlock>
         {1}
       </TextBlock>
    </StackPanel>
  </src:ProgressivePanel>

  </src:ProgressivePanel>
</StackPanel >", cacheToolTip1, cacheToolTip2);
                controlToolTipCache.SetToolTip(this.checkBoxCache, cacheToolTipText);

                // Three choices are offered: transparent, blue, and a customize entry carrying
                // white.
                ColorItem colorItem1 = new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Transparent"),
                                                     Color.Transparent);
                ColorItem colorItem2 = new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Blue"),
                                                     Color.Blue);
                ColorItem colorItem3 = new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Customize"),
                                                     Color.White);
                ColorItem[] _listViewColors = new ColorItem[] { colorItem1, colorItem2, colorItem3 };

                // Passes 2, the index of the last item, the customize entry, as the picker's
                // second argument.
                _colorpicker = new ColorPicker(_listViewColors, _listViewColors.Length - 1);
                this._colorpicker.DropDownStyle = ComboBoxStyle.DropDownList;
                this._colorpicker.FormattingEnabled = true;
                this._colorpicker.Location = new Point(Convert.ToInt32(dpiXScale), Convert.ToInt32(dpiYScale));
                this._colorpicker.Name = "colorcomboBoxBrowseSchema";
                this._colorpicker.Size = new Size(Convert.ToInt32(dpiXScale * 45), Convert.ToInt32(dpiYScale * 21)); // 45, 21
                this._colorpicker.TabIndex = 11;
                this._colorpicker.Visible = false;

                // A separate item array gives the combined picker its own ColorItem instances, so
                // the two pickers share none.
                ColorItem[] _combinedListViewColors = new ColorItem[] { 
                new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Transparent"), Color.Transparent),
                new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Blue"), Color.Blue),
                new ColorItem(ResourceMgr.Instance.GetString("WMS.BrowseSchema.Color.Customize"), Color.White) };

                _colorPickerCombined = new ColorPicker(_combinedListViewColors, _combinedListViewColors.Length - 1);
                this._colorPickerCombined.DropDownStyle = ComboBoxStyle.DropDownList;            
                this._colorPickerCombined.FormattingEnabled = true;
                this._colorPickerCombined.Location = new Point(Convert.ToInt32(dpiXScale), Convert.ToInt32(dpiYScale));
                this._colorPickerCombined.Name = "colorcomboBoxCombinedBrowseSchema";
                this._colorPickerCombined.Size = new Size(Convert.ToInt32(dpiXScale * 45), Convert.ToInt32(dpiYScale * 21)); // 45, 21;
                this._colorPickerCombined.TabIndex = 12;
                this._colorPickerCombined.Visible = false;

                _comBoxCombined = new ComboBoxEx();
                this._comBoxCombined.DropDownStyle = ComboBoxStyle.DropDownList;            
                this._comBoxCombined.FormattingEnabled = true;
                this._comBoxCombined.Location = new Point(Convert.ToInt32(dpiXScale), Convert.ToInt32(dpiYScale));
                this._comBoxCombined.Name = "comboBoxCombined";
                this._comBoxCombined.Size = new Size(Convert.ToInt32(dpiXScale * 45), Convert.ToInt32(dpiYScale * 21));
                this._comBoxCombined.TabIndex = 10;
                this._comBoxCombined.Visible = false;
                // Tooltips on both drop-downs route through handlers that expand EPSG entries into
                // a description when the EPSG column is active.
                this._comBoxCombined.TooltipShow = new ComboBoxEx.TooltipShowHandler(this.OnComboCombinedTooltipShow);

                this._comboBox.TooltipShow = new ComboBoxEx.TooltipShowHandler(this.OnComboTooltipShow);

                // Both coordinate system pickers start hidden and are shown only while embedded in
                // a cell.
                _csPicker = new CSPicker();
                _csPicker.Visible = false;
                _csPickerCombined = new CSPicker();
                _csPickerCombined.Visible = false;
				
                this.Layout += new LayoutEventHandler(this.WMSBrowseSchemaControl_Layout);

                this.Load += new System.EventHandler(this.WMSBrowseSchemaControl_Load);

                ((TreeGrid)_listViewSchema).OnCheckedStatusChanged += new TreeGrid.CheckedStatusChanged(this.listViewSchema_CheckedStatusChanged);
                _listViewSchema.MouseUp += new MouseEventHandler(this.listViewSchema_MouseUp);
                _listViewSchema.MouseMove += new MouseEventHandler(this.listViewSchema_MouseMove);
                // Sets the initial enabled state of the add-to-map button.
                this.OnAddButtonUpdateState();
                // Application.Idle is a static event, so this subscription keeps the control
                // reachable until _Dispose removes it.
                Application.Idle += this.OnIdle;

                _listViewCombinedInfo.SetColumnImage();

                // Shrinks the schema area by the heights of the combined group box and the WMS
                // add-to-map row, so both fit below it.
                toolStripContainerSchema.Height = (toolStripContainerSchema.Height - groupBoxCombinedLayerInfo.Height - tableLayoutPanelAddToMapForWMS.Height);

                // Restacks from top to bottom: the base add-to-map table 3 scaled pixels under the
                // schema area, the group box under it, then the WMS row. Each position reads the
                // Bottom set on the line before, so the order matters.
                this.tableLayoutPanelAddToMap.Location = new System.Drawing.Point(tableLayoutPanelAddToMap.Location.X, Convert.ToInt32(dpiYScale * 3) + toolStripContainerSchema.Bottom);

                this.groupBoxCombinedLayerInfo.Location = new System.Drawing.Point(tableLayoutPanelAddToMap.Location.X, tableLayoutPanelAddToMap.Bottom);

                this.tableLayoutPanelAddToMapForWMS.Location = new System.Drawing.Point(Convert.ToInt32(dpiXScale * 2),groupBoxCombinedLayerInfo.Bottom);

                this.textBoxCombineImages.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCombineImages_KeyPress);

            }
            catch
            {
                // Releases whatever was created so far before the exception propagates.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Called from Dispose(true): disposes designer components and detaches the Idle handler so
        /// the static event no longer holds this control.
        /// </summary>
        private void _Dispose()
        {
            if (components != null)
            {
                components.Dispose();
            }
            Application.Idle -= this.OnIdle;
        }

        /// <summary>
        /// Only names the control; the child controls are built in code by the constructor and the
        /// creation overrides.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WMSBrowseSchemaControl));
            this.SuspendLayout();

            //
            // WMSBrowseSchemaControl
            //
            this.Name = "WMSBrowseSchemaControl";

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Clears any combine choice and name left over from a previous source before the base
        /// control loads the new plugin.
        /// </summary>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            checkBoxCombineImages.Checked = false;
            textBoxCombineImages.Text = string.Empty;
            base.SetPlugin(plugin);
        }

        #region Overrides


        /// <summary>
        /// This property returns whether or not we want to add in a property for the geometry that is of a certain type.
        /// </summary>
        public override bool RequiresGeometryProperty
        {
            // WMS layers are images, so no geometry property is requested.
            get { return false; }
        }

        /// <summary>
        /// Builds the combined-layer group box with a four-column list view: format, EPSG code,
        /// matching coordinate system and background. The column indexes are stored in the
        /// _idxCombined fields in the same order the columns are added.
        /// </summary>
        protected void CreateAndAddGroupBoxCombinedLayerInfo()
        {
            groupBoxCombinedLayerInfo = new GroupBox();
            groupBoxCombinedLayerInfo.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.CombinedLayerInfo");

            groupBoxCombinedLayerInfo.Location = new Point((tableLayoutPanelAddToMap.Location.X),(tableLayoutPanelAddToMap.Bottom));
            groupBoxCombinedLayerInfo.Size = new Size(tableLayoutPanelAddToMap.Width, Convert.ToInt32(dpiYScale * 79));
            groupBoxCombinedLayerInfo.Name = "groupBoxCombinedLayerInfo";
            groupBoxCombinedLayerInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            _listViewCombinedInfo = new WMSListView();
            _listViewCombinedInfo.View = View.Details;
            _listViewCombinedInfo.FullRowSelect = true;
            _listViewCombinedInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
           
            ImageList tmpListCombinedInfo = new ImageList();
            // The small image list fixes the row height at 16 scaled pixels.
            tmpListCombinedInfo.ImageSize = new Size(Convert.ToInt32(dpiXScale),Convert.ToInt32(dpiYScale * 16));
            _listViewCombinedInfo.SmallImageList = tmpListCombinedInfo;
            _listViewCombinedInfo.Enabled = false;
            // The list view is created disabled; LoadCombinedLayerInfoGroupBox enables it together
            // with the group box.
            _listViewCombinedInfo.MouseUp += new MouseEventHandler(this.listViewCombinedInfo_MouseUp);

            _idxCombinedFormatColumn = 0;
            ColumnHeaderEx columnHeaderImageFormatCombined = new ColumnHeaderEx();
            columnHeaderImageFormatCombined.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.ImageFormat");
            columnHeaderImageFormatCombined.Width = Convert.ToInt32(dpiXScale * 100);

            _idxCombinedEPSGColumn = 1;
            ColumnHeaderEx columnHeaderEPSGCodeCombined = new ColumnHeaderEx();
            columnHeaderEPSGCodeCombined.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.EPSGCode");
            columnHeaderEPSGCodeCombined.Width = Convert.ToInt32(dpiXScale * 100);
            // The EPSG column is marked as auto-hide, which the same flag also does for the schema
            // grid's EPSG column.
            columnHeaderEPSGCodeCombined.HasAutoHideColumn = true;            

            _idxCombinedMatchingCSColumn = 2;
            ColumnHeaderEx columnHeaderCSCodeCombined = new ColumnHeaderEx();
            columnHeaderCSCodeCombined.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.LayerCode");
            columnHeaderCSCodeCombined.Width = Convert.ToInt32(dpiXScale * 160);
            // Committed columns are collapsed to zero width in the loop below, so the matching
            // coordinate system column starts hidden here.
            columnHeaderCSCodeCombined.Status = ListViewEx.ColumnStatus.Committed;

            _idxCombinedBackgroundColumn = 3;
            ColumnHeaderEx columnHeaderBackgroundCombined = new ColumnHeaderEx();
            columnHeaderBackgroundCombined.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.Background");
            columnHeaderBackgroundCombined.Width = Convert.ToInt32(dpiXScale * 130);
            // Marks the background column as the one that shows color values.
            columnHeaderBackgroundCombined.IsColorColumn = true;

            ((TreeGrid)_listViewSchema).ColorColumnIndex = _idxBackgroundColumn;

            ColumnHeaderEx[] listViewCombinedColumns = new ColumnHeaderEx[]
                                                           {
                                                               columnHeaderImageFormatCombined,
                                                               columnHeaderEPSGCodeCombined,
                                                               columnHeaderCSCodeCombined,
                                                               columnHeaderBackgroundCombined
                                                           };
            _listViewCombinedInfo.Columns.AddRange(listViewCombinedColumns);
           
            // Of the four columns only the matching coordinate system column is Committed, so only
            // it is collapsed to zero width.
            foreach (ColumnHeaderEx column in _listViewCombinedInfo.Columns)
            {
                if (column.Status == ListViewEx.ColumnStatus.Committed)
                {
                    column.AutoResize(ColumnHeaderAutoResizeStyle.None);
                    column.Width = 0;
                }
            }
            
            _listViewCombinedInfo.Dock = DockStyle.Fill;
            groupBoxCombinedLayerInfo.Controls.Add(_listViewCombinedInfo);
            _listViewCombinedInfo.SetColumnImage();

            this.Controls.Add(groupBoxCombinedLayerInfo);
        }

        /// <summary>
        /// Passing true greys the Format, EPSG, matching coordinate system and Background cells of
        /// every checked row. It then copies the first checked row into a fresh single row of the
        /// combined list. Passing false turns those cells black again and empties the combined
        /// list. In both cases the group box and list view are then enabled or disabled to match.
        /// With no checked rows nothing is copied, and the combined list is left as it was.
        /// </summary>
        protected void LoadCombinedLayerInfoGroupBox(bool value)
        {
            List<TreeGridNode> checkedNodes = ((TreeGrid)_listViewSchema).CheckedNodes;
            if (value)
            {
                if (checkedNodes.Count > 0)
                {
                    foreach(TreeGridNode node in checkedNodes)
                    {
                        node.SubItems[_idxFormatColumn].ForeColor = Color.Gray;
                        node.SubItems[_idxEPSGColumn].ForeColor = Color.Gray;
                        node.SubItems[_idxMatchingCSColumn].ForeColor = Color.Gray;
                        node.SubItems[_idxBackgroundColumn].ForeColor = Color.Gray;
                    }
                    // Only the first checked node seeds the combined row; the other checked rows
                    // do not affect it.
                    TreeGridNode node2 = checkedNodes[0];
                    WMSLayerItem item = new WMSLayerItem();
                    item.LayerFormat = node2.SubItems[_idxFormatColumn].Text;
                    item.LayerEPSGCode = node2.SubItems[_idxEPSGColumn].Text;
                    item.ItemColor = node2.ColorSubItemValue;
                    // The color is stored twice: as a Color for the UI and converted by
                    // _convertColorFormat into the layer's background string.
                    item.LayerBackgroundColor = _convertColorFormat(node2.ColorSubItemValue);

                    _listViewCombinedInfo.Items.Clear();
                   // One item plus three subitems gives the four cells that the four combined
                   // columns index.
                   _listViewCombinedInfo.Items.Add("");
                    _listViewCombinedInfo.Items[0].SubItems.Add("");
                    _listViewCombinedInfo.Items[0].SubItems.Add("");
                    _listViewCombinedInfo.Items[0].SubItems.Add("");
                    _listViewCombinedInfo.Items[0].Text = node2.SubItems[_idxFormatColumn].Text;
                    _listViewCombinedInfo.Items[0].SubItems[_idxCombinedEPSGColumn].Text = node2.SubItems[_idxEPSGColumn].Text;
                    _listViewCombinedInfo.Items[0].SubItems[_idxCombinedMatchingCSColumn].Text = node2.SubItems[_idxMatchingCSColumn].Text;
                    _listViewCombinedInfo.Items[0].SubItems[_idxCombinedBackgroundColumn].Text = node2.SubItems[_idxBackgroundColumn].Text;
                    // The Tag is a new WMSLayerItem, so edits in the combined row change this
                    // object and not the schema rows' layers.
                    _listViewCombinedInfo.Items[0].Tag = item;
                }
            }
            else
            {
                if (checkedNodes.Count > 0)
                {
                    foreach (TreeGridNode node in checkedNodes)
                    {
                        node.SubItems[_idxFormatColumn].ForeColor = Color.Black;
                        node.SubItems[_idxEPSGColumn].ForeColor = Color.Black;
                        node.SubItems[_idxMatchingCSColumn].ForeColor = Color.Black;
                        node.SubItems[_idxBackgroundColumn].ForeColor = Color.Black;
                    }
                }

                _listViewCombinedInfo.Items.Clear();
                
            }
            
            groupBoxCombinedLayerInfo.Enabled = value;
            _listViewCombinedInfo.Enabled = value;            
        }

        /// <summary>
        /// Builds each row's tooltip from the layer name, an optional coordinate system line, and a
        /// spatial context name line. When the matching system shows _strCsUnknown, the line uses
        /// the unknown title and falls back to the context's CoordinateSystem, then to its WKT. A
        /// missing context name prints _strCsUnknown.
        /// </summary>
        protected override void RefreshTooltipsInSchemaListView()
        {
            foreach (ListViewItem lvi in _listViewSchema.Items)
            {
                // Every row's Tag is cast to WMSLayerItem; the cast throws if a row carries
                // another type.
                WMSLayerItem layer = (WMSLayerItem)lvi.Tag;
                
                StringBuilder sb = new StringBuilder(lvi.Text);

                if (CoordinateSystemColumnVisible)
                {
                    string strCSName = lvi.SubItems[_idxMatchingCSColumn].Text;
                    string strTitle = null;
                    if (strCSName == _strCsUnknown)
                    {
                        strTitle = ResourceMgr.Instance.GetString("BrowseSchema.Class.Tooltip.CoordinateSystemUnknown");
                        var spatialContextInfo = layer.SpatialContextInfo;
                        if (spatialContextInfo != null)
                        {
                            if (!string.IsNullOrEmpty(spatialContextInfo.CoordinateSystem))
                            {
                                strCSName = layer.SpatialContextInfo.CoordinateSystem;
                            }
                            else if (!string.IsNullOrEmpty(layer.SpatialContextInfo.CoordinateSystemWkt))
                            {
                                strCSName = layer.SpatialContextInfo.CoordinateSystemWkt;
                            }
                        }
                    }
                    else
                    {
                        strTitle = ResourceMgr.Instance.GetString("BrowseSchema.Class.Tooltip.CoordinateSystem");
                    }
                    sb.Append("\n");
                    sb.Append(strTitle);
                    sb.Append(" ");
                    sb.Append(strCSName);
                }

                sb.Append("\n");
                string strName = ResourceMgr.Instance.GetString("BrowseSchema.Class.Tooltip.SpatialContextName");
                sb.Append(strName);
                sb.Append(" ");
                var spatialContextInfo2 = layer.SpatialContextInfo;
                // Requires both a spatial context and a non-empty name; otherwise the unknown text
                // is shown.
                if (spatialContextInfo2 != null && (!string.IsNullOrEmpty(spatialContextInfo2.Name)))
                {
                    sb.Append(layer.SpatialContextInfo.Name);
                }
                else
                {
                    sb.Append(_strCsUnknown);
                }

                lvi.ToolTipText = sb.ToString();
            }
        }


        /// <summary>
        /// Creates the seven schema columns and records where each lives. Name is 0, Order 1,
        /// Format 2, EPSG 3, matching coordinate system 4, Style 5 and Background 6. AddSubItems
        /// appends cells in this same order, so the array order, the index fields and the subitems
        /// must change together.
        /// </summary>
        protected override ColumnHeader[] GetSchemaListViewColumns()
        {
            ColumnHeaderEx columnHeaderLayer = new ColumnHeaderEx();
            // The header text comes from a different resource depending on _isRunningXPOrLater.
            if (this._isRunningXPOrLater)
            {
                columnHeaderLayer.Text = ResourceMgr.Instance.GetString("Generic.BrowseSchema.ColumnHeader.Schema");
            }
            else
            {
                columnHeaderLayer.Text = ResourceMgr.Instance.GetString("Generic.BrowseSchema.ColumnHeader.Schema.NonXP");
            }
            columnHeaderLayer.Width = Convert.ToInt32(dpiXScale * 200);

            _idxOrderColumn = 1;
            ColumnHeaderEx columnHeaderOrder = new ColumnHeaderEx();
            columnHeaderOrder.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.Order");
            columnHeaderOrder.Width = Convert.ToInt32(dpiXScale * 80);

            _idxFormatColumn = 2;
            ColumnHeaderEx columnHeaderImageFormat = new ColumnHeaderEx();
            columnHeaderImageFormat.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.ImageFormat");
            columnHeaderImageFormat.Width = Convert.ToInt32(dpiXScale * 100);

            _idxEPSGColumn = 3;
            ColumnHeaderEx columnHeaderEPSGCode = new ColumnHeaderEx();
            columnHeaderEPSGCode.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.EPSGCode");
            columnHeaderEPSGCode.Width = Convert.ToInt32(dpiXScale * 130);
            columnHeaderEPSGCode.HasAutoHideColumn = true;
            
            
            _idxMatchingCSColumn = 4;
            ColumnHeaderEx columnHeaderCSCode = new ColumnHeaderEx();
            columnHeaderCSCode.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.LayerCode");
            columnHeaderCSCode.Width = Convert.ToInt32(dpiXScale * 160);
            // Committed status matches the combined list's coordinate system column.
            columnHeaderCSCode.Status = ListViewEx.ColumnStatus.Committed;

            _idxStyleColumn = 5;
            ColumnHeaderEx columnHeaderStyle = new ColumnHeaderEx();
            columnHeaderStyle.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.Style");
            columnHeaderStyle.Width = Convert.ToInt32(dpiXScale * 130);
            
            _idxBackgroundColumn = 6;
            ColumnHeaderEx columnHeaderBackground = new ColumnHeaderEx();
            columnHeaderBackground.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.Column.Background");
            columnHeaderBackground.Width = Convert.ToInt32(dpiXScale * 130);
            columnHeaderBackground.IsColorColumn = true;

            ((TreeGrid)_listViewSchema).ColorColumnIndex = _idxBackgroundColumn;

            ColumnHeaderEx[] listViewColumns = new ColumnHeaderEx[]
                                                   {
                                                       columnHeaderLayer, columnHeaderOrder,
                                                       columnHeaderImageFormat, columnHeaderEPSGCode,
                                                       columnHeaderCSCode, columnHeaderStyle,
                                                       columnHeaderBackground
                                                   };


            return listViewColumns;
        }

        /// <summary>
        /// Disables add-to-map while combining is requested without a usable name. For example, a
        /// name of three spaces trims to length 0, so the button stays off. In every other case the
        /// base class decides.
        /// </summary>
        protected override void OnAddButtonUpdateState()
        {
            if (checkBoxCombineImages.Checked && (textBoxCombineImages.Text.Trim().Length == 0))
            {
               
                addToMapSplitButton.Enabled = false;
                
            }
            else
            {
                base.OnAddButtonUpdateState();
            }
        }

        /// <summary>
        /// Abstract layers never get a drop-down. The Order drop-down is offered only while
        /// combining, and Style always is. Format and EPSG are locked for checked rows while
        /// combining, because the combined row then governs those values. Columns not listed fall
        /// back to the base rule.
        /// </summary>
        protected override bool IsColumnComboBoxEditable(int iCol, int iRow)
        {
            object tag = _listViewSchema.Items[iRow].Tag;
            TreeGridNode node = (TreeGridNode)_listViewSchema.Items[iRow];
            if (!((WMSLayerItem)tag).IsAbstract)
            {
                if (iCol == _idxOrderColumn)
                {
                    return checkBoxCombineImages.Checked;
                }

                if (iCol == _idxStyleColumn)
                {
                    return true;
                }
                if (iCol == _idxFormatColumn)
                {
                    if(checkBoxCombineImages.Checked && node.IsChecked)
                        return false;
                    return true;
                }
                else if (iCol == _idxEPSGColumn)
                {
                    if (checkBoxCombineImages.Checked && node.IsChecked)
                        return false;
                    return true;
                }
                else if (iCol == _idxMatchingCSColumn)
                {
                    if (checkBoxCombineImages.Checked && node.IsChecked)
                        return false;
                    return false;
                }
                return base.IsColumnComboBoxEditable(iCol, iRow);
            }
            return false;
        }

        /// <summary>
        /// Only the matching coordinate system column uses the coordinate system editor; the other
        /// WMS columns use plain drop-downs.
        /// </summary>
        protected override bool IsColumnCoordinateSystemComboBox(int iCol, int iRow)
        {
            if (iCol == _idxOrderColumn)              return false;
            if (iCol == _idxStyleColumn)              return false;
            if (iCol == _idxFormatColumn)             return false;
            if (iCol == _idxEPSGColumn)               return false;
            if (iCol == _idxMatchingCSColumn)         return true;
            return base.IsColumnCoordinateSystemComboBox(iCol, iRow);
        }

        /// <summary>
        /// Appends the six WMS cells after the base cells, in column order 1 to 6. Order shows
        /// Order + 1, or blank for -1, so an Order of 0 shows "1". Format, EPSG and coordinate
        /// system start empty. Style and Background get default text only for layers that are not
        /// abstract.
        /// </summary>
        protected override void AddSubItems(ListViewItem item)
        {
            base.AddSubItems(item);
           
            if (null != item)
            {
                WMSLayerItem layer = (WMSLayerItem)item.Tag;
                int order = layer.Order;

                if (-1 != order)
                {
                    item.SubItems.Add(((int)(order + 1)).ToString());
                }
                else
                {
                    item.SubItems.Add(string.Empty);
                }

                item.SubItems.Add(string.Empty);                        //add format subitem
                item.SubItems.Add(string.Empty);                        //add EPSG code subitem
                item.SubItems.Add(string.Empty);                        //add coordinate System subitem

                if (!layer.IsAbstract)
                {
                    item.SubItems.Add(ResourceMgr.Instance.GetString("WMS.DefaultLayerStyle")); // add default style
                }
                else
                {
                    item.SubItems.Add(string.Empty);
                }

                if (!layer.IsAbstract)
                {
                    item.SubItems.Add(ResourceMgr.Instance.GetString("WMS.Transparent"));   //add transparent mode
                }
                else
                {
                    item.SubItems.Add(string.Empty);
                }
            }
        }

        /// <summary>
        /// Ignores clicks on the Order cell of unchecked rows, since only checked layers take part
        /// in draw order.
        /// </summary>
        protected override void DisplayColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            TreeGridNode node = (TreeGridNode)_listViewSchema.Items[iRow];

            // don't display combo box for the order column if the check box is not checked.
            if (_idxOrderColumn == iCol && !node.IsChecked)
            {
                return;
            }

            base.DisplayColumnComboBox(comboBox, iCol, iRow);
        }

        /// <summary>
        /// After the base class writes the chosen text into the cell, copies it into the row's
        /// WMSLayerItem. An Order edit also renumbers the other checked rows. A coordinate system
        /// edit stores or removes the supplemental override, keyed by feature source name and the
        /// layer's EPSG code. It then writes the value into every row whose layer has that same
        /// EPSG code.
        /// </summary>
        protected override void SaveColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            TreeGridNode node = (TreeGridNode)_listViewSchema.Items[iRow];

            // don't process order column if the check box is not checked.
            if (_idxOrderColumn == iCol && !node.IsChecked)
            {
                // Unchecked rows keep a blank order, matching DisplayColumnComboBox, which never
                // shows the drop-down there.
                return;
            }

            base.SaveColumnComboBox(comboBox, iCol, iRow);
            ListViewItem item = _listViewSchema.Items[iRow];
            string strValue = item.SubItems[iCol].Text;
            WMSLayerItem layer = (WMSLayerItem)item.Tag;

            if (iCol == _idxOrderColumn)
            {
                // SetOrderValue parses the text with int.Parse, and ItemOrderChanged then clears
                // duplicates and gaps among the checked rows.
                SetOrderValue(item, strValue);
                ItemOrderChanged(item);
            }
            else if (iCol == _idxFormatColumn)
            {
                layer.LayerFormat = strValue;
            }
            else if (iCol == _idxEPSGColumn)
            {
                layer.LayerEPSGCode = strValue;
            }
            else if (iCol == _idxStyleColumn)
            {
                layer.LayerStyle = strValue;
            }
            else if (iCol == _idxMatchingCSColumn)
            {
                // Choosing the unknown entry removes any stored override, rather than saving the
                // unknown text as a coordinate system.
                if (strValue != _strCsUnknown)
                {
                    var epsgCode = layer.LayerEPSGCode;
                    SupplementalSpatialContextInfoHelper.SetSSCI(_plugin.FeatureSourceName, epsgCode, strValue);
                }
                else
                {
                    string epsgCode = layer.LayerEPSGCode;
                    SupplementalSpatialContextInfoHelper.RemoveSSCI(_plugin.FeatureSourceName, epsgCode);
                }
                // Rows are matched by EPSG code, so a change on one layer updates all layers in
                // the same projection.
                foreach (ListViewItem item1 in _listViewSchema.Items)
                {
                    if (((WMSLayerItem)item1.Tag).LayerEPSGCode == layer.LayerEPSGCode)
                    {
                        item1.SubItems[_idxMatchingCSColumn].Text = strValue;
                    }
                }
            }
            // Re-evaluates the add-to-map button after every saved edit.
            OnAddButtonUpdateState();
        }

        protected override bool ButtonVisibleRefreshSchema
        {
            get { return false; }
        }

        /// <summary>
        /// We don't need the Add To Map With Query button when displaying a WMS
        /// </summary>
        protected override bool ButtonVisibleAddToMapWithQuery
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the layer's Name from the Tag, or an empty string for a null item.
        /// </summary>
        protected override string GetFeatureClassQNameFromListViewItem(ListViewItem lvi)
        {
            if (null != lvi)
            {
                object obj = lvi.Tag;
                return ((RasterFileItem)obj).Name;
            }

            return string.Empty;
        }

        /// <param name="lvi"> corresponds to the row in the browse schema</param>
        /// <returns> returns the SpatialContextInfo of the corresponding layer. </returns>
        protected override SpatialContextInfo GetSpatialContextInfo(ListViewItem lvi)
        {
            // Null when there is no item or no Tag; RefreshCoordinateSystemsInSchemaListView uses
            // the result without a null check.
            if (null != lvi && lvi.Tag != null)
            {
                object obj = lvi.Tag;
                return ((RasterFileItem)obj).SpatialContextInfo;
            }

            return null;
        }

        /// <summary>
        /// Calls the check handler directly after each uncheck, so orders are renumbered and greyed
        /// cells turn black just as they do for a user click.
        /// </summary>
        protected override void UncheckAllItems()
        {
            foreach(TreeGridNode node in _listViewSchema.Items)
            {
                if (node.IsChecked)
                {
                    node.CheckNode(false);
                    listViewSchema_CheckedStatusChanged(_listViewSchema, node);
                }
            }
        }

        /// <summary>
        /// We don't need the button Edit CS for WMS,This button is not want it.
        /// </summary>
        protected override bool ButtonVisibleEditCoordinateSystems
        {
            get { return false; }
        }
        
        /// <summary>
        /// Creates the tree grid once, and only when its container exists; otherwise returns false.
        /// The ListView's native check boxes are off, and the grid is given its own check box and
        /// tree images below.
        /// </summary>
        protected override bool CreateAndAddListViewSchema()
        {
            if (null != _listViewSchema)
            {
                return false;
            }
            if (null == toolStripContainerSchema)
            {
                return false;
            }

            _listViewSchema = new TreeGrid();
            _listViewSchema.AllowColumnReorder = false;
            _listViewSchema.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _listViewSchema.CheckBoxes = false;
            _listViewSchema.Dock = DockStyle.Fill;
            _listViewSchema.FullRowSelect = true;
            _listViewSchema.Name = "listViewSchema";
            _listViewSchema.ShowItemToolTips = true;
            _listViewSchema.Sorting = SortOrder.None;
            _listViewSchema.TabIndex = 0;
            _listViewSchema.UseCompatibleStateImageBehavior = false;
            _listViewSchema.View = View.Details;
            toolStripContainerSchema.ContentPanel.Controls.Add(_listViewSchema);

            imageListSchemaCheckbox = new ImageList();
            // Each check image cell is 36 by 17 scaled pixels; the tree state images are 16 by 16.
            imageListSchemaCheckbox.ImageSize = new Size(Convert.ToInt32(dpiXScale * 36), Convert.ToInt32(dpiYScale * 17));
            imageListSchemaCheckbox.Images.Add(AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(ResourceMgr.Instance.ResourceManager, "Uncheck", ResourceMgr.Instance.CultureInfo, false));
            imageListSchemaCheckbox.Images.Add(AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(ResourceMgr.Instance.ResourceManager, "checked", ResourceMgr.Instance.CultureInfo, false));
            imageListSchemaCheckbox.Images.Add(AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(ResourceMgr.Instance.ResourceManager, "Disabled", ResourceMgr.Instance.CultureInfo, false));

            imageListSchemaState = new ImageList();
            Image im1 = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(ResourceMgr.Instance.ResourceManager, "Collapsed", ResourceMgr.Instance.CultureInfo, false);
            Image im2 = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(ResourceMgr.Instance.ResourceManager, "Expanded", ResourceMgr.Instance.CultureInfo, false);
            imageListSchemaState.ImageSize = new Size(Convert.ToInt32(dpiXScale * 16), Convert.ToInt32(dpiYScale * 16));
            imageListSchemaState.Images.Add(im1);
            imageListSchemaState.Images.Add(im2);

            ((TreeGrid)_listViewSchema).CheckBoxImageList = imageListSchemaCheckbox;
            ((TreeGrid)_listViewSchema).TreeImageList = imageListSchemaState;
            return true;
        }

        /// <summary>
        /// Only while the coordinate system column is visible: for each layer that is not abstract,
        /// fills the matching coordinate system cell from the override-aware lookup, using
        /// _strCsUnknown when the lookup returns nothing. It also fills the EPSG cell from the
        /// spatial context and mirrors it into the layer. Each such layer's style is reset to the
        /// default style text.
        /// </summary>
        protected override void RefreshCoordinateSystemsInSchemaListView()
        {
            if (CoordinateSystemColumnVisible)
            {
                foreach (ListViewItem listViewItem in _listViewSchema.Items)
                {
                    WMSLayerItem layerDef = (WMSLayerItem)listViewItem.Tag;
                    if (layerDef.IsAbstract)
                    {
                        continue;
                    }
                    SpatialContextInfo spatialContextInfo = GetSpatialContextInfo(listViewItem);
                    string csName = CoordSysUtils.GetCoordinateSystemWithOverrideForSpatialContext(_plugin.FeatureSourceName, spatialContextInfo);
                    if (string.IsNullOrEmpty(csName))
                    {
                        csName = _strCsUnknown;
                    }

                    listViewItem.SubItems[_idxMatchingCSColumn].Text = csName;
                    
                    listViewItem.SubItems[_idxEPSGColumn].Text = spatialContextInfo.CoordinateSystem;
                    
                    layerDef.LayerEPSGCode = listViewItem.SubItems[_idxEPSGColumn].Text;
                    
                    layerDef.LayerStyle = ResourceMgr.Instance.GetString("WMS.DefaultLayerStyle");
                }
            }
        }
	    #endregion

        #region Event handlers

        /// <summary>
        /// Handles picks in the EPSG column only. The last entry opens the coordinate system
        /// dialog, and a cancelled dialog leaves everything unchanged. Any other entry is cut after
        /// its first colon and converted. For example, "EPSG:1234" passes "1234" to
        /// EPSGCodeToMentorCode. An empty result marks the layer unknown and shows _strCsUnknown in
        /// black; a found name is shown in grey.
        /// </summary>
        protected override void OnComboxSelectedValueChanged()
        {           
            if (this._iColHit == _idxEPSGColumn)
            {                
                int count1 = _comboBox.Items.Count - 1;
                if (_comboBox.SelectedIndex == count1)
                {
                    string[] strArray = CoordSysUtils.ShowCsCoordSystemDialog(this.Handle, null, null, null);
                    if (null == strArray)
                    {
                        return;
                    }
                    else
                    {
                        // The chosen name is added to the drop-down and written into the matching
                        // coordinate system cell of the clicked row.
                        _handleUserAddedCs(strArray[0], false, _idxMatchingCSColumn);
                    }
                }
                else
                {
                    string str = _comboBox.SelectedItem.ToString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        int num2 = str.IndexOf(":");
                        if (num2 >= 0)
                        {
                            int startIndex = num2 + 1;
                            // An entry ending in a colon leaves nothing to convert and is ignored.
                            if (startIndex < str.Length)
                            {
                                string epsgCode = DataConnectUtils.EPSGCodeToMentorCode(str.Substring(startIndex));

                                var layer = (WMSLayerItem)_listViewSchema.Items[_iRowHit].Tag;
                                if (string.IsNullOrEmpty(epsgCode))
                                {
                                    epsgCode = _strCsUnknown;
                                    layer.IsCSUnknown = true;
                                    _listViewSchema.Items[_iRowHit].SubItems[_idxMatchingCSColumn].ForeColor = Color.Black;
                                }
                                else
                                {
                                    layer.IsCSUnknown = false;
                                    _listViewSchema.Items[_iRowHit].SubItems[_idxMatchingCSColumn].ForeColor = Color.Gray;
                                }
                                _listViewSchema.Items[_iRowHit].SubItems[_idxMatchingCSColumn].Text = epsgCode;
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passing true creates the combine check box and name box unless they already exist.
        /// Passing false detaches the name box handler, clears every control in panelCustom and
        /// nulls both fields. Code that reads the fields without null checks must not run after
        /// removal.
        /// </summary>
        protected void ShowCombineImagesControls(bool value)
        {
            if (value && null != checkBoxCombineImages)
            {
                return;
            }
            this.SuspendLayout();
            panelCustom.SuspendLayout();
            if (value)
            {
                this.checkBoxCombineImages = new CheckBox();
                this.textBoxCombineImages = new TextBox();

                // 
                // checkBoxCombineImages
                // 
                this.checkBoxCombineImages.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.checkBoxCombineImages.AutoSize = true;
                this.checkBoxCombineImages.Checked = false;
                // Its handler is defined outside this file; listViewSchemaItemChecked also calls
                // it directly with null arguments.
                this.checkBoxCombineImages.CheckedChanged += new System.EventHandler(this.checkBoxCombineImages_CheckedChanged);
                this.checkBoxCombineImages.Location = new Point(Convert.ToInt32(dpiXScale * 3), Convert.ToInt32(dpiYScale * 4));
                this.checkBoxCombineImages.Name = "checkBoxCombineImages";
                this.checkBoxCombineImages.TabIndex = 0;
                this.checkBoxCombineImages.Text = ResourceMgr.Instance.GetString("WMS.BrowseSchema.CheckBox.CombineIntoOneLayer");
                this.checkBoxCombineImages.UseVisualStyleBackColor = true;

                //
                //textBoxCombineImages
                //
                this.textBoxCombineImages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // The name box starts disabled; it is not enabled anywhere in this file.
                this.textBoxCombineImages.Enabled = false;
                this.textBoxCombineImages.Location = new Point(Convert.ToInt32(dpiXScale * 6) + checkBoxCombineImages.Right, Convert.ToInt32(dpiYScale * 3));
                this.textBoxCombineImages.Name = "textBoxCombineImages";
                this.textBoxCombineImages.Size = new Size(Convert.ToInt32(dpiXScale * 100), Convert.ToInt32(dpiYScale * 21));
                this.textBoxCombineImages.TabIndex = 1;
                this.textBoxCombineImages.TextChanged += new System.EventHandler(this.textBoxCombineImages_TextChanged);

                panelCustom.Controls.Add(this.checkBoxCombineImages);
                panelCustom.Controls.Add(this.textBoxCombineImages);
            }
            else if (null != checkBoxCombineImages)
            {
                if (null != textBoxCombineImages)
                {
                    textBoxCombineImages.TextChanged -= new System.EventHandler(this.textBoxCombineImages_TextChanged);
                }
                panelCustom.Controls.Clear();
                checkBoxCombineImages = null;
                textBoxCombineImages = null;
            }
            panelCustom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stretches the name box across the rest of panelCustom, 3 scaled pixels right of the
        /// check box. For example, with a 300-pixel panel, a 150-pixel check box and a scale of 1,
        /// it sits at 153 and is 144 pixels wide.
        /// </summary>
        protected void WMSBrowseSchemaControl_Layout(object sender, LayoutEventArgs e)
        {
            if ((checkBoxCombineImages != null) && (textBoxCombineImages != null))
            {
                panelCustom.SuspendLayout();
                textBoxCombineImages.Location = new Point(Convert.ToInt32(dpiXScale * 3) + checkBoxCombineImages.Right, 0);
                textBoxCombineImages.Size = new Size(panelCustom.Width - checkBoxCombineImages.Width - Convert.ToInt32(dpiXScale * 6), Convert.ToInt32(dpiYScale * 21));
                panelCustom.ResumeLayout();
            }
        }

        protected void textBoxCombineImages_TextChanged(object sender, EventArgs e)
        {
            OnAddButtonUpdateState();
        }

        /// <summary>
        /// Opens an editor in the clicked cell of a schema row, using the hit row and column that
        /// the base class stores. Abstract rows get nothing. Background and coordinate system cells
        /// are skipped for checked rows while combining. Event handlers are attached only when the
        /// control is newly embedded, so repeated clicks do not stack them.
        /// </summary>
        protected void listViewSchema_MouseUp(object sender, MouseEventArgs e)
        {
            if (_iRowHit != -1 && _iColHit != -1)
            {
                // For background color
                TreeGridNode node = (TreeGridNode)_listViewSchema.Items[_iRowHit];

                if (((WMSLayerItem)_listViewSchema.Items[_iRowHit].Tag).IsAbstract)
                {
                    // Do nothing
                }
                // For background color
                else if (_iColHit == _idxBackgroundColumn)
                {
                    if (checkBoxCombineImages.Checked && node.IsChecked)
                        return;
                    this._colorpicker.Visible = true;
                    _colorpicker.CurrentColor = node.ColorSubItemValue;
                    _colorpicker.CurrentText = node.SubItems[_iColHit].Text;

                    if (!_listViewSchema.ContainsEmbeddedControl(_colorpicker))
                    {

                        _listViewSchema.AddEmbeddedControl(_colorpicker, _iColHit, _iRowHit);
                        this._colorpicker.SelectedIndexChanged += new System.EventHandler(this.colorpicker_SelectedIndexChanged);
                        this._colorpicker.Leave += new System.EventHandler(this.colorpicker_Leave);
                        this._colorpicker.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.colorpicker_KeyPress);
                        this._colorpicker.BringToFront();
                        this._colorpicker.Focus();
                        // Opens the list at once, so a single click both embeds the picker and
                        // shows its choices.
                        this._colorpicker.DroppedDown = true;
                    }
                }
                else if (_iColHit == _idxMatchingCSColumn)
                {
                    if (checkBoxCombineImages.Checked && node.IsChecked)
                        return;
                    _csPicker.Visible = true;
                    _csPicker.Value = node.SubItems[_iColHit].Text;
                    if (!_listViewSchema.ContainsEmbeddedControl(_csPicker))
                    {
                        _listViewSchema.AddEmbeddedControl(_csPicker, _iColHit, _iRowHit);
                        _csPicker.Leave += new EventHandler(csPicker_Leave);
                        _csPicker.BringToFront();
                        _csPicker.Focus();
                    }
                }
            }
        }

        protected void listViewSchema_MouseMove(object sender, MouseEventArgs e)
        {

        }

        protected void colorpicker_Leave(object sender, System.EventArgs e)
        {
            RemoveColorPickerFromCell(_colorpicker);
        }

        protected void colorpicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = _iColHit;
            // _iColHit is -1 after a picker is removed, so late selection events are ignored.
            if (-1 != index)
            {
                SaveColumnColorPicker(_colorpicker, index, _iRowHit);
            }
        }

        protected void colorpicker_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch ((int)e.KeyChar)
            {
                // 13 is Enter, which saves the current color; 27 is Escape, which removes the
                // picker. Escape does not restore the previous color, because selection changes
                // are already saved.
                case 13:
                    SaveColumnColorPicker(_colorpicker, _iColHit, _iRowHit);
                    break;

                case 27:
                    RemoveColorPickerFromCell(_colorpicker);
                    break;
            }
        }

        protected void listViewSchema_CheckedStatusChanged(object sender, TreeGridNode e)
        {
            listViewSchemaItemChecked(e);
        }
        
        /// <summary>
        /// Runs only while the picker is embedded, and quits if the hit row no longer exists. It
        /// writes the value into the cell and saves or removes the override for the layer's EPSG
        /// code. It copies the value to every schema row and to the combined row with the same
        /// code, then unhooks and removes the picker.
        /// </summary>
        protected void csPicker_Leave(object sender, System.EventArgs e)
        {
            if (_listViewSchema.ContainsEmbeddedControl(_csPicker))
            {
                if (_iRowHit > _listViewSchema.Items.Count - 1)
                {
                    return;
                }
                string value = _csPicker.Value;
                var node = _listViewSchema.Items[_iRowHit];
                var layer = (WMSLayerItem)node.Tag;

                node.SubItems[_iColHit].Text = value;

                if (value != _strCsUnknown)
                {
                    var epsgCode = layer.LayerEPSGCode;
                    SupplementalSpatialContextInfoHelper.SetSSCI(_plugin.FeatureSourceName, epsgCode, value);
                }
                else
                {
                    string epsgCode = layer.LayerEPSGCode;
                    SupplementalSpatialContextInfoHelper.RemoveSSCI(_plugin.FeatureSourceName, epsgCode);
                }

                foreach (ListViewItem item1 in _listViewSchema.Items)
                {
                    if (((WMSLayerItem)item1.Tag).LayerEPSGCode == layer.LayerEPSGCode)
                    {
                        item1.SubItems[_idxMatchingCSColumn].Text = _csPicker.Value;
                    }
                }
                if (this._listViewCombinedInfo.Enabled)
                {
                    if (_listViewCombinedInfo.Items.Count > 0)
                    {
                        if (((WMSLayerItem)_listViewCombinedInfo.Items[0].Tag).LayerEPSGCode == layer.LayerEPSGCode)
                        {
                            _listViewCombinedInfo.Items[0].SubItems[_idxCombinedMatchingCSColumn].Text = _csPicker.Value;
                        }
                    }
                }

                _csPicker.Leave -= new EventHandler(csPicker_Leave);
                _listViewSchema.RemoveEmbeddedControl(_csPicker);

                this._csPicker.Visible = false;
            }
       
        }

        protected void csPickerCombined_Leave(object sender, System.EventArgs e)
        {
            // _iRowHit is shared with the schema grid, so the row check guards against the -1 left
            // by earlier removals.
            if (_listViewCombinedInfo.ContainsEmbeddedControl(_csPickerCombined) && _iRowHit>=0)
            {
                string value = _csPickerCombined.Value;
                // An empty value or EPSG cell returns early and leaves the picker embedded.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                _listViewCombinedInfo.Items[_iRowHit].SubItems[_iColHit].Text = value;
                string epsgCode = _listViewCombinedInfo.Items[_iRowHit].SubItems[_idxCombinedEPSGColumn].Text;
                if (string.IsNullOrEmpty(epsgCode))
                {
                    return;
                }

                if (value != _strCsUnknown)
                {
                    SupplementalSpatialContextInfoHelper.SetSSCI(_plugin.FeatureSourceName, epsgCode, value);
                }
                else
                {
                    SupplementalSpatialContextInfoHelper.RemoveSSCI(_plugin.FeatureSourceName, epsgCode);
                }

                foreach (ListViewItem item1 in _listViewSchema.Items)
                {
                    if (((WMSLayerItem)item1.Tag).LayerEPSGCode == epsgCode)
                    {
                        item1.SubItems[_idxMatchingCSColumn].Text = value;
                    }
                }

                _csPickerCombined.Leave -= new EventHandler(csPickerCombined_Leave);
                _listViewCombinedInfo.RemoveEmbeddedControl(_csPickerCombined);
                this._csPickerCombined.Visible = false;
            }
        }

        protected void colorPickerCombined_Leave(object sender, System.EventArgs e)
        {
            RemoveColorPickerCombinedFromCell(_colorPickerCombined);
        }

        protected void colorpickerCombined_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = _iColHit;
            if (-1 != index)
            {
                SaveColumnColorPickerCombined(_colorPickerCombined, index, _iRowHit);
            }
        }

        /// <summary>
        /// This method is called when a listview's item changes it's check state
        /// Control enable of Order field.
        /// </summary>
        /// <param name="lvi">List View Item</param>
        protected void listViewSchemaItemChecked(ListViewItem lvi)
        {
            // Every row passed here must be a TreeGridNode.
            TreeGridNode node = (TreeGridNode)lvi;
            object tag = lvi.Tag;

            if (node.IsChecked)
            {
                // A newly checked row takes the last order. For example, when it becomes the third
                // checked row its order is 2, shown as "3". ItemOrderChanged runs only for
                // unchecks here.
                SetOrderValueAsInt(lvi, ((TreeGrid)_listViewSchema).CheckedNodes.Count - 1);
                if (checkBoxCombineImages.Checked)
                {
                    lvi.SubItems[_idxFormatColumn].ForeColor = Color.Gray;
                    lvi.SubItems[_idxEPSGColumn].ForeColor = Color.Gray;
                    lvi.SubItems[_idxMatchingCSColumn].ForeColor = Color.Gray;
                    lvi.SubItems[_idxBackgroundColumn].ForeColor = Color.Gray;

                    // Re-runs the combine check handler so the combined state reflects the new set
                    // of checked rows.
                    checkBoxCombineImages_CheckedChanged(null, null);
                }
            }
            else
            {
                if (checkBoxCombineImages.Checked)
                {
                    lvi.SubItems[_idxFormatColumn].ForeColor = Color.Black;
                    lvi.SubItems[_idxEPSGColumn].ForeColor = Color.Black;
                    lvi.SubItems[_idxMatchingCSColumn].ForeColor = Color.Black;
                    lvi.SubItems[_idxBackgroundColumn].ForeColor = Color.Black;

                    checkBoxCombineImages_CheckedChanged(null, null);
                }
                // Closes the gap left by the unchecked row and clears its order.
                ItemOrderChanged(lvi);
                
            }
        }

        /// <summary>
        /// Only the Background column is handled. The row's color, the layer's color and converted
        /// background string, and the visible text are updated together. The layer is marked
        /// transparent only when the color is exactly Color.Transparent.
        /// </summary>
        protected void SaveColumnColorPicker(ColorPicker colorpicker, int iCol, int iRow)
        {
            if (iCol == _idxBackgroundColumn)
            {
                TreeGridNode node = (TreeGridNode)_listViewSchema.Items[iRow];
                WMSLayerItem layer = (WMSLayerItem)node.Tag;

                // For background color
                node.ColorSubItemValue = colorpicker.CurrentColor;
                layer.ItemColor = colorpicker.CurrentColor;
                layer.LayerBackgroundColor = _convertColorFormat(node.ColorSubItemValue);
                node.SubItems[iCol].Text = colorpicker.CurrentText;
                layer.Transparent = colorpicker.CurrentColor == Color.Transparent;
            }
            OnAddButtonUpdateState();
        }

        /// <summary>
        /// Hides and detaches the picker only if it is embedded. It then resets the shared hit row
        /// and column to -1 and returns focus to the grid.
        /// </summary>
        protected void RemoveColorPickerFromCell(ColorPicker colorpicker)
        {
            if (null != colorpicker)
            {
                if (_listViewSchema.ContainsEmbeddedControl(colorpicker))
                {
                    colorpicker.Visible = false;
                    colorpicker.SelectedValueChanged -= new System.EventHandler(this.colorpicker_SelectedIndexChanged);
                    colorpicker.Leave -= new System.EventHandler(this.colorpicker_Leave);
                    _listViewSchema.RemoveEmbeddedControl(colorpicker);
                    _iRowHit = -1;
                    _iColHit = -1;
                    _listViewSchema.Focus();
                }
            }
        }

        /// <summary>
        /// Same as SaveColumnColorPicker but for the combined row, where the color lives only on
        /// the layer in its Tag.
        /// </summary>
        protected void SaveColumnColorPickerCombined(ColorPicker colorpicker, int iCol, int iRow)
        {
            if (iCol == _idxCombinedBackgroundColumn)
            {
                ListViewItem lvi = _listViewCombinedInfo.Items[iRow];
                WMSLayerItem layer = (WMSLayerItem)lvi.Tag;
                layer.ItemColor = colorpicker.CurrentColor;
                layer.LayerBackgroundColor = _convertColorFormat(layer.ItemColor);
                lvi.SubItems[iCol].Text = colorpicker.CurrentText;
                layer.Transparent = colorpicker.CurrentColor == Color.Transparent;
            }
            OnAddButtonUpdateState();
        }

        /// <summary>
        ///<para>
        ///When adapted on ACAD 2010, the DataConnect UI contril is a Windows.Forms control running
        ///within an Autodesk.Aec.Win.Forms.FormHostContext. This FormHostContext control class overrides
        ///the ListView control OnMouseUp method and assumes ALL ListView controls will implement HitTestInfo,
        ///When the GetHitTestInfo method is not implemented in the ListView control this exception gets
        ///generated. Because the currently Forms implementation below does not use this method or the
        ///underlying implementation of // IHitTestInfoImpl objects, it was easier to simply create our
        ///own class that overrides the ListView and turns this bit of code off should we ever decide
        ///to use it again we could return back to the standard ListView control., /// </para>
        ///    .
        /// <para>Stack trace</para>
        ///<tt>
        /// at System.Windows.Forms.ListView.HITTESTINFO.get_Loc()
        /// at System.Windows.Forms.ListView.HitTest(Int32 x, Int32 y)
        /// at System.Windows.Forms.ListView.HitTest(Point point)
        /// at Autodesk.Aec.Win.Forms.FormHostContext.CallMouseUp(Object sender, MouseEventArgs e)
        /// at System.Windows.Forms.Control.OnMouseUp(MouseEventArgs e)
        /// at System.Windows.Forms.Control.WmMouseUp(Message&amp; m, MouseButtons button, Int32 clicks)
        /// at System.Windows.Forms.Control.WndProc(Message&amp; m)
        /// at System.Windows.Forms.Control.ControlNativeWindow.OnMessage(Message&amp; m)
        /// at System.Windows.Forms.Control.ControlNativeWindow.WndProc(Message&amp; m)
        /// at System.Windows.Forms.NativeWindow.Callback(IntPtr hWnd, Int32 msg, IntPtr wparam,    IntPtr lparam)
        ///  </tt>
        ///     .
        /// <para>Workaround is to override the ListView class and bypass (?) the ListHitTestInfo</para>
        /// </summary>
        protected void listViewCombinedInfo_MouseUp(object sender, MouseEventArgs e)
        {
            // The hit row and column fields are shared with the schema grid, so any drop-down open
            // there is closed and the hits cleared before the combined list is hit-tested.
            if ((-1 != _iColHit) && (-1 != _iRowHit))
            {
                RemoveComboBoxFromCell(_comboBox);
            }
            _iRowHit = -1;
            _iColHit = -1;

            // Need to override System.Windows.Forms.ListView MouseUp Event
            WMSListView mylistview = (WMSListView)_listViewCombinedInfo;
            ListViewItem lvi = mylistview.GetItemAt(e.X, e.Y);

            if (null == lvi)
            {
                // A miss at the click point is retried at x = 25 on the same y, which picks up the
                // row when the click falls outside the first column's hit area.
                lvi = mylistview.GetItemAt(25, e.Y);
                if (null == lvi)
                {
                    return;
                }
            }
            // From here on i replaced the mouse up event as well
            int ncol = -1;
            Rectangle rect = Rectangle.Empty;
            // The hit column is the first subitem whose bounds contain the click, or -1 when none
            // does.
            for (int i = 0; i < lvi.SubItems.Count; i++)
            {
                rect = mylistview.GetSubItemBounds(lvi, i);
                if (rect.Contains(e.X, e.Y))
                {
                    ncol = i;
                    break;
                }
            }
            _iColHit = ncol;

            int nrow = (int)lvi.Index;
            _iRowHit = (int)nrow;

            //combined layer, only display combo box for combined layer.
            if (nrow==0)
            {
                int rowIndex = _iColHit;
                if (rowIndex != -1)
                {
                    DisplayCombinedLayerControl(rowIndex, 0);
                }
            }
            
        }

        /// <summary>
        /// Leaving saves the choice, and removal saves it a second time.
        /// </summary>
        protected void comBoxCombined_Leave(object sender, System.EventArgs e)
        {
            SaveColumnComBoxCombined(_comBoxCombined, _iColHit, _iRowHit);
            RemoveComBoxCombinedFromCell(_comBoxCombined);
        }

        protected void comBoxCombined_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch ((int)e.KeyChar)
            {
                // Enter and Escape both remove the drop-down, and removal saves first, so Escape
                // also keeps the current selection.
                case 13:
                    RemoveComBoxCombinedFromCell(_comBoxCombined);
                    break;

                case 27:
                    RemoveComBoxCombinedFromCell(_comBoxCombined);
                    break;
            }
        }

        /// <summary>
        /// Saves before detaching, so the cell keeps the last selection. It then resets the shared
        /// hit indexes and returns focus to the combined list.
        /// </summary>
        protected void RemoveComBoxCombinedFromCell(ComboBox comBoxCombined)
        {
            if (null != comBoxCombined)
            {
                if (_listViewCombinedInfo.ContainsEmbeddedControl(comBoxCombined))
                {
                    SaveColumnComBoxCombined(comBoxCombined, _iColHit, _iRowHit);
                    comBoxCombined.Visible = false;
                    comBoxCombined.Leave -= new System.EventHandler(this.comBoxCombined_Leave);
                    _listViewCombinedInfo.RemoveEmbeddedControl(comBoxCombined);
                    _iRowHit = -1;
                    _iColHit = -1;
                    _listViewCombinedInfo.Focus();
                }
            }
        }

        /// <summary>
        /// Does nothing when the combined list is empty. With no selection the cell and the layer
        /// field get an empty string. Only the Format and EPSG columns are copied into the layer.
        /// </summary>
        protected void SaveColumnComBoxCombined(ComboBox comBoxCombined, int iCol, int iRow)
        {
            if (_listViewCombinedInfo.Items.Count == 0)
            {
                return;
            }
            ListViewItem item = _listViewCombinedInfo.Items[iRow];
            WMSLayerItem layer = (WMSLayerItem)item.Tag;
            string str = string.Empty;

            if (comBoxCombined.SelectedIndex != -1)
            {
                 str = comBoxCombined.SelectedItem.ToString();
            }
            item.SubItems[iCol].Text = str;

            if (iCol == _idxCombinedFormatColumn)
            {
                layer.LayerFormat = str;
            }
            else if (iCol == _idxCombinedEPSGColumn)
            {
                layer.LayerEPSGCode = str;
            }
         }

        /// <summary>
        /// Saves first, so the EPSG cell already holds the picked text when the coordinate system
        /// is derived. The rest mirrors OnComboxSelectedValueChanged but writes to row 0 of the
        /// combined list and does not change the text color.
        /// </summary>
        protected void comBoxCombined_SelectedValueChanged(object sender, System.EventArgs e)
        {
            // Format and EPSG code same
            SaveColumnComBoxCombined(_comBoxCombined, _iColHit, _iRowHit);


            if (this._iColHit == _idxCombinedEPSGColumn)            // Coordinate System
            {               
                int count1 = _comBoxCombined.Items.Count - 1;
                if (_comBoxCombined.SelectedIndex == count1)
                {
                    string[] strArray = CoordSysUtils.ShowCsCoordSystemDialog(this.Handle, null, null, null);
                    if (null == strArray)
                    {
                        return;
                    }
                    else
                    {
                        _handleUserAddedCs(strArray[0], true, _idxCombinedMatchingCSColumn);
                    }
                }
                else
                {
                    string str = _comBoxCombined.SelectedItem.ToString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        int num2 = str.IndexOf(":");
                        if (num2 >= 0)
                        {
                            int startIndex = num2 + 1;
                            if (startIndex < str.Length)
                            {
                                string epsgCode = DataConnectUtils.EPSGCodeToMentorCode(str.Substring(startIndex));
                                var layer = (WMSLayerItem)_listViewCombinedInfo.Items[0].Tag;
                                if (string.IsNullOrEmpty(epsgCode))
                                {
                                    epsgCode = _strCsUnknown;
                                    layer.IsCSUnknown = true;
                                }
                                else
                                {
                                    layer.IsCSUnknown = false;
                                }
                                _listViewCombinedInfo.Items[0].SubItems[_idxCombinedMatchingCSColumn].Text = epsgCode;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the picker's color to the combined row before hiding and removing it, then resets
        /// the shared hit indexes.
        /// </summary>
        protected void RemoveColorPickerCombinedFromCell(ColorPicker colorpicker)
        {
            if (null != colorpicker)
            {
                if (_listViewCombinedInfo.ContainsEmbeddedControl(colorpicker))
                {                 
                    SaveColumnColorPickerCombined(colorpicker, _iColHit, _iRowHit);
                    colorpicker.Visible = false;
                    _colorpicker.SelectedIndexChanged -= new System.EventHandler(this.colorpickerCombined_SelectedIndexChanged);
                    colorpicker.Leave -= new System.EventHandler(this.colorPickerCombined_Leave);
                    _listViewCombinedInfo.RemoveEmbeddedControl(colorpicker);
                    _iRowHit = -1;
                    _iColHit = -1;
                    _listViewCombinedInfo.Focus();
                }
            }
        }

        /// <summary>
        /// In the EPSG column the tooltip is the multi-line description from _getCSDesc; in other
        /// columns it is the item text.
        /// </summary>
        protected void OnComboTooltipShow(ComboBoxEx comboEx, int index, StringBuilder desc)
        {
            if (this._iColHit== this._idxEPSGColumn)
            {
                string epsgCode = comboEx.Items[index].ToString();
                desc.Append(_getCSDesc(epsgCode));
            }
            else
            {
                desc.Append(comboEx.Items[index].ToString());
            }
        }

        protected void OnComboCombinedTooltipShow(ComboBoxEx comboEx,int index,StringBuilder desc)
        {
            if (this._iColHit == this._idxCombinedEPSGColumn)
            {
                string epsgCode = comboEx.Items[index].ToString();
                desc.Append(_getCSDesc(epsgCode));
            }
            else
            {
                desc.Append(comboEx.Items[index].ToString());
            }
        }
        
        /// <summary>
        /// The schema columns are added at Load, which is when GetSchemaListViewColumns assigns the
        /// column index fields.
        /// </summary>
        protected void WMSBrowseSchemaControl_Load(object sender, System.EventArgs e)
        {
            ((TreeGrid)this._listViewSchema).SetColumnImage();

            if (this._listViewSchema != null)
            {
                this._listViewSchema.Columns.AddRange(GetSchemaListViewColumns());
            }

        }
        #endregion

        #region Private interface    
        
        /// <summary>
        /// <para>
        /// Order Value is Begin From 1.
        /// This Method Rearange The WMS Layer's draw order by effected by item.
        /// </para>
        /// <para>Two Cases:</para>
        /// <para>1. item is unchecked, All items' order which bigger than item's order should decrease 1.</para>
        /// <para>2. item state change is checked , There are two case a. this is first time be checked as the current code design
        /// it will always set the new check item's order value to maximum order number, so this will cause ItemOrderChanged 
        /// directly go to b case.
        /// </para><para>b.Other time checked  we should go through all item to find which item's order value is effected by
        /// new item. and increase  1 .</para>
        /// </summary>
        /// <param name="item">check/uncheck changed item</param>
        protected void ItemOrderChanged(ListViewItem item)
        {
            // Keeps the checked rows' orders contiguous from 0. On uncheck, every checked order
            // above the removed one drops by 1; for example, with orders 0 to 3, unchecking order
            // 1 turns 2 into 1 and 3 into 2. On check or order edit, the smallest order not held
            // by any checked row is the gap, and the orders between it and the item's order move
            // one step toward the gap.
            if (null != item)
            {
                TreeGridNode node = (TreeGridNode)item;
                List<TreeGridNode> checkedNodes = ((TreeGrid)_listViewSchema).CheckedNodes;
                int itemOrderValue; //order value, order count from 0
                int i;

        
                if (!node.IsChecked) //uncheck
                {
                    if (checkedNodes.Count > 0)//someone still checked
                    {
                        itemOrderValue = GetOrderValueAsInt(item);
                        foreach (TreeGridNode node2 in checkedNodes)
                        {
                            i = GetOrderValueAsInt(node2);
                            if (i > itemOrderValue)
                            {
                                SetOrderValueAsInt(node2, i - 1);
                            }
                        }
                    }
                    // The unchecked row shows a blank order and its layer gets -1.
                    SetOrderValue(item, string.Empty);
                }
                else //check
                {
                    // A single checked row needs no renumbering.
                    if (checkedNodes.Count == 1)// only one checked, need not rearange
                    {
                        return;
                    }
                    itemOrderValue = GetOrderValueAsInt(item);

                    int nOrderValue = 0;
                    //Find the first order value not used by any checked node
                    if (0 < checkedNodes.Count)
                    {
                        // Looks for the first unused order below the number of checked rows. If
                        // none exists, the orders are already 0 to n-1 without duplicates and
                        // nothing changes.
                        while (true)
                        {
                            bool used = false;
                            foreach (TreeGridNode checkedNode in checkedNodes)
                            {
                                if (GetOrderValueAsInt(checkedNode) == nOrderValue)
                                {
                                    used = true;
                                    break;
                                }
                            }
                            if (!used)
                            {
                                break;
                            }
                            nOrderValue++;
                            if (nOrderValue >= checkedNodes.Count)
                            {
                                return;
                            }
                        }

                        if (-1 != nOrderValue)
                        {
                            if (itemOrderValue != nOrderValue)
                            {
                                foreach (TreeGridNode checkedNode in checkedNodes)
                                {
                                    if (item != checkedNode)
                                    {
                                        int nodeOrderValue = GetOrderValueAsInt(checkedNode);
                                        long nItemOrderValue = (long)itemOrderValue;
                                        long nfoundOrderValue = (long)nOrderValue;
                                        // For example, orders A=0, B=1, C=2 with A edited to 2
                                        // give 2,1,2; the gap is 0, so B goes to 0 and C to 1. If
                                        // C is edited to 0 instead, orders 0,1,0 give a gap of 2,
                                        // so A goes to 1 and B to 2.
                                        if (nItemOrderValue > nfoundOrderValue)
                                        {
                                            if (nodeOrderValue > nOrderValue && nodeOrderValue <= itemOrderValue)
                                                SetOrderValueAsInt(checkedNode, nodeOrderValue - 1);
                                        }
                                        else if (nItemOrderValue < nfoundOrderValue)
                                        {
                                            if (nodeOrderValue >= itemOrderValue && nodeOrderValue < nOrderValue)
                                                SetOrderValueAsInt(checkedNode, nodeOrderValue + 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected string GetOrderValue(ListViewItem item)
        {
            // Returns the Order cell's text trimmed, so stray spaces do not break the parse.
            string strValue = item.SubItems[_idxOrderColumn].Text.Trim();
            return strValue;
        }

        protected int GetOrderValueAsInt(ListViewItem item)
        {
            string strValue;
            int orderValue = -1;

            strValue = GetOrderValue(item);
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    // Converts the 1-based cell to a 0-based order: "3" gives 2. Blank or
                    // unparseable text gives -1.
                    orderValue = int.Parse(strValue) - 1;
                }
                catch (Exception)
                {
                }
            }

            return orderValue;
        }


        /// <summary>
        /// The cell holds the 1-based text and the layer holds the 0-based value. Empty text sets
        /// Order to -1, and text that is not a number makes int.Parse throw.
        /// </summary>
        protected void SetOrderValue(ListViewItem item, string value)
        {
            //sub item value, start at 1
            item.SubItems[_idxOrderColumn].Text = value;

            //layer order, start from 0
            WMSLayerItem layer = (WMSLayerItem)item.Tag;
            if (value.Length > 0)
            {
                layer.Order = int.Parse(value) - 1;
            }
            else
            {
                layer.Order = -1;
            }
        }

        protected void SetOrderValueAsInt(ListViewItem item, int value)
        {
            // A 0-based value of 2 is written as "3".
            SetOrderValue(item, (value + 1).ToString());
        }
        #endregion Private interface

	    #region private Helper
        /// <summary>
        /// Builds a multi-line description of an entry such as "EPSG:1234". It lists the entry,
        /// then the EPSG description of "1234" and a blank line, then the converted name, then that
        /// name's coordinate system description. An entry without a colon, or ending in one, yields
        /// only itself and a newline; an empty entry yields an empty string.
        /// </summary>
        private string _getCSDesc(string epsgCode)
        {
            string strDesText = string.Empty;
            if (epsgCode != string.Empty)
            {
                strDesText = strDesText + epsgCode + "\n";

                int nIndex = epsgCode.IndexOf(":");
                if (nIndex >= 0 && nIndex + 1 < epsgCode.Length)
                {
                    string csCode = epsgCode.Substring(nIndex + 1);
                    string csDes = EPSGCodesCollection.GetEPSGDesc(csCode);
                    strDesText = strDesText + csDes + "\n\n";

                    string csName = DataConnectUtils.EPSGCodeToMentorCode(csCode);
                    strDesText = strDesText + csName + "\n";

                    string csDesDetail = CoordSysUtils.GetDescriptionForCoordinateSystem(csName);
                    strDesText = strDesText + csDesDetail;
                }
            }

            return strDesText;
        }

            private void OnIdle(object @object, EventArgs args)
        {
            // The add button follows whether anything is checked, but this is skipped while the
            // host turns refresh off. It keeps the name check made in
            // OnAddButtonUpdateState.
            if (null != DataConnectExtApp.DataConnectUI && !DataConnectExtApp.DataConnectUI.EnableRefresh)
            {
                return;
            }
            // With no checked rows the button is off. For example, with two checked rows,
            // combining on and a name of "  ", it is also off.
            bool b = ((TreeGrid)_listViewSchema).CheckedNodes.Count > 0
                && !(checkBoxCombineImages.Checked && (textBoxCombineImages.Text.Trim().Length == 0));
            this.addToMapSplitButton.Enabled = b;
        }

        /// <summary>
        /// Builds the tree from a flattened parent-first list. RFIs[currentIndex] is the parent,
        /// and the next ChildrenCount entries at its level, each followed by its own descendants,
        /// become its children. Returns the index of the last entry consumed. For example, with A
        /// having children B and D and B having child C, listed A, B, C, D from 0, the recursion
        /// for B returns 2 and A's call returns 3.
        /// </summary>
        private int _initRoot(ArrayList RFIs, TreeGridNode root, ListViewGroup groupSchema, int currentIndex)
        {
            WMSLayerItem layerWalk = (WMSLayerItem)RFIs[currentIndex];
            Item_Info infoWalk = (Item_Info)_RFIsWithTree[layerWalk.IndexKey];
            int childrenCountWalk = 0;
            while (childrenCountWalk < infoWalk.ChildrenCount)
            {
                currentIndex++;
                TreeGridNode node = new TreeGridNode();
                WMSLayerItem layer = (WMSLayerItem)RFIs[currentIndex];
                Item_Info info = (Item_Info)_RFIsWithTree[layer.IndexKey];

                node.Text = layer.Description;
                node.Level = info.Level;
                node.Group = groupSchema;

                // Layers that are not abstract start transparent and unordered with a usable check
                // box; abstract layers get a disabled check box.
                if (!layer.IsAbstract)
                {
                    node.ColorSubItemValue = Color.Transparent;
                    layer.LayerBackgroundColor = _convertColorFormat(node.ColorSubItemValue);
                    layer.Order = -1;
                    layer.Transparent = true;
                    node.IsCheckBoxDisabled = false;
                }
                else
                {
                    node.IsCheckBoxDisabled = true;
                }

                // attach the current RFI to the node
                node.Tag = layer;

                // Subitems are added after the Tag is set, since AddSubItems reads the layer from
                // the Tag.
                AddSubItems(node);

                // add to the root
                root.Children.Add(node);

                // add its childrens.
                if (info.ChildrenCount > 0)
                {
                    // The recursion returns where the child's subtree ended, so the loop continues
                    // with the next sibling.
                    currentIndex = _initRoot(RFIs, node, groupSchema, currentIndex);
                }
                childrenCountWalk++;
            }
            return currentIndex;
        }

        /// <summary>
        /// Turns a dialog choice into a drop-down entry. When MentorCodeToEPSGCode finds a code and
        /// the name is not CRS:84, the entry is "EPSG:" plus that code; otherwise the name is used
        /// as is. A new entry is inserted before the last item, which opens the dialog, and
        /// selected at Count - 2. An existing entry is just selected. The cell receives the dialog
        /// name, not the EPSG entry.
        /// </summary>
        private void _handleUserAddedCs(string csName, bool isCombined, int columnIndex)
        {
            string temp = DataConnectUtils.MentorCodeToEPSGCode(csName);
            string epsgCode;
            if (!string.IsNullOrEmpty(temp) && !csName.Equals("CRS:84", StringComparison.InvariantCultureIgnoreCase))
            {
                epsgCode = "EPSG:" + temp;
            }
            else
            {
                epsgCode = csName;
            }
            ComboBox comboBox;
            ListViewEx lvInfo;
            if (isCombined)
            {
                comboBox = _comBoxCombined;
                lvInfo = _listViewCombinedInfo;
            }
            else
            {
                comboBox = _comboBox;
                lvInfo = _listViewSchema;
            }

            // User selected a new CS, we add it to the combobox.
            if (!comboBox.Items.Contains(epsgCode))
            {
                comboBox.Items.Insert(comboBox.Items.Count - 1, epsgCode);
                // After the insert the new entry is second to last; for example, with four items
                // it is at index 2.
                comboBox.SelectedIndex = comboBox.Items.Count - 2;

                _getUserAddedCsList().Add(epsgCode);
            }
            else
            {
                comboBox.SelectedItem = epsgCode;
            }
            lvInfo.Items[_iRowHit].SubItems[columnIndex].Text = csName;

        }


        protected override void Dispose(bool disposing)
        {
            // On an explicit dispose, _Dispose runs and the finally block always calls
            // base.Dispose(true); the return skips the trailing call, so the base is disposed
            // once.
            if (disposing)
            {
                try
                {
                    this._Dispose();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
