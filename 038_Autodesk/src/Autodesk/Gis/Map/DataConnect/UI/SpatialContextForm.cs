/*
 * Shows the spatial contexts of one feature source in an owner-drawn list with three columns
 * (name, source coordinate system, override) and lets the user set or clear a per-context override
 * coordinate system. Each constructor runs InitializeComponent, then InitializeCommon, then (where
 * a source is given) LoadSpatialContexts fills the list. Edits only change list cells, their Tags
 * and the in-memory vertical-unit map. Only OnOk compares each row with
 * m_originalSpatialContextCSOverrides and writes or removes entries through
 * SupplementalSpatialContextInfoHelper, recording the affected names that ChangedSpatialContexts
 * later returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.DataConnect;
using Autodesk.Gis.Map.MdfModelHelpers;
using Autodesk.Gis.Map.ToolUtils;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Summary description for SpatialContextForm.
    /// </summary>
    public partial class SpatialContextForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListView listViewSpatialContexts;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderCS;
        private System.Windows.Forms.ColumnHeader columnHeaderCSOverride;
        private System.Windows.Forms.Label labelSpatialContexts;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSpatialContexts;
        private System.Windows.Forms.ToolStripMenuItem editOverrideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeOverrideToolStripMenuItem;
        private Button buttonEditOverride;
        private Button buttonRemoveOverride;
        private TableLayoutPanel tableLayoutPanelSpatialContexts;
        private TableLayoutPanel tableLayoutPanelButtons;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem copyCoordinateSystemToolStripMenuItem;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Feature source name that OnOk passes to RemoveSSCI and SetSSCI with every changed row.
        /// </summary>
        protected string m_strFeatureSourceName;
        /// <summary>
        /// Name of the row to select on Load; InitializeCommon resets it to empty, so a constructor
        /// must assign it after that call.
        /// </summary>
        protected string m_strSpatialContextNameInitiallySelected;
        /// <summary>
        /// Override text per context name as it stood before editing; OnOk treats a present key as
        /// an existing stored entry and its value as the baseline for spotting a change.
        /// </summary>
        protected Hashtable m_originalSpatialContextCSOverrides;
        /// <summary>
        /// Names of the contexts OnOk wrote or removed, in list order; OnOk replaces it with a new
        /// list on every call.
        /// </summary>
        protected ArrayList m_listChangedSpatialContexts;
        /// <summary>
        /// Default spatial context name and description taken from resources, each with a built-in
        /// fallback set in InitializeCommon.
        /// </summary>
        protected string m_strInternalSpatialContextName;
        protected string m_strInternalSpatialContextDesc;
        /// <summary>
        /// Vertical units handed in through SetVerticalUnits; m_verticalUnitsOverride holds, per
        /// context name, the unit of the vertical system chosen in the override dialog and stays
        /// null until the first such choice.
        /// </summary>
        protected Dictionary<string, string> m_verticalUnits = null;
        protected Dictionary<string, string> m_verticalUnitsOverride = null;

        public SpatialContextForm(string strFeatureSourceName, string strSpatialContextName)
        {
            // If any step throws, Dispose releases the components already created before the
            // exception is rethrown, so the caller gets the error and no half-built form.
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                InitializeCommon();

                // Set after InitializeCommon, because InitializeCommon clears this field.
                m_strSpatialContextNameInitiallySelected = strSpatialContextName;

                LoadSpatialContexts(strFeatureSourceName);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public SpatialContextForm(string strFeatureSourceName)
        {
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                InitializeCommon();

                LoadSpatialContexts(strFeatureSourceName);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Builds the form without loading any spatial contexts, so the list starts empty.
        /// </summary>
        public SpatialContextForm()
        {
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                InitializeCommon();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Returns a copy of the changed names in list order, or null when nothing was applied.
        /// </summary>
        public string[] ChangedSpatialContexts
		{
			get
			{
                string[] changedSpatialContexts = null;

                // Yields null, never an empty array, when OnOk has not run or recorded no name.
                if ( (m_listChangedSpatialContexts != null) && (m_listChangedSpatialContexts.Count > 0) )
                {
                    changedSpatialContexts = new string[m_listChangedSpatialContexts.Count];

                    for ( int i = 0; i < m_listChangedSpatialContexts.Count; i++ )
                    {
                        string strSpatialContext = (string) m_listChangedSpatialContexts[i];
                        changedSpatialContexts[i] = strSpatialContext;
                    }
                }

				return changedSpatialContexts;
			}
		}

        /// <summary>
        /// Keeps the caller's dictionary reference itself, so later changes the caller makes to it
        /// are seen here.
        /// </summary>
        public void SetVerticalUnits(Dictionary<string, string> verticalUnits)
        {
            this.m_verticalUnits = verticalUnits;
        }

        /// <summary>
        /// Initializes the Standalone dialog
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpatialContextForm));
            this.listViewSpatialContexts = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCS = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCSOverride = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripSpatialContexts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editOverrideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeOverrideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyCoordinateSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelSpatialContexts = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonEditOverride = new System.Windows.Forms.Button();
            this.buttonRemoveOverride = new System.Windows.Forms.Button();
            this.tableLayoutPanelSpatialContexts = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
            this.contextMenuStripSpatialContexts.SuspendLayout();
            this.tableLayoutPanelSpatialContexts.SuspendLayout();
            this.tableLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewSpatialContexts
            // 
            resources.ApplyResources(this.listViewSpatialContexts, "listViewSpatialContexts");
            this.listViewSpatialContexts.BackColor = System.Drawing.SystemColors.ControlLight;
            this.listViewSpatialContexts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderCS,
            this.columnHeaderCSOverride});
            this.listViewSpatialContexts.ContextMenuStrip = this.contextMenuStripSpatialContexts;
            this.listViewSpatialContexts.FullRowSelect = true;
            this.listViewSpatialContexts.GridLines = true;
            this.listViewSpatialContexts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewSpatialContexts.MultiSelect = false;
            this.listViewSpatialContexts.Name = "listViewSpatialContexts";
            this.listViewSpatialContexts.OwnerDraw = true;
            this.listViewSpatialContexts.ShowItemToolTips = true;
            this.listViewSpatialContexts.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewSpatialContexts.UseCompatibleStateImageBehavior = false;
            this.listViewSpatialContexts.View = System.Windows.Forms.View.Details;
            this.listViewSpatialContexts.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewSpatialContexts_DrawColumnHeader);
            this.listViewSpatialContexts.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewSpatialContexts_DrawItem);
            this.listViewSpatialContexts.SelectedIndexChanged += new System.EventHandler(this.listViewSpatialContexts_SelectedIndexChanged);
            this.listViewSpatialContexts.DoubleClick += new System.EventHandler(this.listViewSpatialContexts_DoubleClick);
            this.listViewSpatialContexts.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewSpatialContexts_DrawSubItem);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // columnHeaderCS
            // 
            resources.ApplyResources(this.columnHeaderCS, "columnHeaderCS");
            // 
            // columnHeaderCSOverride
            // 
            resources.ApplyResources(this.columnHeaderCSOverride, "columnHeaderCSOverride");
            // 
            // contextMenuStripSpatialContexts
            // 
            this.contextMenuStripSpatialContexts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editOverrideToolStripMenuItem,
            this.removeOverrideToolStripMenuItem,
            this.toolStripSeparator1,
            this.copyCoordinateSystemToolStripMenuItem});
            this.contextMenuStripSpatialContexts.Name = "contextMenuStripSpatialContexts";
            resources.ApplyResources(this.contextMenuStripSpatialContexts, "contextMenuStripSpatialContexts");
            this.contextMenuStripSpatialContexts.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSpatialContexts_Opening);
            // 
            // editOverrideToolStripMenuItem
            // 
            this.editOverrideToolStripMenuItem.Name = "editOverrideToolStripMenuItem";
            resources.ApplyResources(this.editOverrideToolStripMenuItem, "editOverrideToolStripMenuItem");
            this.editOverrideToolStripMenuItem.Click += new System.EventHandler(this.editOverrideToolStripMenuItem_Click);
            // 
            // removeOverrideToolStripMenuItem
            // 
            this.removeOverrideToolStripMenuItem.Name = "removeOverrideToolStripMenuItem";
            resources.ApplyResources(this.removeOverrideToolStripMenuItem, "removeOverrideToolStripMenuItem");
            this.removeOverrideToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // copyCoordinateSystemToolStripMenuItem
            // 
            this.copyCoordinateSystemToolStripMenuItem.Name = "copyCoordinateSystemToolStripMenuItem";
            resources.ApplyResources(this.copyCoordinateSystemToolStripMenuItem, "copyCoordinateSystemToolStripMenuItem");
            this.copyCoordinateSystemToolStripMenuItem.Click += new System.EventHandler(this.copyCoordinateSystemToolStripMenuItem_Click);
            // 
            // labelSpatialContexts
            // 
            resources.ApplyResources(this.labelSpatialContexts, "labelSpatialContexts");
            this.labelSpatialContexts.Name = "labelSpatialContexts";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonEditOverride
            // 
            resources.ApplyResources(this.buttonEditOverride, "buttonEditOverride");
            this.buttonEditOverride.Name = "buttonEditOverride";
            this.buttonEditOverride.UseVisualStyleBackColor = true;
            this.buttonEditOverride.Click += new System.EventHandler(this.buttonEditOverride_Click);
            // 
            // buttonRemoveOverride
            // 
            resources.ApplyResources(this.buttonRemoveOverride, "buttonRemoveOverride");
            this.buttonRemoveOverride.Name = "buttonRemoveOverride";
            this.buttonRemoveOverride.UseVisualStyleBackColor = true;
            this.buttonRemoveOverride.Click += new System.EventHandler(this.buttonRemoveOverride_Click);
            // 
            // tableLayoutPanelSpatialContexts
            // 
            resources.ApplyResources(this.tableLayoutPanelSpatialContexts, "tableLayoutPanelSpatialContexts");
            this.tableLayoutPanelSpatialContexts.Controls.Add(this.listViewSpatialContexts, 0, 0);
            this.tableLayoutPanelSpatialContexts.Controls.Add(this.tableLayoutPanelButtons, 1, 0);
            this.tableLayoutPanelSpatialContexts.Name = "tableLayoutPanelSpatialContexts";
            // 
            // tableLayoutPanelButtons
            // 
            resources.ApplyResources(this.tableLayoutPanelButtons, "tableLayoutPanelButtons");
            this.tableLayoutPanelButtons.Controls.Add(this.buttonEditOverride, 0, 0);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonCancel, 0, 4);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonOK, 0, 3);
            this.tableLayoutPanelButtons.Controls.Add(this.buttonRemoveOverride, 0, 1);
            this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
            // 
            // SpatialContextForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanelSpatialContexts);
            this.Controls.Add(this.labelSpatialContexts);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpatialContextForm";
            this.Load += new System.EventHandler(this.SpatialContextForm_Load);
            this.contextMenuStripSpatialContexts.ResumeLayout(false);
            this.tableLayoutPanelSpatialContexts.ResumeLayout(false);
            this.tableLayoutPanelSpatialContexts.PerformLayout();
            this.tableLayoutPanelButtons.ResumeLayout(false);
            this.tableLayoutPanelButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Resets per-dialog state and reads the default context name and description; derived
        /// forms can override it, and every constructor calls it right after InitializeComponent.
        /// </summary>
        protected virtual void InitializeCommon()
        {
            m_verticalUnitsOverride = null;
            Icon = Icons.MapIcon;
            m_strSpatialContextNameInitiallySelected = string.Empty;
            this.listViewSpatialContexts.OwnerDraw = true;
            string strInternalSpatialContextName = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("SpatialContext.DefaultName");
            this.m_strInternalSpatialContextName = strInternalSpatialContextName;
            // A null or empty resource lookup falls back to the built-in English text.
            if ( string.IsNullOrEmpty(strInternalSpatialContextName) )
            {
                this.m_strInternalSpatialContextName = "Default";
            }
            string strInternalSpatialContextDesc = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("SpatialContext.DefaultDescription");
            this.m_strInternalSpatialContextDesc = strInternalSpatialContextDesc;
            if ( string.IsNullOrEmpty(strInternalSpatialContextDesc) )
            {
                this.m_strInternalSpatialContextDesc = "Default spatial context (none returned by provider)";
            }
        }

        /// <summary>
        /// Walks every row and turns the difference between its override cell and the original
        /// override into store writes; a failed validation stops the walk, leaving the dialog open
        /// with earlier rows already written and listed.
        /// </summary>
        protected virtual void OnOk()
		{
            m_listChangedSpatialContexts = new ArrayList();

            // Go through each item change the SSCI 
            foreach (ListViewItem item in this.listViewSpatialContexts.Items)
            {
                string strSpatialContextName = item.Text;
                string strSpatialContextCs = item.SubItems[1].Text;
                string strOverrideContextCs = item.SubItems[2].Text;
                
                // A key in the original table means a stored entry already exists, so an empty
                // override cell now means that entry must be removed.
                if (m_originalSpatialContextCSOverrides.ContainsKey(strSpatialContextName))
                {
                    // This scm was in the SSCI originally
                    // If CSOverride is now empty, remove it
                    // If CSOverride has changes, update/insert it

                    if (strOverrideContextCs.Length == 0)
                    {
                        // then remove entry from the SSCI table for the FDO provider
                        SupplementalSpatialContextInfoHelper.RemoveSSCI(m_strFeatureSourceName, strSpatialContextName);

                        m_listChangedSpatialContexts.Add(strSpatialContextName);
                    }
                    else
                    {
                        // An override equal to the original text counts as unchanged and is
                        // neither written nor listed.
                        if (strOverrideContextCs != (string)m_originalSpatialContextCSOverrides[strSpatialContextName])
                        {
                            // Split the combined override VCS into the original CS and the override VCS
                            string overrideVCS;
                            // The override cell holds a combined code; UnCombineCoordinateSystem
                            // returns its horizontal part as Item1 and its vertical part as Item2,
                            // or null when the text cannot be split.
                            Tuple<string, string> strOverrideVCsSplitCombined = CoordSysUtils.UnCombineCoordinateSystem(strOverrideContextCs);
                            if (null != strOverrideVCsSplitCombined)
                            {
                                string originalVCS = strOverrideVCsSplitCombined.Item1;
                                overrideVCS = strOverrideVCsSplitCombined.Item2;
                                // Returning here skips setting DialogResult, so the form stays
                                // open for the user to correct the row.
                                if (CheckOverridedVCS(strSpatialContextCs, overrideVCS) == false)
                                {
                                    return;
                                }
                                SupplementalSpatialContextInfoHelper.SetSSCI(m_strFeatureSourceName, strSpatialContextName, originalVCS, overrideVCS);
                                // Runs only after the stored entry has been written with SetSSCI.
                                SendOverrideVCSWP(strOverrideVCsSplitCombined.Item2);
                            }
                            // The name is listed even when the override text could not be split
                            // and nothing was written.
                            m_listChangedSpatialContexts.Add(strSpatialContextName);
                        }

                    }
                }
                else
                {
                    // This scm was not in the SSCI originally
                    // If CSOverride is empty, do nothing
                    // If CSOverride has something then add the entry to the SSCI
                    if (strOverrideContextCs.Length != 0)
                    {
                        // Split the combined override VCS into the original CS and the override VCS
                        string overrideVCS;
                        // Same split, validation and write as for an existing entry, used when the
                        // context had no stored override before.
                        Tuple<string, string> strOverrideVCsSplitCombined = CoordSysUtils.UnCombineCoordinateSystem(strOverrideContextCs);
                        if (null != strOverrideVCsSplitCombined)
                        {
                            string originalVCS = strOverrideVCsSplitCombined.Item1;
                            overrideVCS = strOverrideVCsSplitCombined.Item2;
                            if (CheckOverridedVCS(strSpatialContextCs, overrideVCS) == false)
                            {
                                return;
                            }
                            SupplementalSpatialContextInfoHelper.SetSSCI(m_strFeatureSourceName, strSpatialContextName, originalVCS, overrideVCS);
                            SendOverrideVCSWP(strOverrideVCsSplitCombined.Item2);
                        }
                        m_listChangedSpatialContexts.Add(strSpatialContextName);
                    }
                }
            }
            // buttonOK has no DialogResult of its own, so the form closes on OK only when every
            // row passed validation.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

        protected virtual void OnCancel()
		{
            // Rows already written by an earlier OK press stay listed; with none,
            // ChangedSpatialContexts returns null, which tells callers that nothing was applied.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

        /// <summary>
        /// Opens a coordinate system picker for the selected row and stores the choice only in that
        /// row's override cell and Tag; nothing is saved until OnOk.
        /// </summary>
        protected virtual void OnEditOverride()
        {
            if (this.EditOverrideEnabled && (listViewSpatialContexts.SelectedItems.Count > 0))
            {
                string strName = listViewSpatialContexts.SelectedItems[0].Text;
                string strCsOrigin = listViewSpatialContexts.SelectedItems[0].SubItems[1].Text;
                string strCsAlt = listViewSpatialContexts.SelectedItems[0].SubItems[2].Text;
                // Cells showing the localized unknown text are treated as empty from here on.
                string cs_none = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.CoordinateSystem.Unknown");

                if (strCsOrigin == cs_none)
                {
                    strCsOrigin = string.Empty;
                }
                if (strCsAlt == cs_none)
                {
                    strCsAlt = string.Empty;
                }

                if (string.IsNullOrEmpty(strName))
                {
                    return;
                }

                const string cs_dialog_title = "SpatialContextForm.CsSelectorDialog.Title";
                string strDialogTitle = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString(cs_dialog_title);
                // The horizontal-only picker starts on the current override when there is one,
                // otherwise on the source system.
                string currentCsName = strCsOrigin;
                if (strCsAlt.Length > 0)
                {
                    currentCsName = strCsAlt;
                }
                // A source system with a vertical part (non-null Item2) sends the user to the
                // combined horizontal and vertical picker instead of the plain one.
                Tuple<string, string> csSplitCombined = CoordSysUtils.UnCombineCoordinateSystem(strCsOrigin);
                if (null != csSplitCombined && csSplitCombined.Item2 != null)
                {
                    if (!string.IsNullOrEmpty(strCsAlt))
                    {
                        // An existing override replaces the source as the starting pair, so the
                        // picker opens on what the user set last time.
                        csSplitCombined = CoordSysUtils.UnCombineCoordinateSystem(strCsAlt);
                    }
                    string originalCS = csSplitCombined.Item1;
                    string originalVCS = csSplitCombined.Item2;

                    // A null result means the user cancelled, and the row is left as it was.
                    var pair = CoordSysUtils.ShowVCsCoordSystemDialog(this.Handle, originalCS, originalVCS);
                    if (null == pair)
                    {
                        return;
                    }
                    else
                    {
                        string csCode = pair.Item1.name;
                        string vcsCode = pair.Item2.name;


                        string csDescription = pair.Item1.description;
                        string vcsDescription = pair.Item2.description;
                        // Example: picking the pair already shown as the source while no override
                        // exists, or the pair already shown as the override, hits one of the
                        // returns below and changes nothing.
                        string combinedVCS = CoordSysUtils.CombineCoordinateSystem(csCode, vcsCode);
                        // not changed, return
                        if ((string.IsNullOrEmpty(strCsAlt))
                            && (combinedVCS == strCsOrigin))
                        {
                            return;
                        }
                        // same as the current override, return
                        if (combinedVCS == strCsAlt)
                        {
                            return;
                        }

                        // Keeping the same horizontal system while no vertical system existed
                        // before and none was picked is also treated as no change.
                        if (csCode == originalCS && originalVCS == cs_none && string.IsNullOrEmpty(vcsCode))
                        {
                            // both are empty
                            return;
                        }

                        // save the new override VCS
                        if (m_verticalUnitsOverride == null)
                        {
                            m_verticalUnitsOverride = new Dictionary<string, string>();
                        }
                        // Records the chosen vertical unit under the context name, replacing any
                        // earlier choice for that row.
                        m_verticalUnitsOverride[strName] = pair.Item2.unit;

                        listViewSpatialContexts.SelectedItems[0].SubItems[2].Text = combinedVCS;
                        // The cell shows the combined codes while its Tag keeps the combined
                        // descriptions.
                        listViewSpatialContexts.SelectedItems[0].SubItems[2].Tag = CoordSysUtils.CombineCoordinateSystem(csDescription, vcsDescription); ;
                    }
                }
                else
                {
                    // Returns the chosen code at index 0 and its description at index 1, or null
                    // on cancel.
                    string[] selectedCS = CoordSysUtils.ShowCsCoordSystemDialog(this.Handle, strDialogTitle, null, currentCsName);
                    if (null == selectedCS)
                    {
                        return;
                    }

                    // Check whether the coordinate system actually changed
                    if (selectedCS[0] != strCsAlt)
                    {
					    // Only a code that differs from the current override is written back.
					    listViewSpatialContexts.SelectedItems[0].SubItems[2].Text = selectedCS[0];
					    listViewSpatialContexts.SelectedItems[0].SubItems[2].Tag = selectedCS[1];
                    }
                }

                // Refreshes the buttons because the selected row may now have an override to
                // remove.
                this.UpdateEnabledStates();
            }
        }

        /// <summary>
        /// Clears the selected row's override cell; if the context had a stored entry, OnOk removes
        /// it on OK.
        /// </summary>
        protected virtual void OnRemoveOverride()
        {
            if (this.RemoveOverrideEnabled)
            {
                // RemoveOverrideEnabled already guarantees a selected row, so indexing the first
                // selected item is in range.
                string strName = listViewSpatialContexts.SelectedItems[0].Text;
                if (this.listViewSpatialContexts.SelectedItems.Count > 0)
                {
                    this.listViewSpatialContexts.SelectedItems[0].SubItems[2].Text = string.Empty;
                    this.listViewSpatialContexts.SelectedItems[0].SubItems[2].Tag = null;
                }
                this.UpdateEnabledStates();
            }
        }

        /// <summary>
        /// Editing needs only a selected row; removing also needs a non-empty override cell, and
        /// copying needs a non-empty tooltip.
        /// </summary>
        protected bool EditOverrideEnabled
        {
            get
            {
                return (this.listViewSpatialContexts.SelectedItems.Count > 0);
            }
        }

        protected bool RemoveOverrideEnabled
        {
            get
            {
                ListView.SelectedListViewItemCollection selectedItems = listViewSpatialContexts.SelectedItems;
                if ((selectedItems.Count > 0) && (0 != selectedItems[0].SubItems[2].Text.Length))
                {
                    return (true);
                }
                
                return (false);
            }
        }

        protected bool CopyCoordsysEnabled
        {
            get
            {
                ListView.SelectedListViewItemCollection selectedItems = listViewSpatialContexts.SelectedItems;
                if ((selectedItems.Count > 0) && (selectedItems[0].ToolTipText != ""))
                {
                    return (true);
                }

                return (false);
            }
        }

        /// <summary>
        /// Covers the side buttons only; the context menu items are set each time the menu opens.
        /// </summary>
        protected void UpdateEnabledStates()
        {
            this.buttonEditOverride.Enabled = this.EditOverrideEnabled;
            this.buttonRemoveOverride.Enabled = this.RemoveOverrideEnabled;
        }

        private void listViewSpatialContexts_DoubleClick(object sender, System.EventArgs e)
        {
            this.OnEditOverride();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.OnCancel();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.OnOk();
        }

        private void toolStripButtonEditOverride_Click(object sender, System.EventArgs e)
        {
            this.OnEditOverride();
        }

        private void toolStripButtonDeleteOverride_Click(object sender, System.EventArgs e)
        {
            this.OnRemoveOverride();
        }

        private void editOverrideToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.OnEditOverride();
        }

        private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.OnRemoveOverride();
        }

        private void buttonEditOverride_Click(object sender, System.EventArgs e)
        {
            this.OnEditOverride();
        }

        private void buttonRemoveOverride_Click(object sender, System.EventArgs e)
        {
            this.OnRemoveOverride();
        }

        private void listViewSpatialContexts_SelectedIndexChanged(
            object sender, System.EventArgs e)
        {
            this.UpdateEnabledStates();
        }

        private void contextMenuStripSpatialContexts_Opening(
            object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Looks the items up by their Name strings, so renaming a menu item in
            // InitializeComponent without changing these keys leaves its enabled state untouched.
            if (null != sender)
            {
                ToolStripItemCollection items = ((ToolStrip)sender).Items;

                ToolStripItem item = null;
                
                item = items["editOverrideToolStripMenuItem"];
                if (null != item)
                {
                    item.Enabled = EditOverrideEnabled;
                }

                item = items["removeOverrideToolStripMenuItem"];
                if (null != item)
                {
                    item.Enabled = RemoveOverrideEnabled;
                }

                item = items["copyCoordinateSystemToolStripMenuItem"];
                if (null != item)
                {
                    item.Enabled = CopyCoordsysEnabled;
                }
            }
        }

        /// <summary>
        /// Draws cell color/custom sub-items.
        /// </summary>
        private void listViewSpatialContexts_DrawSubItem(object sender,
            DrawListViewSubItemEventArgs e)
        {
            // Shrinks each cell by one pixel per side so the grid lines stay visible; a 100 by 20
            // cell is painted as 98 by 18 starting one pixel in.
            const int dw = 1;
            const int dh = 1;
            
            Rectangle r = Rectangle.Inflate(e.Bounds, -dw, -dh);

            if ( e.Item.Selected )
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, r);
                e.Graphics.DrawString(e.SubItem.Text, e.SubItem.Font,
                    SystemBrushes.HighlightText, r);
            }
            else
            {
                // Column index 2 is the override column; it gets the window background, while the
                // other columns use the control-light colour that matches the list's BackColor.
                if ( 2 == e.ColumnIndex )
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, r);
                }
                else
                {
                    e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
                }
                e.Graphics.DrawString(e.SubItem.Text, e.SubItem.Font,
                    SystemBrushes.WindowText, r);
            }
        }
        
        /// <summary>
        /// Draw custom item type.
        /// </summary>
        private void listViewSpatialContexts_DrawItem(object sender,
            DrawListViewItemEventArgs e)
        {
            // Leaves all painting to the sub-item handler, which in Details view draws every cell,
            // the first one included.
            e.DrawDefault = false;
        }
        
        private void listViewSpatialContexts_DrawColumnHeader(object sender,
            DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Runs after construction, so the initial selection can be applied once the list has been
        /// filled.
        /// </summary>
        private void SpatialContextForm_Load(object sender, EventArgs e)
        {
            // Set initial selected SCM, if any
            if (!string.IsNullOrEmpty(m_strSpatialContextNameInitiallySelected))
            {
                // The string indexer finds an item by its Name key and gives null when none
                // matches, so a missing name simply selects nothing.
                ListViewItem lvi = listViewSpatialContexts.Items[m_strSpatialContextNameInitiallySelected];
                if (null != lvi)
                {
                    lvi.Selected = true;
                    listViewSpatialContexts.EnsureVisible(lvi.Index);
                }
            }
        }

        private void copyCoordinateSystemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reads the focused item rather than the selection, and the row's tooltip text is what
            // goes on the clipboard.
            ListViewItem lvi = this.listViewSpatialContexts.FocusedItem;
            if (lvi != null && !string.IsNullOrEmpty(lvi.ToolTipText))
            {
                Clipboard.SetText(lvi.ToolTipText);
            }
        }

        /// <summary>
        /// Runs two checks in order and stops at the first failure, shows its message and returns
        /// false, which makes OnOk stop before writing the row.
        /// </summary>
        private bool CheckOverridedVCS(string oriCompoundCS, string overrideVCS)
        {
            // The message box title is a fixed string and is not taken from resources.
            string title = "AutoCAD Map 3D";
            if (CheckOverridedVCSExists(oriCompoundCS, overrideVCS) == false)
            {
                DialogResult result = MessageBox.Show(Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("SpatialContextForm.MessageBox.MustSetVCS"), 
                                                title);
                return false;
            }

            if(CheckOverrideVCSUnitMatch() == false)
            {
                DialogResult result = MessageBox.Show(Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("SpatialContextForm.MessageBox.VerticalUnitMismatch"),
                                title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes when the source system has no vertical part, or when a vertical override is
        /// given; it fails only for a source with a vertical part paired with an empty override
        /// vertical system.
        /// </summary>
        private bool CheckOverridedVCSExists(string oriCompoundCS, string overrideVCS)
        {
            Tuple<string, string> strOriVCsSplitCombined = CoordSysUtils.UnCombineCoordinateSystem(oriCompoundCS);
            if(string.IsNullOrEmpty(strOriVCsSplitCombined.Item2))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(overrideVCS))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disposes the designer container and the components it holds, such as the context menu,
        /// before the base form cleans up.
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

    }
}
