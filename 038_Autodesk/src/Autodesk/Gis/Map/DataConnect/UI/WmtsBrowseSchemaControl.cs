/*
 * Adapts the generic browse-schema list for WMTS layers. It inserts a Style column right after the
 * first column, which moves the coordinate-system column to index 2. It greys out and unchecks
 * layers whose coordinate system is not projected. It fills the cell combo-box editor with the
 * styles a layer supports. Columns the base supplies are merged with this control's custom
 * columns, and cells in dynamic columns are editable and receive a default text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OSGeo.MapGuide;
using Autodesk.Gis.Map.DataConnect;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class WmtsBrowseSchemaControl : GenericBrowseSchemaControl
    {
        #region enum
        /// <summary>
        /// Positions of columns in the schema list: class 0, style 1, coordinate system 2; eIdxEnd
        /// is one past the last.
        /// </summary>
        protected enum CustomColumnIndices
        {
            eIdxSechmaCls = 0,
            eIdxStyle = eIdxSechmaCls + 1,
            eIdxCS = eIdxStyle + 1,
            eIdxEnd = eIdxCS + 1
        }
        #endregion

        #region Data members
        /// <summary>
        /// Style column width in unscaled pixels; it is multiplied by dpiScale when the header is
        /// built.
        /// </summary>
        private const double kWMTSStyleColWidth = 130d;
        /// <summary>
        /// Keyed by the position where the header should be inserted; MergeColumns removes each
        /// entry it places.
        /// </summary>
        protected SortedDictionary<int, System.Windows.Forms.ColumnHeader> customColumns = new SortedDictionary<int, System.Windows.Forms.ColumnHeader>(); // <index, colum_header>
        /// <summary>
        /// Keyed by column index; a key here makes that column's cells editable and gives new class
        /// items one default subitem.
        /// </summary>
        protected SortedDictionary<int, System.Windows.Forms.ColumnHeader> dynamicColumns = new SortedDictionary<int, System.Windows.Forms.ColumnHeader>(); // <index, colum_header>
        /// <summary>
        /// Read once, when the control is constructed.
        /// </summary>
        protected double dpiScale = Autodesk.Gis.Map.HiPPI.HiDpi.GetDpiScalingValue();
        private string WMTS_DefaultValue = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("WMTS.DefaultComboboxValue");
        private string WMTS_BrowseSchema_Column_Style = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("WMTS.BrowseSchema.Column.Style");
        private SortedDictionary<string, System.Windows.Forms.ListViewItem> classListViewItems = new SortedDictionary<string, System.Windows.Forms.ListViewItem>(); // <name, list_view_item> for O(log n)
        #endregion
          
        public WmtsBrowseSchemaControl() : base()
        {
            // The inserted Style column takes index 1, so the base class is told the coordinate
            // system sits at index 2.
            SetCoordSystemColIndex((int)CustomColumnIndices.eIdxCS);
        }

        #region property

        /// <summary>
        /// Always false for this control.
        /// </summary>
        protected override bool ButtonVisibleAddToMapWithQuery
        {
            get 
            {
                return false;
            }
        }
        #endregion

        #region Methods

        #region Pick context related
        /// <summary>
        /// The empty body means the base implementation is never run for this control.
        /// </summary>
        protected override void RefreshTooltipsInSchemaListView()
        {
        }
        #endregion

        #region CoordSys related
        /// <summary>
        /// After the base fills in coordinate systems, each class row is enabled or disabled by
        /// whether its coordinate-system text names a projected system.
        /// </summary>
        protected override void RefreshCoordinateSystemsInSchemaListView()
        {
            base.RefreshCoordinateSystemsInSchemaListView();

            if (CoordinateSystemColumnVisible)
            {
                SchemaClassTreeViewItem classItem;
                foreach (System.Windows.Forms.ListViewItem item in _schemaClassTreeView.Items)
                {
                    // Rows too short to hold the coordinate-system cell are skipped, since
                    // indexing SubItems would throw.
                    if (item.SubItems.Count <= _k_iCoordSystemColIndex)
                        continue;

                    // Only SchemaClassTreeViewItem rows carry the Enabled flag and checkbox used
                    // below.
                    classItem = item as SchemaClassTreeViewItem;
                    if (classItem == null)
                        continue;

                    System.Windows.Forms.ListViewItem.ListViewSubItemCollection subitems = item.SubItems;
                    // Layers whose coordinate system is not projected are greyed out and disabled;
                    // projected layers are shown enabled. Disabled items are unchecked; items that
                    // were already enabled keep their check state.
                    if (!CoordSysUtils.IsProjectedCS(subitems[_k_iCoordSystemColIndex].Text))
                    {
                        Color gray = Color.FromKnownColor(KnownColor.GrayText);
                        classItem.ForeColor = gray;
                        // The checkbox's Enabled flag is only touched when checkboxes are shown,
                        // but the uncheck below runs either way.
                        if (_schemaClassTreeView.CheckBoxes)
                            classItem.ItemCheckBox.Enabled = false;

                        classItem.Enabled = false;
                        classItem.ItemCheckBox.CheckState = CheckState.Unchecked;
                    }
                    else
                    {
                        Color black = Color.FromKnownColor(KnownColor.Black);
                        classItem.ForeColor = black;
                        if (_schemaClassTreeView.CheckBoxes)
                            classItem.ItemCheckBox.Enabled = true;

                        if (!classItem.Enabled)
                            classItem.ItemCheckBox.CheckState = CheckState.Unchecked;
                        classItem.Enabled = true;
                    }
                }
                GC.KeepAlive(this);
            }        
            return;
        }
        #endregion

        #region List view column header
        /// <summary>
        /// Returns null when the base does; otherwise the base columns come back with the Style
        /// header merged in at position 1.
        /// </summary>
        protected override System.Windows.Forms.ColumnHeader[] GetSchemaListViewColumns()
        {
            System.Windows.Forms.ColumnHeader[] colHeaders = base.GetSchemaListViewColumns();
            if (null == colHeaders)
                return null;

            // Create custom column header
            var colHeader = new System.Windows.Forms.ColumnHeader();
            colHeader.Text = WMTS_BrowseSchema_Column_Style;
            // At 150% scaling, 1.5 × 130 = 195 pixels.
            colHeader.Width = Convert.ToInt32(dpiScale * kWMTSStyleColWidth);
            // Add throws if key 1 is already present, so this relies on MergeColumns having
            // removed it.
            customColumns.Add((int)CustomColumnIndices.eIdxStyle, colHeader);
            GC.KeepAlive(this);
            return MergeColumns(colHeaders, customColumns);
        }
        
        #endregion

        #region Column ComboBox
        /// <summary>
        /// The Style column is always editable; any other column only when it is registered in
        /// dynamicColumns.
        /// </summary>
        protected override bool IsColumnComboBoxEditable(int iCol, int iRow)
        {
            if (iCol == (int)CustomColumnIndices.eIdxStyle)
                return true;
            else
                return IsDynamicColumnComboBoxEditable(iCol, iRow);
        }

        protected override void LoadColumnComboBox(System.Windows.Forms.ComboBox comboBox, int iCol, int iRow)
        {
            // An out-of-range row or column, or a missing tree view, leaves the combo box
            // untouched.
            if (_schemaClassTreeView == null ||
                iRow < 0 || iRow >= _listViewSchema.Items.Count ||
                iCol < 0 || iCol >= _listViewSchema.Columns.Count)
                GC.KeepAlive(this);
            else
            {
                System.Windows.Forms.ListViewItem classItem = _listViewSchema.Items[iRow];
                // The cell text is restored after the items are rebuilt, so the editor opens on
                // the cell's current value.
                string oldTextCache = classItem.SubItems[iCol].Text;
                // BeginUpdate/EndUpdate suspend redrawing while the item list is replaced.
                comboBox.BeginUpdate();
                comboBox.Items.Clear();
                if (iCol == (int)CustomColumnIndices.eIdxStyle)
                {
                    ArrayList styles = GetSupportedStyle(classItem);
                    comboBox.Items.AddRange(styles.ToArray());
                }
                else
                    LoadDynamicColumnComboBox(comboBox, iCol, iRow);
                comboBox.Text = oldTextCache;
                comboBox.EndUpdate();
                GC.KeepAlive(this);
            }
        }

        protected override void SaveColumnComboBox(System.Windows.Forms.ComboBox comboBox, int iCol, int iRow)
        {
            // A null combo box returns early, so base.SaveColumnComboBox is never passed null.
            if (null == comboBox)
                return;
            base.SaveColumnComboBox(comboBox, iCol, iRow);
            return;
        }
        #endregion

        #region Tooltip
        protected void OnComboStyleTooltipShow(ComboBoxEx comboEx, int index, System.Text.StringBuilder desc)
        {
            // _iColHit is the column under the cursor; the tooltip shows the full style text only
            // for the Style column.
            if (_iColHit == (int)CustomColumnIndices.eIdxStyle)
                desc.Append(comboEx.Items[index].ToString());
            GC.KeepAlive(this);
        }
        #endregion
        #endregion Methods

        #region Internal methods

        // Merge default columns with customized columns in order
        private ColumnHeader[] MergeColumns(System.Windows.Forms.ColumnHeader[] defaultColumns, SortedDictionary<int, System.Windows.Forms.ColumnHeader> customizedColumns)
        {
            // iNeedInsert walks defaultColumns and j is the last filled output slot. Example:
            // defaults [A,B,C] and custom {1:S} give [A,S,B,C].
            int iNeedInsert = 1;
            int j = 0;
            ColumnHeader[] columns = new ColumnHeader[defaultColumns.Length + customizedColumns.Count];
            // defaultColumns must hold at least one header, or this indexing throws.
            columns[0] = defaultColumns[0]; // Always "Feature Class" column at first
            if (1 < defaultColumns.Length)
            {
                do 
                {
                    // When a custom key matches, iNeedInsert is not advanced, so the default
                    // header at that position follows the custom one.
                    if (customizedColumns.ContainsKey(iNeedInsert))
                    {
                        // A clone of the header goes into the result and the entry leaves the
                        // dictionary, so each custom column is placed once.
                        object objClone = customizedColumns[iNeedInsert].Clone();
                        columns[++j] = (ColumnHeader)objClone;
                        customizedColumns.Remove(iNeedInsert);
                    }
                    else
                        columns[++j] = defaultColumns[iNeedInsert++];
                } while (iNeedInsert < defaultColumns.Length);
            }
            // Custom keys never reached, those ≥ defaultColumns.Length, are appended in key order.
            // With none left, an empty copy at the final index is harmless.
            customizedColumns.Values.CopyTo(columns, ++j);
            GC.KeepAlive(this);
            return columns;
        }

        private void AddStyleItem(SchemaClassTreeViewItem classItem)
        {
            if (null == classItem)
                return;

            string sDefStyle = WMTS_DefaultValue;
            // The new subitem's Text and Tag both hold the localized default string.
            classItem.SubItems.Add(sDefStyle).Tag = sDefStyle; // Add to sub items "[- Default -]"
            GC.KeepAlive(this);
        }

        /// <summary>
        /// iRow is not used; editability depends on the column alone.
        /// </summary>
        private bool IsDynamicColumnComboBoxEditable(int iCol, int iRow)
        {
            bool bExist = dynamicColumns.ContainsKey(iCol);
            GC.KeepAlive(this);
            return bExist;
        }

        private bool IsDynamicColumnHeaderExistInListView(ColumnHeader colHeader)
        {
            SchemaClassTreeView classTreeView = _schemaClassTreeView;
            if (classTreeView == null)
                return false;
            bool bExist = classTreeView.Columns.Contains(colHeader);
            GC.KeepAlive(this);
            return bExist;
        }

        /// <summary>
        /// Subitems are appended, so this must run when the class item holds exactly the columns
        /// before the dynamic ones, or the defaults land in the wrong cells.
        /// </summary>
        private void FillDefaultValue(SchemaClassTreeViewItem classItem)
        {
            // New dynamic column will get default value "[- Default -]" filled to its class item
            if (dynamicColumns.Count == 0 || null == classItem)
                GC.KeepAlive(this);
            else
            {
                // One default subitem is added per dynamic column, in key order; only the number
                // of entries matters, not their keys or headers.
                using (SortedDictionary<int, System.Windows.Forms.ColumnHeader>.Enumerator enumerator = dynamicColumns.GetEnumerator())
                {
                    if (enumerator.MoveNext())
                    {
                        do 
                        {
                            KeyValuePair<int, System.Windows.Forms.ColumnHeader> current = enumerator.Current;
                            classItem.SubItems.Add(WMTS_DefaultValue);
                        } while (enumerator.MoveNext());
                    }
                }
                GC.KeepAlive(this);
            }
        }

        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// The finally block makes base.Dispose(true) run even if releasing managed resources
        /// throws. The finalizer path (disposing false) goes straight to base.Dispose(false).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
        #endregion
    }
}
