/*
 * A dialog that chooses between an SDO filter and SDO relate query. With relate, it also chooses
 * between the default mask and a global spatial mask picked from ten radio buttons. The
 * constructor maps mask flags to buttons, restores the saved MapSettings, disables five masks on
 * SQLite connections and then sets which controls are enabled. UpdateFormControlStates runs again
 * from the relate and global-mask check handlers. Callers read the result as a mask string or as
 * SpatialMaskBits. Closing is cancelled with a warning while the global mask is chosen and no mask
 * button is checked.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.CommandRegistry.API;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{
	/// <summary>
	/// Summary description for GGAdvancedSettingsForm.
	/// </summary>
    [Obsolete( "This was an Oracle specific form which was replaced with AdvancedSettingsForm", false )]
	public class GGAdvancedSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rbnUseSDOFilter;
		private System.Windows.Forms.RadioButton rbnUseSDORelate;
		private System.Windows.Forms.Button btnSave;
		private System.ComponentModel.Container components = null;
        private RadioButton rbnGlobalSpatialMask;
        private RadioButton rbnDefaultSpatialMask;
        private GroupBox gbxSpatialSettings;
        private Panel pnlSDOFilter;
        private Button btnHelp;
        private GroupBox gbxGlobalSpatialMask;
        private RadioButton rbnMaskContains;
        private RadioButton rbnMaskEqual;
        private RadioButton rbnMaskOverlapByIntersect;
        private RadioButton rbnMaskOverlapByDisjoint;
        private RadioButton rbnMaskTouch;
        private RadioButton rbnMaskCoveredBy;
        private RadioButton rbnMaskInside;
        private RadioButton rbnMaskAnyInteract;
        private RadioButton rbnMaskOn;
        private RadioButton rbnMaskCovers;
		private Autodesk.Map.IM.Forms.Application application;

        /// <summary>
        /// Maps each single mask flag to its radio button. The constructor uses it to find the
        /// button that matches the saved mask.
        /// </summary>
        private Dictionary<SpatialMaskBits, System.Windows.Forms.Control> MaskToControl = new Dictionary<SpatialMaskBits, System.Windows.Forms.Control>();
        
        public GGAdvancedSettingsForm( Autodesk.Map.IM.Forms.Application application, MapSettings settings )
        {
			// Required for Windows Forms Designer support
			//
			InitializeComponent();
            // This must run after InitializeComponent, because it stores the button references
            // created there.
            InitializeSpatialMaskControls( gbxGlobalSpatialMask );
			
			this.application = application;


            bool IsSQLite;
            // SQLite is detected by an exact, case-sensitive comparison of the connection's
            // DatabaseType with "SQLite".
            if (string.Equals(((Connection)application.Connection).Identifier.DatabaseType, "SQLite"))
            {
                IsSQLite = true;
            }
            else
            {
                IsSQLite = false;
            } 
            

            if (IsSQLite)
            {
                // On SQLite the Contains, CoveredBy, Covers, Equal and On masks cannot be chosen.
                rbnMaskContains.Enabled = rbnMaskCoveredBy.Enabled = rbnMaskCovers.Enabled = rbnMaskEqual.Enabled = rbnMaskOn.Enabled = false;
            }

            // The assignment sets the relate button from the saved value and tests that same
            // value. Filter mode checks the filter button, relate with a global mask restores the
            // mask, and otherwise the default mask is checked.
            if (!(rbnUseSDORelate.Checked = settings.UseSdoRelate))
            {
                rbnUseSDOFilter.Checked = true;
            }
            else if (rbnGlobalSpatialMask.Checked = settings.UseGlobalSpatialMask)
            {
                SpatialMaskBits globalSpatialMask = settings.GlobalSpatialMask;
                // Enum.GetValues returns values in ascending order and the loop stops at the first
                // match. If the saved mask holds several flags, only the lowest-valued flag that
                // has a button is checked. The ContainsKey test skips values with no mapped
                // button.
                foreach (SpatialMaskBits maskBits in Enum.GetValues(typeof(SpatialMaskBits)))
                {
                    if ((globalSpatialMask & maskBits) > 0 && MaskToControl.ContainsKey(maskBits))
                    {
                        System.Windows.Forms.Control maskBitButton = MaskToControl[maskBits];
                        if (maskBitButton != null)
                        {
                            ((RadioButton)maskBitButton).Checked = true;
                            break;
                        }
                    }
                }

                // A restored mask that SQLite cannot use is replaced by AnyInteract, so no
                // disabled button stays checked.
                if (IsSQLite)
                {
                    if (rbnMaskContains.Checked || rbnMaskCoveredBy.Checked || rbnMaskCovers.Checked || rbnMaskEqual.Checked || rbnMaskOn.Checked)
                    {
                        rbnMaskAnyInteract.Checked = true;
                    }
                }
            }
            else
            {
                rbnDefaultSpatialMask.Checked = true;
            }

            // The saved values are restored before this call, so the enabled states match them.
            UpdateFormControlStates();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GGAdvancedSettingsForm));
            this.gbxGlobalSpatialMask = new System.Windows.Forms.GroupBox();
            this.rbnMaskOn = new System.Windows.Forms.RadioButton();
            this.rbnMaskCovers = new System.Windows.Forms.RadioButton();
            this.rbnMaskContains = new System.Windows.Forms.RadioButton();
            this.rbnMaskEqual = new System.Windows.Forms.RadioButton();
            this.rbnMaskOverlapByIntersect = new System.Windows.Forms.RadioButton();
            this.rbnMaskOverlapByDisjoint = new System.Windows.Forms.RadioButton();
            this.rbnMaskTouch = new System.Windows.Forms.RadioButton();
            this.rbnMaskCoveredBy = new System.Windows.Forms.RadioButton();
            this.rbnMaskInside = new System.Windows.Forms.RadioButton();
            this.rbnMaskAnyInteract = new System.Windows.Forms.RadioButton();
            this.rbnUseSDOFilter = new System.Windows.Forms.RadioButton();
            this.rbnUseSDORelate = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.gbxSpatialSettings = new System.Windows.Forms.GroupBox();
            this.rbnGlobalSpatialMask = new System.Windows.Forms.RadioButton();
            this.pnlSDOFilter = new System.Windows.Forms.Panel();
            this.rbnDefaultSpatialMask = new System.Windows.Forms.RadioButton();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbxGlobalSpatialMask.SuspendLayout();
            this.gbxSpatialSettings.SuspendLayout();
            this.pnlSDOFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxGlobalSpatialMask
            // 
            resources.ApplyResources(this.gbxGlobalSpatialMask, "gbxGlobalSpatialMask");
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskOn);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskCovers);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskContains);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskEqual);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskOverlapByIntersect);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskOverlapByDisjoint);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskTouch);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskCoveredBy);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskInside);
            this.gbxGlobalSpatialMask.Controls.Add(this.rbnMaskAnyInteract);
            this.gbxGlobalSpatialMask.Name = "gbxGlobalSpatialMask";
            this.gbxGlobalSpatialMask.TabStop = false;
            // 
            // rbnMaskOn
            // 
            resources.ApplyResources(this.rbnMaskOn, "rbnMaskOn");
            this.rbnMaskOn.Name = "rbnMaskOn";
            this.rbnMaskOn.UseVisualStyleBackColor = true;
            // 
            // rbnMaskCovers
            // 
            resources.ApplyResources(this.rbnMaskCovers, "rbnMaskCovers");
            this.rbnMaskCovers.Name = "rbnMaskCovers";
            this.rbnMaskCovers.UseVisualStyleBackColor = true;
            // 
            // rbnMaskContains
            // 
            resources.ApplyResources(this.rbnMaskContains, "rbnMaskContains");
            this.rbnMaskContains.Name = "rbnMaskContains";
            this.rbnMaskContains.UseVisualStyleBackColor = true;
            // 
            // rbnMaskEqual
            // 
            resources.ApplyResources(this.rbnMaskEqual, "rbnMaskEqual");
            this.rbnMaskEqual.Name = "rbnMaskEqual";
            this.rbnMaskEqual.UseVisualStyleBackColor = true;
            // 
            // rbnMaskOverlapByIntersect
            // 
            resources.ApplyResources(this.rbnMaskOverlapByIntersect, "rbnMaskOverlapByIntersect");
            this.rbnMaskOverlapByIntersect.Name = "rbnMaskOverlapByIntersect";
            this.rbnMaskOverlapByIntersect.UseVisualStyleBackColor = true;
            // 
            // rbnMaskOverlapByDisjoint
            // 
            resources.ApplyResources(this.rbnMaskOverlapByDisjoint, "rbnMaskOverlapByDisjoint");
            this.rbnMaskOverlapByDisjoint.Name = "rbnMaskOverlapByDisjoint";
            this.rbnMaskOverlapByDisjoint.UseVisualStyleBackColor = true;
            // 
            // rbnMaskTouch
            // 
            resources.ApplyResources(this.rbnMaskTouch, "rbnMaskTouch");
            this.rbnMaskTouch.Name = "rbnMaskTouch";
            this.rbnMaskTouch.UseVisualStyleBackColor = true;
            // 
            // rbnMaskCoveredBy
            // 
            resources.ApplyResources(this.rbnMaskCoveredBy, "rbnMaskCoveredBy");
            this.rbnMaskCoveredBy.Name = "rbnMaskCoveredBy";
            this.rbnMaskCoveredBy.UseVisualStyleBackColor = true;
            // 
            // rbnMaskInside
            // 
            resources.ApplyResources(this.rbnMaskInside, "rbnMaskInside");
            this.rbnMaskInside.Name = "rbnMaskInside";
            this.rbnMaskInside.UseVisualStyleBackColor = true;
            // 
            // rbnMaskAnyInteract
            // 
            resources.ApplyResources(this.rbnMaskAnyInteract, "rbnMaskAnyInteract");
            this.rbnMaskAnyInteract.Checked = true;
            this.rbnMaskAnyInteract.Name = "rbnMaskAnyInteract";
            this.rbnMaskAnyInteract.TabStop = true;
            this.rbnMaskAnyInteract.Tag = "";
            this.rbnMaskAnyInteract.UseVisualStyleBackColor = true;
            // 
            // rbnUseSDOFilter
            // 
            resources.ApplyResources(this.rbnUseSDOFilter, "rbnUseSDOFilter");
            this.rbnUseSDOFilter.Checked = true;
            this.rbnUseSDOFilter.Name = "rbnUseSDOFilter";
            this.rbnUseSDOFilter.TabStop = true;
            // 
            // rbnUseSDORelate
            // 
            resources.ApplyResources(this.rbnUseSDORelate, "rbnUseSDORelate");
            this.rbnUseSDORelate.Name = "rbnUseSDORelate";
            this.rbnUseSDORelate.CheckedChanged += new System.EventHandler(this.rbnUseSDORelate_CheckedChanged);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Name = "btnSave";
            // 
            // gbxSpatialSettings
            // 
            resources.ApplyResources(this.gbxSpatialSettings, "gbxSpatialSettings");
            this.gbxSpatialSettings.Controls.Add(this.rbnGlobalSpatialMask);
            this.gbxSpatialSettings.Controls.Add(this.pnlSDOFilter);
            this.gbxSpatialSettings.Controls.Add(this.rbnDefaultSpatialMask);
            this.gbxSpatialSettings.Controls.Add(this.gbxGlobalSpatialMask);
            this.gbxSpatialSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbxSpatialSettings.Name = "gbxSpatialSettings";
            this.gbxSpatialSettings.TabStop = false;
            // 
            // rbnGlobalSpatialMask
            // 
            resources.ApplyResources(this.rbnGlobalSpatialMask, "rbnGlobalSpatialMask");
            this.rbnGlobalSpatialMask.Name = "rbnGlobalSpatialMask";
            this.rbnGlobalSpatialMask.CheckedChanged += new System.EventHandler(this.rbnGlobalSpatialMask_CheckedChanged);
            // 
            // pnlSDOFilter
            // 
            resources.ApplyResources(this.pnlSDOFilter, "pnlSDOFilter");
            this.pnlSDOFilter.Controls.Add(this.rbnUseSDOFilter);
            this.pnlSDOFilter.Controls.Add(this.rbnUseSDORelate);
            this.pnlSDOFilter.Name = "pnlSDOFilter";
            // 
            // rbnDefaultSpatialMask
            // 
            resources.ApplyResources(this.rbnDefaultSpatialMask, "rbnDefaultSpatialMask");
            this.rbnDefaultSpatialMask.Checked = true;
            this.rbnDefaultSpatialMask.Name = "rbnDefaultSpatialMask";
            this.rbnDefaultSpatialMask.TabStop = true;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // GGAdvancedSettingsForm
            // 
            this.AcceptButton = this.btnSave;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnSave;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.gbxSpatialSettings);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GGAdvancedSettingsForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.gbxGlobalSpatialMask.ResumeLayout(false);
            this.gbxGlobalSpatialMask.PerformLayout();
            this.gbxSpatialSettings.ResumeLayout(false);
            this.pnlSDOFilter.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The ten Checked flags are passed by position, so their order in this call must stay as
        /// it is.
        /// </summary>
        internal String SpatialMaskString
        {
            get
            {
                return Spatial_Mask.GetString( rbnMaskAnyInteract.Checked, rbnMaskInside.Checked, rbnMaskCoveredBy.Checked, rbnMaskTouch.Checked, rbnMaskOverlapByDisjoint.Checked, rbnMaskOverlapByIntersect.Checked, rbnMaskEqual.Checked, rbnMaskContains.Checked, rbnMaskCovers.Checked, rbnMaskOn.Checked );
            }
        }

        internal SpatialMaskBits SpatialMaskBits
        {
            get
            {
                return GetSpatialMaskBits( SpatialMaskString );
            }
        }

        /// <summary>
        /// Converts a mask string back into flags. AnyInteract alone wins over every other flag;
        /// otherwise each set flag is ORed in, so a string with no flags set gives 0.
        /// </summary>
        internal static SpatialMaskBits GetSpatialMaskBits( String spatialMaskString )
        {
            SpatialMaskBits rc = 0;
            Spatial_Mask.Struct mask = Spatial_Mask.GetStruct( spatialMaskString );
            if( mask.AnyInteract )
            {
                rc |= SpatialMaskBits.AnyInteract;
            }
            else
            {
                if( mask.Inside ) rc |= SpatialMaskBits.Inside;
                if( mask.CoveredBy ) rc |= SpatialMaskBits.CoveredBy;
                if( mask.Touch ) rc |= SpatialMaskBits.Touch;
                if( mask.OverlapByDisjoint ) rc |= SpatialMaskBits.OverlapByDisjoint;
                if( mask.OverlapByIntersect ) rc |= SpatialMaskBits.OverlapByIntersect;
                if( mask.Equal ) rc |= SpatialMaskBits.Equal;
                if( mask.Contains ) rc |= SpatialMaskBits.Contains;
                if( mask.Covers ) rc |= SpatialMaskBits.Covers;
                if( mask.On ) rc |= SpatialMaskBits.On;
            }

            return rc;
        }

        private void rbnGlobalSpatialMask_CheckedChanged( object sender, EventArgs e )
        {
            UpdateFormControlStates();
        }

        private void btnHelp_Click( object sender, EventArgs e )
        {
            application.ShowHelp( Properties.Resources.Help_GGAdvancedSettingsForm );
        }

        private bool AllUnchecked()
        {
            return !rbnMaskAnyInteract.Checked && !rbnMaskInside.Checked && !rbnMaskCoveredBy.Checked && !rbnMaskTouch.Checked && !rbnMaskOverlapByDisjoint.Checked && !rbnMaskOverlapByIntersect.Checked && !rbnMaskEqual.Checked && !rbnMaskContains.Checked && !rbnMaskCovers.Checked && !rbnMaskOn.Checked;
        }

        /// <summary>
        /// The state is invalid only when the global mask is chosen and none of the ten buttons is
        /// checked. A checked button counts even inside a disabled group.
        /// </summary>
        internal bool IsValidState
        {
            get
            {
                return !( rbnGlobalSpatialMask.Checked && AllUnchecked() );
            }
        }

        internal bool IsUseSdoRelate
        {
            get
            {
                return rbnUseSDORelate.Checked;
            }
        }

        internal bool IsUseGlobalSpatialMask
        {
            get
            {
                return rbnGlobalSpatialMask.Checked;
            }
        }

        private void InitializeSpatialMaskControls( System.Windows.Forms.Control containerControl )
        {
            MaskToControl.Add( SpatialMaskBits.AnyInteract, rbnMaskAnyInteract );
            MaskToControl.Add( SpatialMaskBits.Contains, rbnMaskContains );
            MaskToControl.Add( SpatialMaskBits.CoveredBy, rbnMaskCoveredBy );
            MaskToControl.Add( SpatialMaskBits.Covers, rbnMaskCovers );
            MaskToControl.Add( SpatialMaskBits.Equal, rbnMaskEqual );
            MaskToControl.Add( SpatialMaskBits.Inside, rbnMaskInside );
            MaskToControl.Add( SpatialMaskBits.On, rbnMaskOn );
            MaskToControl.Add( SpatialMaskBits.OverlapByDisjoint, rbnMaskOverlapByDisjoint );
            MaskToControl.Add( SpatialMaskBits.OverlapByIntersect, rbnMaskOverlapByIntersect );
            MaskToControl.Add( SpatialMaskBits.Touch, rbnMaskTouch );
        }

        private void HandleFormClosing(Object sender, FormClosingEventArgs e)
        {
            // The assignment cancels the close when the state is invalid and shows the warning in
            // the same step. btnSave is both the accept and the cancel button, so closing through
            // either one, including the Escape key, goes through this check.
            if (e.Cancel = !IsValidState)
            {
                MessageBox.Show( Properties.Resources.spatialMaskInvalid, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
        }

        private void rbnUseSDORelate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateFormControlStates();
        }

        private void UpdateFormControlStates()
        {
            // The default and global choices are usable only with SDO relate. The mask group also
            // needs the global mask to be checked.
            rbnDefaultSpatialMask.Enabled = rbnUseSDORelate.Checked;
            rbnGlobalSpatialMask.Enabled = rbnUseSDORelate.Checked;
            gbxGlobalSpatialMask.Enabled = rbnUseSDORelate.Checked && rbnGlobalSpatialMask.Checked;
        }
    }
}
