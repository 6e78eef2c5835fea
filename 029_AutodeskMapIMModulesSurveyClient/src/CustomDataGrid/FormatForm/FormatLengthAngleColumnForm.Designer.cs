namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Autodesk.Map.IM.Modules.Survey.API;
    using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
    using Autodesk.Map.IM.Modules.Survey.Client;
    using Autodesk.Map.IM.Modules.Survey.Client.Properties;
    using Autodesk.Map.IM.Modules.Survey.Client.Utils;

    /// <summary>
    /// This class represents FormatLengthAngleColumnForm.
    /// </summary>
    public class FormatLengthAngleColumnForm : Form, IFormatColumnForm
    {
        /// <summary>
        /// The current Data Grid Custom column setting
        /// </summary>
        private DataGridCustomColumnSetting gridColumnSetting;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Button buttonHelp;
        private Label labelDefine;
        private GroupBox groupBoxNumber;
        private NumericUpDown numericUpDownDecimal;
        private Label labelNumberDecimal;
        private GroupBox groupBoxWidth;
        private Label labelPixel;
        private Label labelWidth;
        private NumericUpDown numericUpDownWidth;
        private Button buttonCancel;
        private Button buttonOk;
        private ComboBox comboBoxUnitAngle;
        private Label labelUnitAngle;
        private ComboBox comboBoxUnitLength;
        private Label labelUnitLength;
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FormatLengthAngleColumnForm class.
        /// </summary>
        public FormatLengthAngleColumnForm()
        {
            this.InitializeComponent();

            this.comboBoxUnitLength.DataSource = new TranslatedSurveyDistanceUnit();
            this.comboBoxUnitLength.ValueMember = "EnumObject";
            this.comboBoxUnitLength.DisplayMember = "Name";
        
            this.comboBoxUnitAngle.DataSource = new TranslatedSurveyAngleUnit();
            this.comboBoxUnitAngle.ValueMember = "EnumObject";
            this.comboBoxUnitAngle.DisplayMember = "Name";
        }

        #endregion 


        #region Public Properties

        /// <summary>
        /// Gets or sets ColumnSetting.
        /// </summary>
        public DataGridCustomColumnSetting ColumnSetting
        {
            get
            {
                this.gridColumnSetting.Width = Convert.ToInt32(this.numericUpDownWidth.Value);
                this.gridColumnSetting.DecimalPlaces = Convert.ToInt32(this.numericUpDownDecimal.Value);

                if (this.comboBoxUnitLength.SelectedValue != null)
                {
                    this.gridColumnSetting.UnitLength = 
                        (Data.UnitSupport.MeasuringUnit)this.comboBoxUnitLength.SelectedValue;
                }

                if (this.comboBoxUnitAngle.SelectedValue != null)
                {
                    this.gridColumnSetting.UnitAngle = 
                        (Data.UnitSupport.MeasuringUnit)this.comboBoxUnitAngle.SelectedValue;
                }

                return this.gridColumnSetting;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                this.gridColumnSetting = value;
                this.numericUpDownDecimal.Value = Convert.ToDecimal(value.DecimalPlaces);
                this.comboBoxUnitLength.DataBindings.Clear();
                this.comboBoxUnitLength.DataBindings.Add(
                    "SelectedValue", this.gridColumnSetting, "UnitLength");
                this.comboBoxUnitAngle.DataBindings.Clear();
                this.comboBoxUnitAngle.DataBindings.Add(
                    "SelectedValue", this.gridColumnSetting, "UnitAngle");
            }
        }

        /// <summary>
        /// Sets CurrentWidth.
        /// </summary>
        public int CurrentWidth
        {
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                decimal newValue = Convert.ToDecimal(value);
                if (this.numericUpDownWidth.Minimum > newValue)
                {
                    newValue = this.numericUpDownWidth.Minimum;
                }

                if (this.numericUpDownWidth.Maximum < newValue)
                {
                    newValue = this.numericUpDownWidth.Maximum;
                }

                this.numericUpDownWidth.Value = newValue;
            }
        }
        
        #endregion

        #region Event Handlers


        /// <summary>
        /// Help button clicked event handler.
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Data pertaining to the event</param>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Resources.Help_SurveyDataGridFormat);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        

        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases the unmanaged resources used by the Component and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">Disposes managed resources if true; Does not dispose managed resources if false</param>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Private Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormatLengthAngleColumnForm));
            this.buttonHelp = new Button();
            this.labelDefine = new Label();
            this.groupBoxNumber = new GroupBox();
            this.comboBoxUnitAngle = new ComboBox();
            this.numericUpDownDecimal = new NumericUpDown();
            this.comboBoxUnitLength = new ComboBox();
            this.labelUnitAngle = new Label();
            this.labelUnitLength = new Label();
            this.labelNumberDecimal = new Label();
            this.groupBoxWidth = new GroupBox();
            this.numericUpDownWidth = new NumericUpDown();
            this.labelPixel = new Label();
            this.labelWidth = new Label();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.groupBoxNumber.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownDecimal).BeginInit();
            this.groupBoxWidth.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownWidth).BeginInit();
            this.SuspendLayout();
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
            // 
            // labelDefine
            // 
            resources.ApplyResources(this.labelDefine, "labelDefine");
            this.labelDefine.Name = "labelDefine";
            // 
            // groupBoxNumber
            // 
            resources.ApplyResources(this.groupBoxNumber, "groupBoxNumber");
            this.groupBoxNumber.Controls.Add(this.comboBoxUnitAngle);
            this.groupBoxNumber.Controls.Add(this.numericUpDownDecimal);
            this.groupBoxNumber.Controls.Add(this.comboBoxUnitLength);
            this.groupBoxNumber.Controls.Add(this.labelUnitAngle);
            this.groupBoxNumber.Controls.Add(this.labelUnitLength);
            this.groupBoxNumber.Controls.Add(this.labelNumberDecimal);
            this.groupBoxNumber.Name = "groupBoxNumber";
            this.groupBoxNumber.TabStop = false;
            // 
            // comboBoxUnitAngle
            // 
            resources.ApplyResources(this.comboBoxUnitAngle, "comboBoxUnitAngle");
            this.comboBoxUnitAngle.Name = "comboBoxUnitAngle";
            // 
            // numericUpDownDecimal
            // 
            resources.ApplyResources(this.numericUpDownDecimal, "numericUpDownDecimal");
            this.numericUpDownDecimal.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDownDecimal.Name = "numericUpDownDecimal";
            this.numericUpDownDecimal.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // comboBoxUnitLength
            // 
            resources.ApplyResources(this.comboBoxUnitLength, "comboBoxUnitLength");
            this.comboBoxUnitLength.Name = "comboBoxUnitLength";
            // 
            // labelUnitAngle
            // 
            resources.ApplyResources(this.labelUnitAngle, "labelUnitAngle");
            this.labelUnitAngle.Name = "labelUnitAngle";
            // 
            // labelUnitLength
            // 
            resources.ApplyResources(this.labelUnitLength, "labelUnitLength");
            this.labelUnitLength.Name = "labelUnitLength";
            // 
            // labelNumberDecimal
            // 
            resources.ApplyResources(this.labelNumberDecimal, "labelNumberDecimal");
            this.labelNumberDecimal.Name = "labelNumberDecimal";
            // 
            // groupBoxWidth
            // 
            resources.ApplyResources(this.groupBoxWidth, "groupBoxWidth");
            this.groupBoxWidth.Controls.Add(this.numericUpDownWidth);
            this.groupBoxWidth.Controls.Add(this.labelPixel);
            this.groupBoxWidth.Controls.Add(this.labelWidth);
            this.groupBoxWidth.Name = "groupBoxWidth";
            this.groupBoxWidth.TabStop = false;
            // 
            // numericUpDownWidth
            // 
            resources.ApplyResources(this.numericUpDownWidth, "numericUpDownWidth");
            this.numericUpDownWidth.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
            this.numericUpDownWidth.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // labelPixel
            // 
            resources.ApplyResources(this.labelPixel, "labelPixel");
            this.labelPixel.Name = "labelPixel";
            // 
            // labelWidth
            // 
            resources.ApplyResources(this.labelWidth, "labelWidth");
            this.labelWidth.Name = "labelWidth";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // FormatLengthAngleColumnForm
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.labelDefine);
            this.Controls.Add(this.groupBoxNumber);
            this.Controls.Add(this.groupBoxWidth);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormatLengthAngleColumnForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBoxNumber.ResumeLayout(false);
            this.groupBoxNumber.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDecimal)).EndInit();
            this.groupBoxWidth.ResumeLayout(false);
            this.groupBoxWidth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion

        #region IFormatColumnForm Members

        /// <summary>
        /// DIsplays the form represented by the FormatLengthAngleColumnForm class
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window that represents the top-level window that will own this form</param>
        void IFormatColumnForm.Show(IWin32Window owner)
        {
            this.Show(owner);
        }

        /// <summary>
        /// Displays the FormatLengthAngleColumnForm class as a modal dialog with no window.
        /// </summary>
        /// <returns>One of the System.Windows.Forms.DialogResult values</returns>
        DialogResult IFormatColumnForm.ShowDialog()
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// Shows the form as a modal dialog box with the specified owner
        /// </summary>
        /// <param name="owner">Any object that implements System.Windows.Forms.IWin32Window that represents the top-level window that will own this form</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values</returns>
        DialogResult IFormatColumnForm.ShowDialog(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        #endregion
    }
}
