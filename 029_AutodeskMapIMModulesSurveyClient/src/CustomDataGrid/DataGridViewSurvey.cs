/*
 * A DataGridView subclass that sets its own options and handles its own events so that no-data and
 * infinite numeric values are shown and typed as special text, conversion and validation errors
 * appear on rows and cells, and rows can be selected by an identifier read through reflection.
 * Display formatting and input parsing both go through NullableValue; other values are left to the
 * grid's default conversion. A format failure during parsing or commit becomes row error text and
 * raises dataErrorTextSet, which the end-edit handler uses to clear that text. Cell validation
 * takes per-column errors from bound items that implement IDataErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    using Exception = System.Exception;
    /// <summary>
    /// Columns must be added by the caller, since automatic column generation is switched off in
    /// the constructor.
    /// </summary>
    public class DataGridViewSurvey : DataGridView
    {
        /// <summary>
        /// These types are compared for exact equality with runtime and desired types, so float,
        /// decimal, short or nullable columns get no special handling.
        /// </summary>
        protected static readonly Type doubleType = typeof(double);
        protected static readonly Type longType = typeof(long);
        protected static readonly Type intType = typeof(int);
        protected static readonly Type stringType = typeof(String);

        private static readonly String uiInfinite = Resources.DataInfinite;

        // this is set true by Default_DataError, whenever a recoverable error occurs in display
        // format conversion.  If true, it means that the user typed in a string.
        private bool dataErrorTextSet;
        /// <summary>
        /// SelectRows looks up a readable property with this name and a long type on the bound
        /// items; if it is missing, nothing gets selected.
        /// </summary>
        private string fidPropertyName = "FID";

        /// <summary>
        /// Each setting is written only when it differs from the wanted value. The net result is
        /// error icons on, column reordering on, and no generated columns, new rows or user
        /// deletes.
        /// </summary>
        public DataGridViewSurvey()
        {
            if (!ShowCellErrors)
            {
                ShowCellErrors = true;
            }

            if (!ShowRowErrors)
            {
                ShowRowErrors = true;
            }

            // These handlers are attached to the grid's own events, so they run together with any
            // handlers that users of the grid add.
            CellFormatting += new DataGridViewCellFormattingEventHandler(Default_CellFormatting);
            CellParsing += new DataGridViewCellParsingEventHandler(Default_CellParsing);
            CellEndEdit += new DataGridViewCellEventHandler(Default_CellEndEdit);
            DataError += new DataGridViewDataErrorEventHandler(Default_DataError);
            CellValidated += new DataGridViewCellEventHandler(Default_CellValidated);
            RowValidated += new DataGridViewCellEventHandler(Default_RowValidated);
            DataBindingComplete += new DataGridViewBindingCompleteEventHandler(Default_DataBindingComplete);
            Sorted += new EventHandler(Default_Sorted);
            if (!AllowUserToOrderColumns)
            {
                AllowUserToOrderColumns = true;
            }
            
            if (AutoGenerateColumns)
            {
                AutoGenerateColumns = false;
            }
            if (AllowUserToAddRows)
            {
                AllowUserToAddRows = false;
            }
            if (AllowUserToDeleteRows)
            {
                AllowUserToDeleteRows = false;
            }
        }

        private void Default_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Another handler has already produced the display value, so it is left as it is.
                if (e.FormattingApplied)
                {
                    return;
                }
                // Only requests for display text are handled; null values and other desired types,
                // such as formatted values for check boxes, fall through to the default.
                if ((e.Value == null) || (e.DesiredType != stringType))
                {
                    return;
                }
                Type type = e.Value.GetType();
                if (type == doubleType || type == longType || type == intType)
                {
                    NullableValue v = new NullableValue(e.Value);
                    // Ordinary numbers are left untouched here, so the grid formats them with the
                    // column's format and culture; only the no-data and infinite cases are
                    // replaced.
                    if (v.IsNull || v.IsInfinity)
                    {
                        // the no data values are not localized.
                        e.Value = v.DisplayValue;
                        e.FormattingApplied = true;
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        private void Default_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            try
            {
                if (e.ParsingApplied)
                {
                    return;
                }
                Type desType = e.DesiredType;
    
                // Only typed text needs this check; a value of any other type is already in a form
                // the grid can convert.
                if (e.Value.GetType() == stringType)
                {
                    // any other type will already be in ok format.
                    if (desType == stringType ||
                        desType == doubleType ||
                        desType == longType ||
                        desType == intType)
                    {
                        // best to use invariant, as this is a string originally typed into the GUI cell.
                        string strInput = ((string)e.Value).Trim();

                        try
                        {
                            // The trimmed text and the column type go to NullableValue. If it
                            // recognises the no-data or infinite marker, its Value replaces the
                            // text and default parsing is skipped. Any other input, such as "12.5"
                            // for a double column, is left for the grid's own conversion.
                            NullableValue v = new NullableValue(strInput, desType);
                            if (v.IsNull || v.IsInfinity)
                            {
                                e.Value = v.Value;
                                e.ParsingApplied = true;
                            }
                        }
                        catch (FormatException)
                        {
                            // ignore format exceptions.  Data error event will handle that.
                        }
                        catch (OverflowException)
                        {
                            // ignore overflow exceptions.  Data error event will handle that.
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        private void Default_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                if (e.Exception == null)
                {
                    return;
                }

                // Any error not matched below keeps ThrowException set, so the grid throws it
                // after this handler returns instead of passing over it quietly.
                e.ThrowException = true;
                DataGridViewRow row = CurrentRow;

                if (row != null)
                {
                    // Context is a flag set, so each bit is tested on its own; a context of
                    // Parsing combined with Commit matches on either bit.
                    if (((e.Context & DataGridViewDataErrorContexts.Parsing) == DataGridViewDataErrorContexts.Parsing) ||
                        ((e.Context & DataGridViewDataErrorContexts.Commit) == DataGridViewDataErrorContexts.Commit))
                    {
                        if (e.Exception is FormatException)
                        {
                            // The message goes on the current row, not on the cell, and the flag
                            // records that this class set it, so that the end-edit handler may
                            // clear it later.
                            row.ErrorText = Resources.WrongFormatNeedToBeANumber;
                            dataErrorTextSet = true;
                            // The failed operation is cancelled and the exception is not thrown,
                            // so the user sees the row error instead of an exception.
                            e.Cancel = true;
                            e.ThrowException = false;
                            if (!ShowRowErrors)
                            {
                                ShowRowErrors = true;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        private void Default_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The flag limits the clearing to error text set by the data error handler, so
                // errors from other sources stay on the row.
                if (dataErrorTextSet)
                {
                    DataGridViewRow row = CurrentRow;

                    if (row != null &&
                        !string.IsNullOrEmpty(row.ErrorText))
                    {
                        row.ErrorText = string.Empty;
                        // The flag is reset only when text was really cleared; if the row had no
                        // error text, the flag stays set until a later end edit finds some.
                        dataErrorTextSet = false;
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        // Called when the row containing an invalid cell value loses focus by the user
        // clicking the mouse and selecting a new cell or row.  In this case the row error
        // object may not be cleared yet.  Therefore it happens here.
        private void Default_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                try
                {
                    // The row cleared is the grid's current row, not the one given by the event's
                    // row index, and dataErrorTextSet is not reset here.
                    DataGridViewRow row = CurrentRow;

                    if (row != null &&
                        !string.IsNullOrEmpty(row.ErrorText))
                    {
                        row.ErrorText = string.Empty;
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    // if selected rows are deleted, an index out of range exception may occur when we try to clear the errortext
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        // causes to show errors when entering data with the error from the bound item
        private void Default_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                DataGridViewCell cell = CurrentCell;
                DataGridViewRow row = CurrentRow;

                if (row != null && cell != null)
                {
                    IDataErrorInfo bindingItem;
                    // The bound item's indexer is asked for the error of the column's bound
                    // property; an empty result clears the cell's error, so cell errors follow the
                    // item's own validation.
                    if ((bindingItem = (row.DataBoundItem as IDataErrorInfo)) != null &&
                        !string.IsNullOrEmpty(cell.OwningColumn.DataPropertyName))
                    {
                        cell.ErrorText = bindingItem[cell.OwningColumn.DataPropertyName];
                        if (!ShowCellErrors)
                        {
                            ShowCellErrors = true;
                        }
                        // The early return keeps the fallback below from wiping the error text
                        // just taken from the item.
                        return;
                    }
                }

                // Without an IDataErrorInfo item or a bound property name, any earlier cell error
                // is removed so that no stale icon stays.
                if (cell != null && !string.IsNullOrEmpty(cell.ErrorText))
                {
                    cell.ErrorText = string.Empty;
                }
            }
            catch (Exception err)
            {
                ExceptionHandlingManager.ShowExceptionDialog(err);
            }
        }

        private void Default_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // After binding the grid would otherwise keep a default selection, so every row starts
            // out deselected.
            ClearSelection();
        }

        private void Default_Sorted(object sender, EventArgs e)
        {
            // Sorting moves rows around, so any selection is dropped rather than left on rows in
            // new positions.
            ClearSelection();
        }

        public void SelectRow(long fid)
        {
            SelectRows(new long[] { fid });
        }

        public void SelectRows(ICollection<long> fids)
        {
            // The selection is always cleared first, so calling with an empty collection or on an
            // empty grid simply deselects everything.
            ClearSelection();
            if (Rows.Count > 0 && fids.Count > 0)
            {
                DataGridViewRow firstRow = Rows[0];
                if (firstRow.DataBoundItem == null)
                {
                    return;
                }
                // The property is looked up once on the first row's item type and then used for
                // every row. GetProperty with longType finds only a property whose type is long,
                // so an int identifier yields null and the method returns.
                Type type = firstRow.DataBoundItem.GetType();
                PropertyInfo propertyInfo = type.GetProperty(fidPropertyName, longType);
                if (propertyInfo == null || !propertyInfo.CanRead)
                {
                    return;
                }
                try
                {
                    bool set = true;
                    foreach (DataGridViewRow row in Rows)
                    {
                        if (row.DataBoundItem != null)
                        {
                            // Reading from an item of another type throws TargetException; the
                            // catch then stops the loop, and any rows selected before it stay
                            // selected.
                            long fid = (long)propertyInfo.GetValue(row.DataBoundItem, null);
                            if (fids.Contains(fid))
                            {
                                row.Selected = true;
                                // Only the first matching row in grid order gets the current cell,
                                // at its first column. For example, with fids {7, 3} and rows in
                                // order 3, 5, 7, the row for 3 becomes current and both rows are
                                // selected.
                                if (set)
                                {
                                    CurrentCell = row.Cells[0];
                                    set = false;
                                }
                            }
                        }
                    }
                }
                catch (TargetException)
                {
                }
            }
        }

        /// <summary>
        /// Changing the name does not change any existing selection; it only takes effect on the
        /// next SelectRows call.
        /// </summary>
        public string FidPropertyName
        {
            get { return fidPropertyName; }
            set { fidPropertyName = value; }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
