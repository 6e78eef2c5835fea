/*
 * Shows coordinate distribution entries in a customised survey grid and highlights cells whose
 * entry has a missing value or is out of tolerance. At construction the designer builds the
 * sixteen bound columns. Outside design mode, SetupSurveyCustomDataGridView then loads the grid
 * setting for distribute-coordinate data from the shared SurveyApplication, fills in tooltips,
 * length units and highlight checks, and assigns the setting to the grid. Every registered
 * highlight check calls back into CheckHighlight. That method reads the row's SurveyDistribution
 * from the SurveyDistributions collection set through DataSource.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
   public class DistributeCoordinateCtrl : System.Windows.Forms.UserControl
	{
     #region Constructor
     public DistributeCoordinateCtrl()
     {
        InitializeComponent();

        // Setup is skipped in the designer, so design-time rendering never reaches the application
        // singleton or its data layer.
        if(Autodesk.Map.IM.Forms.WpfControls.UIHelper.IsInDesignModeStatic)
          return;

        SetupSurveyCustomDataGridView();
     }
     #endregion

     #region Public Methods

     /// <summary>
     /// Refreshes only the inner grid; base.Refresh is not called, so other child controls are not
     /// invalidated through this override.
     /// </summary>
     public override void Refresh()
     {
           this.dataGridDistributeCoordinate.Refresh();
     }

     public object DataSource
     {
        get {return this.dataGridDistributeCoordinate.DataSource;}
        // After the new source is bound, ResumeBinding is called on the grid's binding manager so
        // a manager left suspended still shows the new rows.
        set 
        {
           this.dataGridDistributeCoordinate.DataSource = value;
           this.BindingContext[this.dataGridDistributeCoordinate].ResumeBinding();
        }
     }

     #endregion

     #region Private Functions
		 /// <summary>
		 /// Called once from the constructor, after InitializeComponent has created the columns,
		 /// because it reads their Index values.
		 /// </summary>
		 private void SetupSurveyCustomDataGridView()
		 {
        SurveyApplication surveyApp = Utils.WeakSingleton<SurveyApplication>.Instance;
        // The local shadows the grid field of the same name; from here on, unqualified uses refer
        // to the setting object and this-qualified uses refer to the grid.
        API.DataLayer.CustomGridSetting.DataGridCustomSetting dataGridDistributeCoordinate = surveyApp.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(API.DataLayer.CustomGridSetting.ValueLists.DataSourceType.DistributeCoordinates, this.dataGridDistributeCoordinate);

        dataGridDistributeCoordinate.ToolTipText[this.ColumnEasting.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.EastCoordinateColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnNorthing.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.NorthCoordinateColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnH.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.HeightColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnEMA.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.EMAColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnEMH.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.EMHColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnNA.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.NAColumn;
        dataGridDistributeCoordinate.ToolTipText[this.ColumnNH.Index] = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.NHColumn;

        // All seven numeric columns, including the tolerance columns, are tagged as length values.
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnEasting.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnNorthing.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;  
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnH.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnEMA.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnEMH.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnNA.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;
        dataGridDistributeCoordinate.ColumnUnitType[this.ColumnNH.Index] = API.DataLayer.CustomGridSetting.GridColumnUnitType.Length;


        // Identifier passes Gray in the other colour slot and null for CornflowerBlue, so its
        // highlight is styled differently from the six blue-highlighted columns below.
        this.ColumnIdentifier.SetHighlightCheck(DistributionColum.Identifier, null, Color.Gray, this.CheckHighlight);

        // Each enum value given here comes back as e.ColumnEnum in CheckHighlight, where it picks
        // the rule for that column.
        this.ColumnDocument.SetHighlightCheck(DistributionColum.Document, Color.CornflowerBlue, null, this.CheckHighlight);
        this.ColumnFeatureClass.SetHighlightCheck(DistributionColum.FeatureClass, Color.CornflowerBlue, null, this.CheckHighlight);

        this.ColumnEMA.SetHighlightCheck(DistributionColum.ToleranceAccuracyPosition, Color.CornflowerBlue, null, this.CheckHighlight);
        this.ColumnEMH.SetHighlightCheck(DistributionColum.ToleranceAccuracyHeight, Color.CornflowerBlue, null, this.CheckHighlight);
        this.ColumnNA.SetHighlightCheck(DistributionColum.ToleranceReliabilityPosition, Color.CornflowerBlue, null, this.CheckHighlight);
        this.ColumnNH.SetHighlightCheck(DistributionColum.ToleranceReliabilityHeight, Color.CornflowerBlue, null, this.CheckHighlight);


        // The grid receives the setting only after the tooltips, unit types and highlight checks
        // have been filled in.
        this.dataGridDistributeCoordinate.DataGridCustomSetting = dataGridDistributeCoordinate;

       }

     /// <summary>
     /// These values link the highlight columns to their rules in CheckHighlight. A new value needs
     /// both a SetHighlightCheck call and a case in that switch, or it falls through to default and
     /// is never highlighted.
     /// </summary>
     internal enum DistributionColum
     {
        Identifier,
        Document,
        FeatureClass,
        ToleranceAccuracyPosition,
        ToleranceAccuracyHeight,
        ToleranceReliabilityPosition,
        ToleranceReliabilityHeight,
     }
     /// <summary>
     /// Sets EnableHighlight to true when the rule for the column fails. For example, a row whose
     /// Document is empty or null gets a highlighted Document cell, and one with a value does not.
     /// Early returns leave EnableHighlight unchanged.
     /// </summary>
     public void CheckHighlight(object sender, DataGridHighlightEventArgs e)
     {
        // A negative row index is rejected before it is used as an index into the collection.
        if(this.dataGridDistributeCoordinate == null || e.Row < 0)
           return;

        // Any source that is not a SurveyDistributions collection, including null, disables every
        // highlight rule.
        SurveyDistributions distributions = this.dataGridDistributeCoordinate.DataSource as SurveyDistributions;

        if(distributions == null)
           return;


        // e.Row is used directly as the collection index.
        SurveyDistribution distribution = distributions[e.Row];

        switch ((DistributionColum)e.ColumnEnum)
        {
           case DistributionColum.Identifier:
              {
                 // The Identifier cell is greyed when the entry does not use its identifier.
                 e.EnableHighlight = !distribution.UseIdentifier;
                 break;
              }
          case DistributionColum.Document:
              {
                 e.EnableHighlight = string.IsNullOrEmpty(distribution.Document);
                 break;
              }
           case DistributionColum.FeatureClass:
              {
                 e.EnableHighlight = string.IsNullOrEmpty(distribution.FeatureClassName);
                 break;
              }
           case DistributionColum.ToleranceAccuracyPosition:
              {
                 // The four tolerance cases highlight a cell when the matching IsInTolerance flag
                 // is false.
                 e.EnableHighlight = !distribution.IsInToleranceAccuracyPosition;
                 break;
              }
           case DistributionColum.ToleranceAccuracyHeight:
              {
                 e.EnableHighlight = !distribution.IsInToleranceAccuracyHeight;
                 break;
              }
           case DistributionColum.ToleranceReliabilityPosition:
              {
                 e.EnableHighlight = !distribution.IsInToleranceReliabilityPosition;
                 break;
              }
           case DistributionColum.ToleranceReliabilityHeight:
              {
                 e.EnableHighlight = !distribution.IsInToleranceReliabilityHeight;
                 break;
              }
           default:
              break;
        }



                
     }


		 #endregion

     #region Component Designer generated code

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistributeCoordinateCtrl));
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
        this.dataGridDistributeCoordinate = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
        this.ColumnDistribute = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.ColumnPlanimetry = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.ColumnHeight = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.ColumnIdentifier = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnDocument = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnFeatureClass = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnNew = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.ColumnDistributed = new System.Windows.Forms.DataGridViewCheckBoxColumn();
        this.ColumnEasting = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnNorthing = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnH = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.ColumnEMA = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnEMH = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnNA = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        this.ColumnNH = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridDistributeCoordinate)).BeginInit();
        this.SuspendLayout();
        // 
        // dataGridDistributeCoordinate
        // 
        this.dataGridDistributeCoordinate.AllowUserToAddRows = false;
        this.dataGridDistributeCoordinate.AllowUserToDeleteRows = false;
        this.dataGridDistributeCoordinate.AllowUserToOrderColumns = true;
        this.dataGridDistributeCoordinate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridDistributeCoordinate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnDistribute,
            this.ColumnPlanimetry,
            this.ColumnHeight,
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnDocument,
            this.ColumnFeatureClass,
            this.ColumnNew,
            this.ColumnDistributed,
            this.ColumnEasting,
            this.ColumnNorthing,
            this.ColumnH,
            this.ColumnEMA,
            this.ColumnEMH,
            this.ColumnNA,
            this.ColumnNH});
        resources.ApplyResources(this.dataGridDistributeCoordinate, "dataGridDistributeCoordinate");
        this.dataGridDistributeCoordinate.FidPropertyName = "FID";
        this.dataGridDistributeCoordinate.Name = "dataGridDistributeCoordinate";
        this.dataGridDistributeCoordinate.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        // 
        // ColumnDistribute
        // 
        this.ColumnDistribute.DataPropertyName = "Distribute";
        this.ColumnDistribute.Frozen = true;
        resources.ApplyResources(this.ColumnDistribute, "ColumnDistribute");
        this.ColumnDistribute.Name = "ColumnDistribute";
        this.ColumnDistribute.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnPlanimetry
        // 
        this.ColumnPlanimetry.DataPropertyName = "DistributePlani";
        this.ColumnPlanimetry.Frozen = true;
        resources.ApplyResources(this.ColumnPlanimetry, "ColumnPlanimetry");
        this.ColumnPlanimetry.Name = "ColumnPlanimetry";
        this.ColumnPlanimetry.ReadOnly = true;
        this.ColumnPlanimetry.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnHeight
        // 
        this.ColumnHeight.DataPropertyName = "DistributeHeight";
        this.ColumnHeight.Frozen = true;
        resources.ApplyResources(this.ColumnHeight, "ColumnHeight");
        this.ColumnHeight.Name = "ColumnHeight";
        this.ColumnHeight.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnIdentifier
        // 
        this.ColumnIdentifier.DataPropertyName = "Identifier";
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        this.ColumnIdentifier.DefaultCellStyle = dataGridViewCellStyle1;
        this.ColumnIdentifier.DividerWidth = 3;
        this.ColumnIdentifier.Frozen = true;
        resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
        this.ColumnIdentifier.Name = "ColumnIdentifier";
        this.ColumnIdentifier.ReadOnly = true;
        this.ColumnIdentifier.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnFieldCode
        // 
        this.ColumnFieldCode.DataPropertyName = "FieldCode";
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        this.ColumnFieldCode.DefaultCellStyle = dataGridViewCellStyle2;
        resources.ApplyResources(this.ColumnFieldCode, "ColumnFieldCode");
        this.ColumnFieldCode.Name = "ColumnFieldCode";
        this.ColumnFieldCode.ReadOnly = true;
        // 
        // ColumnDocument
        // 
        this.ColumnDocument.DataPropertyName = "Document";
        resources.ApplyResources(this.ColumnDocument, "ColumnDocument");
        this.ColumnDocument.Name = "ColumnDocument";
        this.ColumnDocument.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnFeatureClass
        // 
        this.ColumnFeatureClass.DataPropertyName = "FeatureClassName";
        resources.ApplyResources(this.ColumnFeatureClass, "ColumnFeatureClass");
        this.ColumnFeatureClass.Name = "ColumnFeatureClass";
        this.ColumnFeatureClass.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnNew
        // 
        this.ColumnNew.DataPropertyName = "IsNew";
        resources.ApplyResources(this.ColumnNew, "ColumnNew");
        this.ColumnNew.Name = "ColumnNew";
        this.ColumnNew.ReadOnly = true;
        this.ColumnNew.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnDistributed
        // 
        this.ColumnDistributed.DataPropertyName = "IsDistributed";
        this.ColumnDistributed.DividerWidth = 3;
        resources.ApplyResources(this.ColumnDistributed, "ColumnDistributed");
        this.ColumnDistributed.Name = "ColumnDistributed";
        this.ColumnDistributed.ReadOnly = true;
        this.ColumnDistributed.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnEasting
        // 
        this.ColumnEasting.DataPropertyName = "E";
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle3.Format = "N3";
        dataGridViewCellStyle3.NullValue = null;
        this.ColumnEasting.DefaultCellStyle = dataGridViewCellStyle3;
        resources.ApplyResources(this.ColumnEasting, "ColumnEasting");
        this.ColumnEasting.Name = "ColumnEasting";
        this.ColumnEasting.ReadOnly = true;
        // 
        // ColumnNorthing
        // 
        this.ColumnNorthing.DataPropertyName = "N";
        dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle4.Format = "N3";
        dataGridViewCellStyle4.NullValue = null;
        this.ColumnNorthing.DefaultCellStyle = dataGridViewCellStyle4;
        resources.ApplyResources(this.ColumnNorthing, "ColumnNorthing");
        this.ColumnNorthing.Name = "ColumnNorthing";
        this.ColumnNorthing.ReadOnly = true;
        // 
        // ColumnH
        // 
        this.ColumnH.DataPropertyName = "H";
        dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle5.Format = "N3";
        this.ColumnH.DefaultCellStyle = dataGridViewCellStyle5;
        this.ColumnH.DividerWidth = 3;
        resources.ApplyResources(this.ColumnH, "ColumnH");
        this.ColumnH.Name = "ColumnH";
        this.ColumnH.ReadOnly = true;
        // 
        // ColumnEMA
        // 
        this.ColumnEMA.DataPropertyName = "EMA";
        dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle6.Format = "N3";
        this.ColumnEMA.DefaultCellStyle = dataGridViewCellStyle6;
        resources.ApplyResources(this.ColumnEMA, "ColumnEMA");
        this.ColumnEMA.Name = "ColumnEMA";
        this.ColumnEMA.ReadOnly = true;
        this.ColumnEMA.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnEMH
        // 
        this.ColumnEMH.DataPropertyName = "EMH";
        dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle7.Format = "N3";
        this.ColumnEMH.DefaultCellStyle = dataGridViewCellStyle7;
        resources.ApplyResources(this.ColumnEMH, "ColumnEMH");
        this.ColumnEMH.Name = "ColumnEMH";
        this.ColumnEMH.ReadOnly = true;
        this.ColumnEMH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnNA
        // 
        this.ColumnNA.DataPropertyName = "NA";
        dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle8.Format = "N3";
        this.ColumnNA.DefaultCellStyle = dataGridViewCellStyle8;
        resources.ApplyResources(this.ColumnNA, "ColumnNA");
        this.ColumnNA.Name = "ColumnNA";
        this.ColumnNA.ReadOnly = true;
        this.ColumnNA.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // ColumnNH
        // 
        this.ColumnNH.DataPropertyName = "NH";
        dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle9.Format = "N3";
        this.ColumnNH.DefaultCellStyle = dataGridViewCellStyle9;
        resources.ApplyResources(this.ColumnNH, "ColumnNH");
        this.ColumnNH.Name = "ColumnNH";
        this.ColumnNH.ReadOnly = true;
        this.ColumnNH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
        // 
        // DistributeCoordinateCtrl
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.dataGridDistributeCoordinate);
        this.Name = "DistributeCoordinateCtrl";
        ((System.ComponentModel.ISupportInitialize)(this.dataGridDistributeCoordinate)).EndInit();
        this.ResumeLayout(false);

     }

     #endregion

     #region DataMembers

     /// <summary>
     /// Internal rather than private, so code elsewhere in the assembly can reach the grid.
     /// </summary>
     internal Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom dataGridDistributeCoordinate;
     private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnDistribute;
     private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnPlanimetry;
     private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnHeight;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnIdentifier;
     private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFieldCode;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnDocument;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnFeatureClass;
     private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnNew;
     private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnDistributed;
     private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEasting;
     private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorthing;
     private System.Windows.Forms.DataGridViewTextBoxColumn ColumnH;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnEMA;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnEMH;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnNA;
     private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewHighlightTextColumn ColumnNH;
     private IContainer components;

     #endregion DataMembers


  }

}
