/*
 * Lists unit format settings in a grid with three columns: unit, decimal format and unit category.
 * Only the format column is editable. Its cell formatting handler shows MeasuringUnit and
 * MeasuringUnitType values as their default captions instead of enum names. Its data error handler
 * suppresses grid exceptions and marks the current row when a typed value overflows.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
   public class GlobalSettingsUnitFormatCtrl : System.Windows.Forms.UserControl
   {
      #region Constructor

      public GlobalSettingsUnitFormatCtrl()
      {
         InitializeComponent();

         this.dataGridUnitFormat.CellFormatting += new DataGridViewCellFormattingEventHandler(UnitDescription_CellFormatting);
         this.dataGridUnitFormat.DataError += new DataGridViewDataErrorEventHandler(DataGridUnitFormat_DataError);

         // With this off, only the three designer columns appear, each bound through its
         // DataPropertyName.
         this.dataGridUnitFormat.AutoGenerateColumns = false; //Because unit resource is not ready when AutoGenerateColumns is True
      }

      #endregion Constructor


      /// <summary>
      /// Cached Type objects that the formatting handler compares by exact type.
      /// </summary>
      private static readonly Type stringType = typeof(string);
      private static readonly Type measuringUnitType = typeof(MeasuringUnit);
      private static readonly Type measuringUnitTypeType = typeof(MeasuringUnitType);

      /// <summary>
      /// Only string display conversions of non-null values are rewritten, and any formatting
      /// already applied by another handler is left as it is. A MeasuringUnit cell shows
      /// UnitDefinitions' DefaultCaption for that unit, and a MeasuringUnitType cell shows
      /// UnitTypeDefinitions' caption. Any other value type passes through to default formatting.
      /// </summary>
      private void UnitDescription_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
      {
         if(e.FormattingApplied)
            return;

         if(e.Value == null || e.DesiredType != GlobalSettingsUnitFormatCtrl.stringType)
            return;

         Type valueType = e.Value.GetType();

         if(valueType == GlobalSettingsUnitFormatCtrl.measuringUnitType)
         {
            e.Value = UnitDefinitions.UnitDef((MeasuringUnit)e.Value).DefaultCaption;
            e.FormattingApplied = true;
         }
         else if(valueType == GlobalSettingsUnitFormatCtrl.measuringUnitTypeType)
         {
            e.Value = UnitTypeDefinitions.UnitTypeDef((MeasuringUnitType)e.Value).DefaultCaption;
            e.FormattingApplied = true;
         }
      }

      #region Component Designer generated code

     /// <summary>
     /// Every non-null exception is kept from being thrown. Only an OverflowException on an
     /// existing current row sets the row's ErrorText and cancels. Other errors are swallowed
     /// silently. This handler never clears ErrorText once it is set.
     /// </summary>
     private void DataGridUnitFormat_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
     {
        if(e.Exception == null)
           return;

        e.ThrowException = false;

        DataGridViewRow currentRow = this.dataGridUnitFormat.CurrentRow;
        if(currentRow != null && e.Exception is OverflowException)
        {
           currentRow.ErrorText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorFormatValueIsTooLargeSmall;
           e.Cancel = true;
        }


     }

     protected override void Dispose(bool disposing)
     {
        if(disposing)
        {
           if(components != null)
              components.Dispose();
        }
        base.Dispose(disposing);
     }

     /// <summary>
     /// Required method for Designer support - do not modify
     /// the contents of this method with the code editor.
     /// </summary>
     private void InitializeComponent()
     {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalSettingsUnitFormatCtrl));
        this.dataGridUnitFormat = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurvey();
        this.ColumnUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridUnitFormat)).BeginInit();
        this.SuspendLayout();
        // 
        // dataGridUnitFormat
        // 
        this.dataGridUnitFormat.AllowUserToOrderColumns = true;
        this.dataGridUnitFormat.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridUnitFormat.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnUnit,
            this.ColumnFormat,
            this.ColumnCategory});
        resources.ApplyResources(this.dataGridUnitFormat, "dataGridUnitFormat");
        this.dataGridUnitFormat.FidPropertyName = "FID";
        this.dataGridUnitFormat.Name = "dataGridUnitFormat";
        this.dataGridUnitFormat.RowTemplate.Selected = false;
        this.dataGridUnitFormat.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        // 
        // ColumnUnit
        // 
        this.ColumnUnit.DataPropertyName = "Unit";
        resources.ApplyResources(this.ColumnUnit, "ColumnUnit");
        this.ColumnUnit.Name = "ColumnUnit";
        this.ColumnUnit.ReadOnly = true;
        // 
        // ColumnFormat
        // 
        this.ColumnFormat.DataPropertyName = "DecimalFormat";
        resources.ApplyResources(this.ColumnFormat, "ColumnFormat");
        this.ColumnFormat.Name = "ColumnFormat";
        // 
        // ColumnCategory
        // 
        this.ColumnCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.ColumnCategory.DataPropertyName = "UnitType";
        resources.ApplyResources(this.ColumnCategory, "ColumnCategory");
        this.ColumnCategory.Name = "ColumnCategory";
        this.ColumnCategory.ReadOnly = true;
        // 
        // GlobalSettingsUnitFormatCtrl
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.dataGridUnitFormat);
        this.Name = "GlobalSettingsUnitFormatCtrl";
        ((System.ComponentModel.ISupportInitialize)(this.dataGridUnitFormat)).EndInit();
        this.ResumeLayout(false);

     }

     #endregion

     #region Data Member



     internal DataGridViewSurvey dataGridUnitFormat;
     private DataGridViewTextBoxColumn ColumnUnit;
     private DataGridViewTextBoxColumn ColumnFormat;
     private DataGridViewTextBoxColumn ColumnCategory;
     private IContainer components;

     #endregion Data Member
  }


}
