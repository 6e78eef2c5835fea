/*
 * A dialog where the user picks whether graphic generation uses a global spatial mask and, if it
 * does, which spatial operation to apply. The constructor fills a flow panel with one radio button
 * per operation: envelope intersection first, then the operations that AdvancedSettings reports
 * for the active document's connection. It then restores the saved MapSettings values through the
 * two public properties. Those properties read and write the choice through the radio buttons, and
 * each button's Tag identifies its operation. Save closes the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties;
using OSGeo.FDO.Filter;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{
    /// <summary>
    /// Summary description for AdvancedSettingsForm.
    /// </summary>
    public class AdvancedSettingsForm : System.Windows.Forms.Form, IAdvancedSettings
    {
        private readonly Autodesk.Map.IM.Forms.Application application;
        private IContainer components;

        private HashMap<System.Windows.Forms.Control, SpatialOperations> controlToSpatialOperation =
            new HashMap<System.Windows.Forms.Control, SpatialOperations>();

        private GroupBox gbxGlobalSpatialMask;
        private RadioButton rbnGlobalSpatialMask;
        private RadioButton rbnDefaultSpatialMask;
        private GroupBox gbxSpatialSettings;
        private Button btnSave;
        private Button btnHelp;
        private FlowLayoutPanel flowLayoutPanel;
        private TableLayoutPanel tableLayoutPanel;
        private Panel panel1;

        /// <summary>
        /// The error flag on Obsolete makes any call from code fail to compile, so only the forms
        /// designer uses this constructor; it builds the controls but loads no operations.
        /// </summary>
        [Obsolete( "Used for Designer only", true )]
        public AdvancedSettingsForm() {
            InitializeComponent();
        }
            
        /// <summary>
        /// Initialize a new instance of the <see cref="AdvancedSettingsForm"/> class.
        /// </summary>
        /// <param name="application">An instance of the application class.</param>
        /// <param name="settings">An instance of the <see cref="MapSettings"/> class.</param>
        /// <exception cref="ArgumentNullException">If the application is null.</exception>
        public AdvancedSettingsForm ([NotNull] Autodesk.Map.IM.Forms.Application application, MapSettings settings)
        {
            // The check runs before InitializeComponent, so a null application throws before any
            // controls are created.
            if (application == null) {
                throw new ArgumentNullException( "application" );
            }

            InitializeComponent();

            this.application = application;

            // This call must come after InitializeComponent, which creates flowLayoutPanel, and
            // after the field is set, because it reads application.Documents.Active.Connection.
            LoadSpatialOperations( settings );
        }

        public bool UseGlobalSpatialMask
        {
            get { return rbnGlobalSpatialMask.Checked; }
            // The setter checks one of the two radio buttons and enables the operation group only
            // for the global mask. Checking rbnDefaultSpatialMask also fires its CheckedChanged
            // handler, which sets the same Enabled value.
            set
            {
                if( value ) {
                    rbnGlobalSpatialMask.Checked = true;
                    gbxGlobalSpatialMask.Enabled = true;
                } else {
                    rbnDefaultSpatialMask.Checked = true;
                    gbxGlobalSpatialMask.Enabled = false;
                }
            }
        }

        public SpatialOperations SpatialOperation
        {
            get
            {
                RadioButton radioButton;

                // Controls that are not radio buttons fail the as-cast and are skipped; the Tag of
                // the first checked button is returned.
                foreach( Object control in flowLayoutPanel.Controls ) {
                    radioButton = control as RadioButton;

                    if( !ReferenceEquals( null, radioButton ) && radioButton.Checked ) {
                        return (SpatialOperations) radioButton.Tag;
                    }
                }

                // Envelope intersection always appears first in the list - this is the fallback value
                return SpatialOperations.SpatialOperations_EnvelopeIntersects;
            }
            // Radio buttons in one container uncheck each other, so checking the first button
            // whose Tag matches clears the previous choice. If no button matches, the current
            // selection stays as it is.
            set
            {
                RadioButton radioButton;

                foreach ( Object control in flowLayoutPanel.Controls )
                {
                    radioButton = control as RadioButton;

                    if( !ReferenceEquals( null, radioButton ) && (SpatialOperations) radioButton.Tag == value ) {
                        radioButton.Checked = true;
                        break;
                    }
                }

            }
        }

        private void rbnDefaultSpatialMask_CheckedChanged( Object sender, EventArgs e )
        {
            gbxGlobalSpatialMask.Enabled = !rbnDefaultSpatialMask.Checked;
        }

        private void LoadSpatialOperations( MapSettings settings )
        {
            // This button is created and checked first, so a valid selection exists even when the
            // saved setting is missing or unknown.
            RadioButton anyinteract = CreateRadioButton( SpatialOperations.SpatialOperations_EnvelopeIntersects );
            anyinteract.Checked = true; // Set this as the first selected item always.

            flowLayoutPanel.Controls.Add( anyinteract );

            foreach( SpatialOperations spatialOperation in AdvancedSettings.LoadSpatialOperations( application.Documents.Active.Connection ) ) {
                flowLayoutPanel.Controls.Add( CreateRadioButton( spatialOperation ) );
            }

            // The value goes through the property rather than the radio button, so the operation
            // group's Enabled state follows it.
            UseGlobalSpatialMask = settings.UseGlobalSpatialMask;
            String spatialOperationName = settings.SpatialOperations;

            // Enum.Parse throws on a null, empty or unknown name, and the empty catch then keeps
            // envelope intersection selected. For example, "SpatialOperations_EnvelopeIntersects"
            // parses and re-checks that button.
            try {
                SpatialOperation = (SpatialOperations) Enum.Parse( typeof( SpatialOperations ), spatialOperationName );
            } catch( System.Exception ) { }
        }

        /// <summary>
        /// The button's name is the enum name, and its Tag holds the enum value that the
        /// SpatialOperation property matches on.
        /// </summary>
        private RadioButton CreateRadioButton( SpatialOperations spatialOperations )
        {
            String operationName = spatialOperations.ToString();

            var rb = new RadioButton();
            rb.Name = operationName;
            rb.Tag = spatialOperations;
            rb.Text = GetSpatialButtonText( operationName );
            rb.Checked = false;
            rb.Width = 250;

            return rb;
        }

        /// <summary>
        /// Looks up localized text keyed by the enum name. Without a resource it drops everything
        /// up to the first underscore, so "SpatialOperations_EnvelopeIntersects" becomes
        /// "EnvelopeIntersects". A name with no underscore gives IndexOf -1, then start 0, so the
        /// name is kept whole.
        /// </summary>
        private string GetSpatialButtonText( string operationName )
        {
            var buttonText = Resources.ResourceManager.GetString( operationName, Resources.Culture );
            return ( buttonText ?? operationName.Substring( operationName.IndexOf( '_' ) + 1 ) );
        }

        private void btnHelp_Click( object sender, EventArgs e )
        {
            application.ShowHelp( Resources.Help_GGAdvancedSettingsForm );
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing ) {
                if( components != null ) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedSettingsForm));
            this.gbxGlobalSpatialMask = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rbnGlobalSpatialMask = new System.Windows.Forms.RadioButton();
            this.rbnDefaultSpatialMask = new System.Windows.Forms.RadioButton();
            this.gbxSpatialSettings = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbxGlobalSpatialMask.SuspendLayout();
            this.gbxSpatialSettings.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxGlobalSpatialMask
            // 
            resources.ApplyResources(this.gbxGlobalSpatialMask, "gbxGlobalSpatialMask");
            this.gbxGlobalSpatialMask.Controls.Add(this.flowLayoutPanel);
            this.gbxGlobalSpatialMask.Name = "gbxGlobalSpatialMask";
            this.gbxGlobalSpatialMask.TabStop = false;
            // 
            // flowLayoutPanel
            // 
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // rbnGlobalSpatialMask
            // 
            resources.ApplyResources(this.rbnGlobalSpatialMask, "rbnGlobalSpatialMask");
            this.rbnGlobalSpatialMask.Name = "rbnGlobalSpatialMask";
            // 
            // rbnDefaultSpatialMask
            // 
            resources.ApplyResources(this.rbnDefaultSpatialMask, "rbnDefaultSpatialMask");
            this.rbnDefaultSpatialMask.Checked = true;
            this.rbnDefaultSpatialMask.Name = "rbnDefaultSpatialMask";
            this.rbnDefaultSpatialMask.TabStop = true;
            this.rbnDefaultSpatialMask.CheckedChanged += new System.EventHandler(this.rbnDefaultSpatialMask_CheckedChanged);
            // 
            // gbxSpatialSettings
            // 
            resources.ApplyResources(this.gbxSpatialSettings, "gbxSpatialSettings");
            this.gbxSpatialSettings.Controls.Add(this.rbnGlobalSpatialMask);
            this.gbxSpatialSettings.Controls.Add(this.rbnDefaultSpatialMask);
            this.gbxSpatialSettings.Controls.Add(this.gbxGlobalSpatialMask);
            this.gbxSpatialSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbxSpatialSettings.Name = "gbxSpatialSettings";
            this.gbxSpatialSettings.TabStop = false;
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Name = "btnSave";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.gbxSpatialSettings, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnHelp);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // AdvancedSettingsForm
            // 
            this.AcceptButton = this.btnSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.gbxGlobalSpatialMask.ResumeLayout(false);
            this.gbxGlobalSpatialMask.PerformLayout();
            this.gbxSpatialSettings.ResumeLayout(false);
            this.gbxSpatialSettings.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
