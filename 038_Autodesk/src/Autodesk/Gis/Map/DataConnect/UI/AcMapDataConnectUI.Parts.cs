/*
 * Builds the data-source palette: a split view with the source tree, a header label and two links
 * on one side and a main panel on the other, plus icons set on tree nodes by image key.
 * AttachToActiveDocument moves the palette's reactor registration from the drawing it tracked so
 * far to the drawing active now, so one feature-source manager at a time reports to it. The nested
 * event classes carry the names of sources the tree must add, remove, select, refresh or rename.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The palette's layout, node icons and queued tree events, and its tie to the active drawing.
    /// </summary>
    public partial class AcMapDataConnectUI
    {
        /// <summary>
        /// Image keys that InitializeComponent registers in the node image list and the Refresh
        /// methods assign to nodes, so both sides must use the same strings.
        /// </summary>
        private const string k_strConnectedImageKey = "connected";
        private const string k_strDisconnectedImageKey = "disconnected";
        private const string k_strLayerImageKey = "layer";

        /// <summary>
        /// Each icon slot gets a blank 16×16 bitmap, so nodes carry the right key but show empty
        /// icons until real images replace them; layout is suspended during setup.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            splitContainer1 = new SplitContainer();
            labelDataSources = new Label();
            treeViewDataSources = new TreeView();
            linkLabelHelp = new LinkLabel();
            linkLabelLearnAbout = new LinkLabel();
            panelMain = new Panel();
            imageListDataSources = new ImageList(components);
            helpProviderDataConnect = new HelpProvider();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // Node icons: the kinds of provider, then connected and disconnected connections, then layers; blank
            // placeholders made at run time.
            foreach (string key in new[] { "rdbms_provider", "server_provider", "file_provider", "raster_provider", k_strConnectedImageKey, k_strDisconnectedImageKey, k_strLayerImageKey })
            {
                imageListDataSources.Images.Add(key, new Bitmap(16, 16));
            }
            labelDataSources.Dock = DockStyle.Top;
            labelDataSources.Name = "labelDataSources";
            labelDataSources.Text = "Data Sources";
            treeViewDataSources.Dock = DockStyle.Fill;
            treeViewDataSources.HideSelection = false;
            treeViewDataSources.ImageList = imageListDataSources;
            treeViewDataSources.Name = "treeViewDataSources";
            treeViewDataSources.BeforeSelect += treeViewDataSources_BeforeSelect;
            treeViewDataSources.AfterSelect += treeViewDataSources_AfterSelect;
            treeViewDataSources.DragEnter += treeViewDataSources_DragEnter;
            treeViewDataSources.DragLeave += treeViewDataSources_DragLeave;
            linkLabelHelp.Dock = DockStyle.Bottom;
            linkLabelHelp.Name = "linkLabelHelp";
            linkLabelHelp.Text = "Help";
            linkLabelHelp.LinkClicked += linkLabelHelp_LinkClicked;
            linkLabelLearnAbout.Dock = DockStyle.Bottom;
            linkLabelLearnAbout.Name = "linkLabelLearnAbout";
            linkLabelLearnAbout.Text = "Learn about data sources";
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(treeViewDataSources);
            splitContainer1.Panel1.Controls.Add(labelDataSources);
            splitContainer1.Panel1.Controls.Add(linkLabelLearnAbout);
            splitContainer1.Panel1.Controls.Add(linkLabelHelp);
            splitContainer1.Panel2.Controls.Add(panelMain);
            panelMain.Dock = DockStyle.Fill;
            panelMain.Name = "panelMain";
            Controls.Add(splitContainer1);
            Name = "AcMapDataConnectUI";
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>Shows whether the connection is open.</summary>
        public void RefreshFeatureSource(TreeNode node)
        {
            // A null node is ignored rather than throwing.
            if (null == node)
            {
                return;
            }
            // The icon follows the connection state of the source named by the node's Name, so it
            // must be called again after a connection opens or closes.
            string key = FeatureSourceHelper.IsConnected(node.Name) ? k_strConnectedImageKey : k_strDisconnectedImageKey;
            // Setting both keys keeps the icon the same whether or not the node is selected.
            node.ImageKey = key;
            node.SelectedImageKey = key;
        }

        public void RefreshLayerSource(TreeNode node)
        {
            if (null == node)
            {
                return;
            }
            // Layers show one fixed icon, whatever their state.
            node.ImageKey = k_strLayerImageKey;
            node.SelectedImageKey = k_strLayerImageKey;
        }

        /// <summary>
        /// Ties the palette to the active drawing's feature sources (their changes reach it as IDataConnectUI
        /// calls), or unties it.
        /// </summary>
        private void AttachToActiveDocument(bool attach)
        {
            // Drops the reactor from the drawing tracked so far first, so re-attaching never
            // leaves the palette registered with two databases.
            if (_pAcadDocumentActive != null)
            {
                AcMapFeatureSourceManager.GetInstance(_pAcadDocumentActive.Database).RemoveReactor(this);
                _pAcadDocumentActive = null;
            }
            if (attach)
            {
                // MdiActiveDocument can be null when no drawing is open; the palette then stays
                // detached.
                _pAcadDocumentActive = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (_pAcadDocumentActive != null)
                {
                    AcMapFeatureSourceManager.GetInstance(_pAcadDocumentActive.Database).AddReactor(this);
                }
            }
        }

        protected partial class AddFeatureSourceNodeQueuedEvent
        {
            public AddFeatureSourceNodeQueuedEvent(string name)
            {
                FeatureSourceName = name;
            }
        }

        protected partial class RemoveFeatureSourceNodeQueuedEvent
        {
            public RemoveFeatureSourceNodeQueuedEvent(string name)
            {
                FeatureSourceName = name;
            }
        }

        protected partial class SelectFeatureSourceNodeQueuedEvent
        {
            public SelectFeatureSourceNodeQueuedEvent(string name, bool forceRefresh)
            {
                FeatureSourceName = name;
                ForceRefresh = forceRefresh;
            }
        }

        protected partial class RefreshFeatureSourceNodeQueuedEvent
        {
            public RefreshFeatureSourceNodeQueuedEvent(string name)
            {
                FeatureSourceName = name;
            }
        }

        protected partial class RenameFeatureSourceNodeQueuedEvent
        {
            public RenameFeatureSourceNodeQueuedEvent(string nameOld, string nameNew)
            {
                // The old name goes in FeatureSourceName, the field the other feature-source
                // events use for their one name, with the new name beside it.
                FeatureSourceName = nameOld;
                NewFeatureSourceName = nameNew;
            }
        }

        protected partial class AddLayerSourceNodeQueuedEvent
        {
            public AddLayerSourceNodeQueuedEvent(string name)
            {
                // Layer add events carry a list of names; this one starts it with the single layer
                // given.
                LayerSourceNames = new List<string> { name };
            }
        }

        protected partial class RemoveLayerSourceNodeQueuedEvent
        {
            public RemoveLayerSourceNodeQueuedEvent(string name)
            {
                LayerSourceName = name;
            }
        }

        protected partial class SelectLayerSourceNodeQueuedEvent
        {
            public SelectLayerSourceNodeQueuedEvent(string name)
            {
                LayerSourceName = name;
            }
        }

        protected partial class RefreshLayerSourceNodeQueuedEvent
        {
            public RefreshLayerSourceNodeQueuedEvent(string name)
            {
                LayerSourceName = name;
            }
        }

        protected partial class RenameLayerSourceNodeQueuedEvent
        {
            public RenameLayerSourceNodeQueuedEvent(string nameOld, string nameNew)
            {
                LayerSourceName = nameOld;
                NewLayerSourceName = nameNew;
            }
        }
    }
}
