/*
 * Displays list columns through a converter driven by a shared DataGridCustomSetting, and lets the
 * user reformat a single column from its header. InitializeGridViewColumnBinding gives each column
 * a DisplayMemberBinding whose converter receives the setting object and the column's index.
 * Assigning GridViewCustomSetting checks the setting against this view and applies its stored
 * widths. OpenFormatDialog opens a WinForms dialog chosen by the column's unit type, and on OK it
 * reapplies the width, refreshes the owning ListView and saves the setting. Every column must be a
 * FormattingGridViewColumn, because each loop casts them all to that type.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Autodesk.Map.IM.ImageResources;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Converters;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Formatting
{
    public class FormattingGridView : GridView, IDataGridCustomSetting
    {
        /// <summary>
        /// Static command owned by this type; OpenFormatDialog expects its parameter to be the
        /// ContentPresenter inside a column header.
        /// </summary>
        private static RoutedCommand openFormatDialogCommand = new RoutedCommand("OpenFormatDialogCommand", typeof(FormattingGridView));
        public static RoutedCommand OpenFormatDialogCommand
        {
            get
            {
                return openFormatDialogCommand;
            }
        }

        //Declaration of grid view setup
        DataGridCustomSetting gridViewCustomSetting;

        #region Constructors

        private static RoutedCommand openResultDialogCommand = new RoutedCommand("OpenResultDialogCommand", typeof(FormattingGridView));
        public static RoutedCommand OpenResultDialogCommand
        {
            get
            {
                return openResultDialogCommand;
            }
        }

        /// <summary>
        /// The converter is built with whatever setting reference the field holds at call time, so
        /// assign GridViewCustomSetting first. Columns with an empty path keep their existing
        /// DisplayMemberBinding, and WPF ignores a CellTemplate when a DisplayMemberBinding is set.
        /// </summary>
        public void InitializeGridViewColumnBinding()
        {
            foreach (FormattingGridViewColumn gridViewColumn in this.Columns)
            {
                if (!String.IsNullOrEmpty(gridViewColumn.ColumnBindingPath))
                {
                    Binding lvBinding = new System.Windows.Data.Binding(gridViewColumn.ColumnBindingPath);
                    lvBinding.Converter = new Number2GridViewCustomSettingsConverter(gridViewCustomSetting);
                    // The index is fixed when the binding is made and must match the position used
                    // by the setting's per-column data.
                    lvBinding.ConverterParameter = this.Columns.IndexOf(gridViewColumn);
                    gridViewColumn.DisplayMemberBinding = lvBinding;
                }
            }
        }

        /// <summary>
        /// Walks from the ContentPresenter to its templated GridViewColumnHeader, then to that
        /// header's column and its index in this view; any missing link, or a null setting, returns
        /// without doing anything.
        /// </summary>
        public void OpenFormatDialog(ExecutedRoutedEventArgs args)
        {
            if (args != null && gridViewCustomSetting != null)
            {
                ContentPresenter presenter = args.Parameter as ContentPresenter;
                if (presenter != null)
                {
                    GridViewColumnHeader columnHeader = presenter.TemplatedParent as GridViewColumnHeader;
                    if (columnHeader != null)
                    {
                        FormattingGridViewColumn formattingGridViewColumn = columnHeader.Column as FormattingGridViewColumn;
                        if (formattingGridViewColumn != null)
                        {
                            int columnIndex = this.Columns.IndexOf(formattingGridViewColumn);
                            if (columnIndex != -1)
                            {
                                CustomDataGrid.IFormatColumnForm formatColumnForm = null;
                                // ColumnUnitType is read at the same index as the column, so the
                                // setting's arrays must line up with Columns.
                                switch ((GridColumnUnitType)gridViewCustomSetting.ColumnUnitType[columnIndex])
                                {
                                    case GridColumnUnitType.Distance:
                                        formatColumnForm = new FormatLengthColumnForm();
                                        break;
                                    case GridColumnUnitType.Angle:
                                        formatColumnForm = new FormatAngleColumnForm();
                                        break;
                                    case GridColumnUnitType.DoubleLength:
                                        // DoubleLength, DoubleAngle and NorthEast columns throw
                                        // out of the command handler instead of opening a dialog.
                                        throw new NotSupportedException();// Don't support
                                    case GridColumnUnitType.DoubleAngle:
                                        throw new NotSupportedException();// Don't support
                                    case GridColumnUnitType.NorthEast:
                                        throw new NotSupportedException();// Don't Support
                                    // NoUnit and Number share one form; any unit not listed falls
                                    // to the generic FormatColumnForm.
                                    case GridColumnUnitType.NoUnit:
                                    case GridColumnUnitType.Number:
                                         formatColumnForm = new FormatNoUnitColumnForm();
                                        break;
                                    default:
                                        formatColumnForm = new FormatColumnForm();
                                        break;
                                }

                                // Width is a double and is truncated here, so 120.7 becomes 120.
                                formatColumnForm.CurrentWidth = (int)formattingGridViewColumn.Width;
                                // The dialog works on the setting entry for this column, and the
                                // width and refresh below read back from that same setting.
                                formatColumnForm.ColumnSetting = gridViewCustomSetting[columnIndex];
                                System.Windows.Forms.DialogResult dialogResult = formatColumnForm.ShowDialog();
                                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                                {
                                    DataGridCustomColumnSetting columnSetting = formatColumnForm.ColumnSetting;
                                    // Applies the width now stored in the setting; an IsDefault
                                    // entry or a width of int.MinValue leaves the column
                                    // unchanged.
                                    SetColumnWidth(formattingGridViewColumn, columnIndex);
                                    // The GridView is not part of the visual tree, so the ListView
                                    // is found by walking up from the element that raised the
                                    // command.
                                    ListView listView = GetListViewFromVisualTree((DependencyObject)args.OriginalSource);
                                    if (listView != null)
                                    {
                                        RefreshListView(listView);
                                    }
                                    // The setting is saved only on OK; a cancelled dialog saves
                                    // nothing.
                                    gridViewCustomSetting.Save();
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Recursive upward search that returns the start node itself if it is a ListView and null
        /// after passing the root. VisualTreeHelper.GetParent throws if a node is not a Visual,
        /// such as a text element.
        /// </summary>
        public static ListView GetListViewFromVisualTree(DependencyObject startNode)
        {
            if (startNode == null)
            {
                return null;
            }
            if (startNode is ListView)
            {
                return (ListView)startNode;
            }

            return GetListViewFromVisualTree(System.Windows.Media.VisualTreeHelper.GetParent(startNode));
        }

        private void RefreshListView(ListView listView)
        {
            if (listView != null)
            {
                // Refresh regenerates the rows so each cell runs through the converter again with
                // the new format.
                listView.Items.Refresh();
            }
        }

        #region Gather Information from View to Save as Settings

        /// <summary>
        /// Positions in Columns are used as setting indexes, so column 0 reads setting[0], column 1
        /// reads setting[1], and so on.
        /// </summary>
        private void UpdateGridViewColumnWidth()
        {
            if (this.Columns != null && gridViewCustomSetting != null)
            {
                int index = 0;
                foreach (FormattingGridViewColumn gridColumn in Columns)
                {
                    SetColumnWidth(gridColumn, index);
                    index++;
                }
            }
        }

        /// <summary>
        /// Requires gridViewCustomSetting to be non-null, because it is indexed before any check.
        /// </summary>
        private void SetColumnWidth(FormattingGridViewColumn formattingGridViewColumn, int columnIndex)
        {
            if (formattingGridViewColumn != null)
            {
                DataGridCustomColumnSetting columnSetting = gridViewCustomSetting[columnIndex];
                if (columnSetting == null || columnSetting.IsDefault)
                {
                    return;
                }
                int width = columnSetting.Width;
                if (width != int.MinValue)
                {
                    formattingGridViewColumn.Width = width;
                }
            }
        }
        #endregion

        #endregion

        #region Properties for Setting

        /// <summary>
        /// A setting is accepted only if its column count equals this view's and its
        /// DataGridHashCode equals this instance's GetHashCode. For example, a 5-column setting on
        /// a 6-column view throws ArgumentOutOfRangeException. Null is allowed and clears the
        /// setting without changing widths.
        /// </summary>
        public DataGridCustomSetting GridViewCustomSetting
        {
            get
            {
                return gridViewCustomSetting;
            }
            set
            {
                if (value != null && value.ColumnCount != this.Columns.Count)
                {
                    throw new ArgumentOutOfRangeException("ColumnCount", Resources.SettingsDontMatchToGridView);
                }

                if (value != null && (value.DataGridHashCode == null || value.DataGridHashCode != this.GetHashCode()))
                {
                    throw new ArgumentException(Resources.SettingsDontMatchToGridView);
                }

                this.gridViewCustomSetting = value;
                if (this.gridViewCustomSetting != null)
                {
                    // Stored widths take effect as soon as the setting is assigned.
                    UpdateGridViewColumnWidth();
                }
            }
        }

        #endregion
        #region Properties for Accessing

        /// <summary>
        /// Reports 0 when there is no column collection.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                if (Columns != null)
                {
                    return Columns.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The array is sized to Columns.Count, but the index advances only for non-null columns,
        /// so skipped entries leave null slots at the end.
        /// </summary>
        public String[] ColumnDataPropertyNames
        {
            get
            {
                String[] ret = null;
                int index = 0;
                if (Columns != null)
                {
                    ret = new string[Columns.Count];

                    foreach (FormattingGridViewColumn column in Columns)
                    {
                        if (column != null)
                        {
                            ret[index] = column.ColumnBindingPath;
                            index++;
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Built the same way as ColumnDataPropertyNames, from each column's ColumnFormat.
        /// </summary>
        public string[] ColumnFormats
        {
            get
            {
                String[] ret = null;
                int index = 0;
                if (Columns != null)
                {
                    ret = new string[Columns.Count];
                    foreach (FormattingGridViewColumn column in Columns)
                    {
                        if (column != null)
                        {
                            ret[index] = column.ColumnFormat;
                            index++;
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Each width is truncated to int; slots left for null columns stay 0.
        /// </summary>
        public int[] ColumnWidths
        {
            get
            {
                int[] ret = null;
                int index = 0;
                if (Columns != null)
                {
                    ret = new int[Columns.Count];

                    foreach (FormattingGridViewColumn column in Columns)
                    {
                        if (column != null)
                        {
                            ret[index] = (int)column.Width;
                            index++;
                        }
                    }
                }
                return ret;
            }
        }

        #endregion
    }
}
