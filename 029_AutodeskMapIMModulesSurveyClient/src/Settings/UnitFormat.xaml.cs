/*
 * Lists the decimal format for each unit in a Windows Forms grid hosted in this WPF panel, and
 * persists the list as it changes. The grid's DataSource is the SurveySettingFormatUnits
 * collection taken from the application's survey settings, so the grid shows whatever is added to
 * or removed from that collection. Add creates and saves a new format for a unit not yet listed.
 * Delete removes the selected rows' items and saves the collection. Finishing a cell edit saves
 * the collection when it reports a modification. Exceptions in each handler go to the shared
 * exception dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.DataGridControls;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;


namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for UnitFormat.xaml
    /// </summary>
    internal partial class UnitFormat : WrapPanel
    {
        #region Private Members

        /// <summary>
        /// Cached on the first read of the SurveySettings property; it stays null until then.
        /// </summary>
        SurveySettings surveySettings;

        #endregion Private Members

        #region Constructor

        public UnitFormat()
        {
            InitializeComponent();
            // The grid is bound before the CellEndEdit handler is attached.
            InitializeDataGridView();
            GlobalSettingsUnitFormat.dataGridUnitFormat.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridUnitFormat_CellEndEdit);
        }

        #endregion Constructor

        #region Private Methods

        private void InitializeDataGridView()
        {
            // When no settings are available, the grid gets no DataSource and stays empty.
            if (SurveySettingFormatUnits != null)
            {
                GlobalSettingsUnitFormat.dataGridUnitFormat.DataSource = SurveySettingFormatUnits;
            }
        }

        #endregion Private Methods

        #region Private Properties

        private SurveyApplication SurveyApplication
        {
            get
            {
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        private SurveySettingFormatUnits SurveySettingFormatUnits
        {
            get
            {
                if (SurveySettings != null)
                {
                    return (SurveySettings.SettingFormatUnits);
                }
                return null;
            }
        }

        private SurveySettings SurveySettings
        {
            get
            {
                // Loaded once from the application's DataObject and reused on later reads, so a
                // settings object replaced afterwards is not picked up here.
                if (this.surveySettings == null)
                {
                    this.surveySettings = this.SurveyApplication.DataObject.SurveySettings;
                }
                return this.surveySettings;
            }
        }

        #endregion Private Properties

        #region Event Handler

        private void OnAddClicked(Object sender, RoutedEventArgs args)
        {
            try
            {
                if (GlobalSettingsUnitFormat.dataGridUnitFormat != null)
                {
                    AddUnitFormat dlg = new AddUnitFormat();
                    dlg.Owner = Window.GetWindow(this);
                    // Nothing happens unless the dialog returns true.
                    if (dlg.ShowDialog().Value)
                    {
                        // Duplicate check: if any listed format already has the chosen unit, a
                        // message is shown and the handler returns before anything is created.
                        foreach (SurveySettingFormatUnit item in SurveySettingFormatUnits)
                        {
                            if (item.Unit == dlg.Unit)
                            {
                                MessageBox.Show(Client.Properties.Resources.UnitFormatAlreadyExists, Client.Properties.Resources.UnitFormatAlreadyExistsTitle);
                                return;
                            }
                        }
                        // The new format is created against the application's connection, given
                        // the dialog's decimal format and saved on its own before it is added to
                        // the collection; a null result adds nothing.
                        SurveySettingFormatUnit newFormat = SurveySettingFormatUnit.Create(this.SurveyApplication.DataObject.TBConnection, dlg.Unit);
                        if (newFormat != null)
                        {
                            newFormat.DecimalFormat = dlg.DecimalFormat;
                            newFormat.Save();
                            SurveySettingFormatUnits.Add(newFormat);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnDeleteClicked(Object sender, RoutedEventArgs args)
        {
            try
            {
                // Runs only when at least one row is selected and the user answers Yes to the
                // confirmation.
                if ((GlobalSettingsUnitFormat.dataGridUnitFormat != null) &&
                    (GlobalSettingsUnitFormat.dataGridUnitFormat.SelectedRows.Count > 0) &&
                    (MessageBox.Show(Client.Properties.Resources.DeleteUnitFormatRows, Client.Properties.Resources.DeleteUnitFormatRowsTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes))
                {
                    foreach (System.Windows.Forms.DataGridViewRow row in GlobalSettingsUnitFormat.dataGridUnitFormat.SelectedRows)
                    {
                        // Rows whose bound item is null are skipped.
                        SurveySettingFormatUnit surveySettingFormatUnit = (SurveySettingFormatUnit)row.DataBoundItem;
                        if (surveySettingFormatUnit != null)
                        {
                            SurveySettingFormatUnits.Remove(surveySettingFormatUnit);
                        }
                    }
                    // Removals are persisted with a single save of the collection after the loop.
                    SurveySettingFormatUnits.Save();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void DataGridUnitFormat_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            try
            {
                // Remove any error from cell and row.
                System.Windows.Forms.DataGridViewCell cell = GlobalSettingsUnitFormat.dataGridUnitFormat.CurrentCell;
                // A cell's error is cleared only when the cell now holds a value, so a cell left
                // empty keeps its error; the row error below follows the same rule.
                if ((cell != null) && (cell.Value != null) && (!string.IsNullOrEmpty(cell.ErrorText)))
                {
                    cell.ErrorText = string.Empty;
                }
                System.Windows.Forms.DataGridViewRow row = GlobalSettingsUnitFormat.dataGridUnitFormat.CurrentRow;
                if ((row != null) && (cell != null) && (cell.Value != null) && (!string.IsNullOrEmpty(row.ErrorText)))
                {
                    row.ErrorText = string.Empty;
                }
                // Saving only when the collection reports a change avoids a write for edits that
                // changed nothing.
                if (SurveySettingFormatUnits.Modified)
                {
                    SurveySettingFormatUnits.Save();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        #endregion Event Handler
    }
}
