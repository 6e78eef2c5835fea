/*
 * Shows a three-level tree of data providers (level 0), their feature sources (level 1) and layer
 * sources (level 2), and puts a matching plugin control into the main panel when a node is
 * selected. Changes reported from outside, such as an added, renamed or connected source, are not
 * applied at once. They are queued as small command objects and replayed by the application idle
 * handler, which runs them only while the palette is visible and a document is active. Tree
 * lookups walk the fixed hierarchy and compare names without regard to case. At most one plugin is
 * attached at a time, and each path that shows a new plugin control detaches the old one first.
 * Palette and document events switch attachment to document content and the EnableRefresh gate,
 * then queue a full rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using System.Windows.Forms;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map.DataConnect.UI.Events;
using OSGeo.FDO.ClientServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class AcMapDataConnectUI : UserControl, IDataConnectUI, Autodesk.Gis.Map.DataConnect.UI.Events.IMapCoordinateSystemChangedEvent
    {
        /// <summary>
        /// Signature of RefreshFeatureSource(string). The constructor binds one instance to this
        /// type, and RefreshFeatureSourceDelegate hands out that same instance every time.
        /// </summary>
        public delegate void RefreshFeatureSourceEventHandler(string name);

        public delegate void RefreshLayerSourceEventHandler(string name);

        /// <summary>
        /// Signature of RefreshState. The constructor binds one instance to this type and exposes
        /// it through RefreshStateDelegate.
        /// </summary>
        public delegate void RefreshStateEventHandler();

        /// <summary>
        /// Signature of DMLayerNameRenamed, which changes only the display text of a layer source
        /// node.
        /// </summary>
        public delegate void RenameDMLayerNameHandler(string layerSourceName, string dmLayerNameNew);

        public delegate void RenameFeatureSourceEventHandler(string nameOld, string nameNew);

        public delegate void RenameLayerSourceEventHandler(string nameOld, string nameNew);

        /// <summary>
        /// Base for deferred tree updates. Each subclass stores its arguments when it is posted and
        /// applies them to the control in DoSomething. OnApplicationIdle calls DoSomething in queue
        /// order.
        /// </summary>
        protected abstract class TreeNodeQueuedEvent
        {
            public abstract void DoSomething(AcMapDataConnectUI pDCUI);
        }

        protected partial class RefreshStateQueuedEvent : TreeNodeQueuedEvent
        {
            /// <summary>
            /// EnableRefresh and the active document are checked by RefreshState when the event is
            /// replayed, not when it is posted, so a refresh queued while refresh was enabled can
            /// still do nothing.
            /// </summary>
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.RefreshState();
            }
        }

        protected partial class AddFeatureSourceNodeQueuedEvent : FeatureSourceNodeQueuedEvent
        {
            /// <summary>
            /// AddFeatureSourceNode returns null for an empty, unknown or already present name, or
            /// when the provider node is missing. That result is ignored here, so replaying a
            /// duplicate add does nothing.
            /// </summary>
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.AddFeatureSourceNode(FeatureSourceName);
            }
        }

        protected partial class RemoveFeatureSourceNodeQueuedEvent : FeatureSourceNodeQueuedEvent
        {
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                // A name with no matching node is ignored by RemoveFeatureSourceNode, so replaying
                // a removal twice is harmless.
                pDCUI.RemoveFeatureSourceNode(FeatureSourceName);
            }
        }

        protected partial class SelectFeatureSourceNodeQueuedEvent : FeatureSourceNodeQueuedEvent
        {
            /// <summary>
            /// When true, the selection rebuilds the panel even if the plugin already attached
            /// matches this feature source.
            /// </summary>
            public bool ForceRefresh;

            /// <summary>
            /// Sets the shared force flag only for this one selection, then sets it back to false.
            /// Any true value the flag held before the call is not restored.
            /// </summary>
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.ForceRereshOnFeatureSourceNodeSelected = ForceRefresh;
                pDCUI.SelectFeatureSource(FeatureSourceName);
                pDCUI.ForceRereshOnFeatureSourceNodeSelected = false;
            }
        }

        protected partial class RenameFeatureSourceNodeQueuedEvent : FeatureSourceNodeQueuedEvent
        {
            /// <summary>
            /// Target name. FeatureSourceName holds the old name, set by the constructor together
            /// with this field.
            /// </summary>
            public string NewFeatureSourceName;

            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.FeatureSourceRenamed(FeatureSourceName, NewFeatureSourceName);
            }
        }

        protected partial class RefreshFeatureSourceNodeQueuedEvent : FeatureSourceNodeQueuedEvent
        {
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.RefreshFeatureSource(FeatureSourceName);
            }
        }

        protected partial class AddLayerSourceNodeQueuedEvent : TreeNodeQueuedEvent
        {
            /// <summary>
            /// Names collected while this event sits at the front of the queue.
            /// PostAddLayerSourceNode appends to this list instead of queueing a new event, so one
            /// idle pass adds the whole batch in order.
            /// </summary>
            public List<string> LayerSourceNames;

            public void AddAnotherLayerSource(string strLayerSourceName)
            {
                LayerSourceNames.Add(strLayerSourceName);
            }

            /// <summary>
            /// Adds every queued layer source inside one layout suspension, then selects only the
            /// last name, and only if that last add created a node. For example, with names A, B
            /// and C where C already exists, A and B are added but nothing is selected, because
            /// AddLayerSourceNode returns null for C.
            /// </summary>
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                string text = null;
                object obj = null;
                // Layout is suspended so that a batch of many nodes triggers one layout pass at
                // ResumeLayout, not one per node.
                pDCUI.SuspendLayout();
                foreach (string layerSourceName in LayerSourceNames)
                {
                    text = layerSourceName;
                    obj = pDCUI.AddLayerSourceNode(text);
                }

                pDCUI.ResumeLayout();
                // Only the result of the final iteration is checked, because obj is overwritten by
                // each add.
                if (null != obj)
                {
                    pDCUI.SelectLayerSource(text);
                }
            }
        }

        protected partial class RemoveLayerSourceNodeQueuedEvent : LayerSourceNodeQueuedEvent
        {
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                // With an empty name, RemoveLayerSourceNode does not do nothing. It sweeps the
                // whole tree for stale layer source nodes.
                pDCUI.RemoveLayerSourceNode(LayerSourceName);
            }
        }

        protected partial class SelectLayerSourceNodeQueuedEvent : LayerSourceNodeQueuedEvent
        {
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                // Selecting the node also rebuilds the configure panel through
                // OnLayerSourceNodeSelected, unless the same plugin is already attached for this
                // layer source.
                pDCUI.SelectLayerSource(LayerSourceName);
            }
        }

        protected partial class RenameLayerSourceNodeQueuedEvent : LayerSourceNodeQueuedEvent
        {
            /// <summary>
            /// Target name. LayerSourceName holds the old name.
            /// </summary>
            public string NewLayerSourceName;

            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                // Only the node key (Name) changes. The visible text is left as it is and is
                // updated separately through DMLayerNameRenamed.
                pDCUI.LayerSourceRenamed(LayerSourceName, NewLayerSourceName);
            }
        }

        protected partial class RefreshLayerSourceNodeQueuedEvent : LayerSourceNodeQueuedEvent
        {
            public override void DoSomething(AcMapDataConnectUI pDCUI)
            {
                pDCUI.RefreshLayerSource(LayerSourceName);
            }
        }

        protected abstract partial class FeatureSourceNodeQueuedEvent : TreeNodeQueuedEvent
        {
            /// <summary>
            /// May be a plain name or a URI form, because every method these events call normalizes
            /// the name through FeatureSourceHelper before looking up the node.
            /// </summary>
            public string FeatureSourceName;
        }

        protected abstract partial class LayerSourceNodeQueuedEvent : TreeNodeQueuedEvent
        {
            /// <summary>
            /// Matched without regard to case against the Name of level-2 nodes by
            /// GetLayerSourceNode.
            /// </summary>
            public string LayerSourceName;
        }

        private Label labelDataSources;

        private LinkLabel linkLabelLearnAbout;

        private HelpProvider helpProviderDataConnect;

        /// <summary>
        /// Holds provider nodes at level 0, feature source nodes at level 1 and layer source nodes
        /// at level 2. Selection handling and AttachPlugin rely on exactly these depths.
        /// </summary>
        private TreeView treeViewDataSources;

        /// <summary>
        /// Holds one page control at a time: the add, edit, browse or configure control, or a
        /// message panel. The Layout handler makes Controls[0] fill it.
        /// </summary>
        private Panel panelMain;

        /// <summary>
        /// Images are chosen per provider node by image key in RefreshProvider.
        /// </summary>
        private ImageList imageListDataSources;

        private SplitContainer splitContainer1;

        private LinkLabel linkLabelHelp;

        private IContainer components;

        /// <summary>
        /// Raised by raise_OnMapCoordinateSystemChanged with the old and new coordinate system
        /// strings.
        /// </summary>
        public virtual event Autodesk.Gis.Map.DataConnect.UI.Events.MapCoordinateSystemChangedEventHandler OnMapCoordinateSystemChanged;

        /// <summary>
        /// Keeps the idle handler instance so that registration happens at most once and removal
        /// unsubscribes the same delegate.
        /// </summary>
        protected System.EventHandler _pApplicationIdleEventHandler;

        /// <summary>
        /// Created once in the constructor and moved in and out of panelMain. Its inner
        /// panelPluginControl receives the provider's connection plugin control.
        /// </summary>
        protected ConnectionAddControl _pConnectionAddControl;

        /// <summary>
        /// Page shown for a disconnected feature source. It is initialized with the provider name,
        /// not the feature source name.
        /// </summary>
        protected ConnectionEditControl _pConnectionEditControl;

        /// <summary>
        /// Page shown for a connected feature source. It is initialized with the feature source
        /// name and hosts the browse-schema plugin.
        /// </summary>
        protected ConnectionBrowseControl _pConnectionBrowseControl;

        /// <summary>
        /// Page shown for a layer source node. It is initialized with the layer source name and
        /// hosts the configure-source plugin.
        /// </summary>
        protected ConnectionConfigureSourceControl _pConnectionConfigureSourceControl;

        /// <summary>
        /// Cache of connection plugins keyed by provider name. Failed lookups are not stored, so
        /// they are retried on each selection.
        /// </summary>
        protected Hashtable _pHashConnectionPlugins;

        /// <summary>
        /// Cache of browse-schema plugins keyed by provider name. Null results are not stored.
        /// </summary>
        protected Hashtable _pHashBrowseSchemaPlugins;

        /// <summary>
        /// Cache of configure-source plugins keyed by provider name. Null results are not stored.
        /// </summary>
        protected Hashtable _pHashConfigureSourcePlugins;

        /// <summary>
        /// The single plugin currently attached, or null. AttachPlugin refuses a second one, so
        /// callers call DetachPlugin first.
        /// </summary>
        protected IDataConnectPlugin _pAttachedPlugin;

        /// <summary>
        /// The node under the cursor at the last mouse-down in the tree, or null if the click hit
        /// empty space.
        /// </summary>
        protected TreeNode _pSelectedTreeNode;

        /// <summary>
        /// Ctrl-click multi-selection. Only disconnected feature source nodes (level 1) are added.
        /// Delete acts on the whole list, and Disconnect and Duplicate are disabled for nodes in
        /// it.
        /// </summary>
        protected List<TreeNode> _selectedNodes;

        /// <summary>
        /// When null, PopulateProvidersTree leaves the tree empty, RefreshState returns early and
        /// the idle handler discards queued events.
        /// </summary>
        protected Document _pAcadDocumentActive;

        /// <summary>
        /// Set when the palette was hidden because its document closed or no document became
        /// active. AcadDocumentActivatedHelper uses it to show the palette again.
        /// </summary>
        protected bool _bDocDestroyedAndWasVisible;

        /// <summary>
        /// FIFO of deferred tree updates. Post* methods enqueue and OnApplicationIdle drains,
        /// always ending with an empty queue.
        /// </summary>
        protected Queue<TreeNodeQueuedEvent> _treeNodeQueuedEvents;

        /// <summary>
        /// Last value passed to the AttachedToDocContentEvents setter.
        /// </summary>
        protected bool _bAttachedToDocContentEvents;

        protected unsafe DataConnectGWSEvents* _pGwsEvents;

        protected unsafe DataConnectMapReactorsHandler* _pMapReactors;

        /// <summary>
        /// Gate checked first by RefreshState. The palette state handler turns it off around
        /// re-attachment so that nothing refreshes halfway through.
        /// </summary>
        protected bool _bEnableRefresh;

        /// <summary>
        /// Read by OnFeatureSourceNodeSelected to skip its "same plugin already attached" shortcut.
        /// It is set true only for the span of one queued select.
        /// </summary>
        protected bool _bForceRereshOnFeatureSourceNodeSelected;

        protected bool _bFeatureSourceEventsEnabled;

        protected bool _bLayerSourceEventsEnabled;

        /// <summary>
        /// Bound once to RefreshState in the constructor, so every caller gets the same delegate
        /// instance.
        /// </summary>
        protected RefreshStateEventHandler _pRefreshStateDelegate;

        protected RefreshFeatureSourceEventHandler _pRefreshFeatureSourceDelegate;

        protected RenameFeatureSourceEventHandler _pRenameFeatureSourceDelegate;

        protected RefreshLayerSourceEventHandler _pRefreshLayerSourceDelegate;

        protected RenameLayerSourceEventHandler _pRenameLayerSourceDelegate;

        protected RenameDMLayerNameHandler _pRenameDMLayerNameDelegate;

        /// <summary>
        /// Document manager handlers created in OnLoad and kept in fields with the other three
        /// below.
        /// </summary>
        protected DocumentCollectionEventHandler _pAcadDocumentBecameCurrentEvent;

        protected DocumentCollectionEventHandler _pAcadDocumentCreatedEvent;

        protected DocumentCollectionEventHandler _pAcadDocumentToBeDestroyedEvent;

        protected DocumentCollectionEventHandler _pAcadDocumentActivatedEvent;

        /// <summary>
        /// The constructor builds the designer controls, the four page controls sized for the
        /// monitor DPI, the plugin caches, the event queue and the cached delegates.
        /// </summary>
        public unsafe AcMapDataConnectUI()
        {
            _pApplicationIdleEventHandler = null;
            _pAttachedPlugin = null;
            _pSelectedTreeNode = null;
            _pAcadDocumentActive = null;
            _bDocDestroyedAndWasVisible = false;
            _bAttachedToDocContentEvents = false;
            _pGwsEvents = null;
            _pMapReactors = null;
            _bEnableRefresh = true;
            _bForceRereshOnFeatureSourceNodeSelected = false;
            _bFeatureSourceEventsEnabled = true;
            _bLayerSourceEventsEnabled = true;
            // Stays false unless every step below succeeds. If any step throws, the finally block
            // disposes the base control before the exception leaves the constructor.
            bool flag = false;
            try
            {
                InitializeComponent();
                _selectedNodes = new List<TreeNode>();
                // IntPtr.Zero is passed as the monitor handle to both scale queries.
                double dpiXScale = HiDpi.GetMonitorDpiXScale(IntPtr.Zero);
                double dpiYScale = HiDpi.GetMonitorDpiYScale(IntPtr.Zero);
                // The link is hidden, but its click handler is still wired.
                linkLabelLearnAbout.Visible = false;
                _treeNodeQueuedEvents = new Queue<TreeNodeQueuedEvent>();
                linkLabelLearnAbout.LinkClicked += linkLabelLearnAbout_LinkClicked;
                Layout += AcMapDataConnectUI_Layout;
                // Page size is 500 by 400 logical pixels scaled per axis. For example, X and Y
                // scales of 1.5 give new Size(750, 600).
                int num = Convert.ToInt32(dpiYScale * 400.0);
                int num2 = Convert.ToInt32(dpiXScale * 500.0);
                Size size = new Size(num2, num);
                // The four page controls are created once here and kept for the life of the
                // control. Selection handlers swap them into panelMain instead of creating new
                // ones.
                _pConnectionAddControl = new ConnectionAddControl();
                _pConnectionAddControl.Location = new Point(0, 0);
                _pConnectionAddControl.Name = "connectionAddControl";
                _pConnectionAddControl.Size = size;
                _pConnectionAddControl.Dock = DockStyle.Fill;
                _pConnectionEditControl = new ConnectionEditControl();
                _pConnectionEditControl.Location = new Point(0, 0);
                _pConnectionEditControl.Name = "editConnectionControl";
                _pConnectionEditControl.Size = size;
                _pConnectionEditControl.Dock = DockStyle.Fill;
                _pConnectionBrowseControl = new ConnectionBrowseControl();
                _pConnectionBrowseControl.Location = new Point(0, 0);
                _pConnectionBrowseControl.Name = "connectionBrowseControl";
                _pConnectionBrowseControl.Size = size;
                _pConnectionBrowseControl.Dock = DockStyle.Fill;
                _pConnectionConfigureSourceControl = new ConnectionConfigureSourceControl();
                _pConnectionConfigureSourceControl.Location = new Point(0, 0);
                _pConnectionConfigureSourceControl.Name = "connectionConfigureSourceControl";
                _pConnectionConfigureSourceControl.Size = size;
                _pConnectionConfigureSourceControl.Dock = DockStyle.Fill;
                _pHashConnectionPlugins = new Hashtable();
                _pHashBrowseSchemaPlugins = new Hashtable();
                _pHashConfigureSourcePlugins = new Hashtable();
                // Method-group conversions produce the delegate objects once, so each delegate
                // property returns the same instance and a caller can compare or unsubscribe it
                // reliably.
                _pRefreshStateDelegate = RefreshState;
                _pRefreshFeatureSourceDelegate = RefreshFeatureSource;
                _pRenameFeatureSourceDelegate = FeatureSourceRenamed;
                _pRefreshLayerSourceDelegate = RefreshLayerSource;
                _pRenameLayerSourceDelegate = LayerSourceRenamed;
                _pRenameDMLayerNameDelegate = DMLayerNameRenamed;
                treeViewDataSources.MouseDown += treeViewDataSources_MouseDown;
                treeViewDataSources.HelpRequested += treeViewDataSources_HelpRequested;
                // GC.KeepAlive(this) keeps this object reachable up to this point. The same call
                // ends many methods below.
                GC.KeepAlive(this);
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    // Runs only when construction failed part way, so that the partially built
                    // control is disposed.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Unhooks Application.Idle before disposing the designer components. Without this, the
        /// static Idle event would keep this control alive and keep calling into it.
        /// </summary>
        private void ReleaseResources()
        {
            UnRegisterApplicationIdleHandler();
            components?.Dispose();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Rebuilds the tree from scratch: it detaches the plugin, clears the tree, adds one node
        /// per known provider (each with its feature sources), and shows a warning panel when
        /// nothing could be loaded.
        /// </summary>
        public void PopulateProvidersTree()
        {
            string text = null;
            ArrayList arrayList = null;
            IEnumerator enumerator = null;
            bool flag = false;
            Exception ex = null;
            TreeNode treeNode = null;
            string name = null;
            // The plugin is detached first because its control lives in a page that is about to
            // lose its tree node.
            DetachPlugin();
            // BeginUpdate and EndUpdate bracket the clear and all additions, so the tree repaints
            // once at the end.
            treeViewDataSources.BeginUpdate();
            treeViewDataSources.Nodes.Clear();
            // Sorting is switched on before any node is added, so providers, and children added
            // later, appear in sorted order.
            treeViewDataSources.Sorted = true;
            // True means "show the message panel". It is cleared only after a non-empty provider
            // list has been enumerated and set again if no node was added. With no active
            // document, it stays true and the panel shows an empty message.
            flag = true;
            text = string.Empty;
            try
            {
                if (_pAcadDocumentActive != null)
                {
                    arrayList = FdoProviderHelper.Names;
                    // Counts only nodes actually created. AddProviderNode returns null when the
                    // name is already in the tree.
                    int num = 0;
                    if (arrayList != null && arrayList.Count > 0)
                    {
                        enumerator = arrayList.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                name = (string)enumerator.Current;
                                treeNode = AddProviderNode(name);
                                if (null != treeNode)
                                {
                                    num++;
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator is IDisposable disposable)
                            {
                                disposable.Dispose();
                            }
                        }

                        treeViewDataSources.ExpandAll();
                        flag = false;
                    }

                    // A list that was null or empty also leaves num at zero, so it ends up with
                    // the same failure message as a list whose providers all failed to add.
                    if (0 == num)
                    {
                        text = UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProviders");
                        flag = true;
                    }
                }
            }
            catch (Exception ex2)
            {
                ex = ex2;
                text = UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProviders");
                DataConnectUtils.PushErrorException(ex);
                DataConnectUtils.PushError(text);
            }

            if (flag)
            {
                panelMain.SuspendLayout();
                // The current page control is removed from panelMain so that the warning replaces
                // it.
                panelMain.Controls.Clear();
                try
                {
                    Icon icon = SystemIcons.Warning;
                    // A failure to build the message panel is swallowed so that EndUpdate below
                    // still runs.
                    Module1.ShowMessagePanel(panelMain, text, icon);
                }
                catch (Exception)
                {
                }

                panelMain.ResumeLayout();
            }

            treeViewDataSources.EndUpdate();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates a level-0 node for one provider and fills it with that provider's feature
        /// sources. Returns null without changes if a matching provider node already exists; it
        /// does not return the existing node.
        /// </summary>
        public TreeNode AddProviderNode(string name)
        {
            // GetProviderNode matches by prefix without regard to case, so any existing node whose
            // Name begins with this name counts as a duplicate.
            TreeNode treeNode = GetProviderNode(name);
            if (null != treeNode)
            {
                return null;
            }

            string text = null;
            Provider provider = null;
            try
            {
                provider = FdoProviderHelper.get_Providers(name);
            }
            catch (Exception ex)
            {
                DataConnectUtils.PushErrorException(ex);
                DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProvider"));
            }

            // The short display name is preferred for the label. An empty or null value falls back
            // to the provider key itself.
            text = FdoProviderHelper.Info(provider).DisplayShortName;
            if (string.IsNullOrEmpty(text))
            {
                text = name;
            }

            // For this one short name, the label text comes from a localized resource string.
            if (text == "Topobase")
            {
                text = UIRes.ResourceMgr.Instance.GetString("EnterpriseIndustryModels.AddConnection");
            }

            // The label is built from a localized format string with the display name as its
            // argument.
            string text2 = string.Format(UIRes.ResourceMgr.Instance.GetString("Connection.Add"), text);
            treeNode = treeViewDataSources.Nodes.Add(text2);
            // Name holds the provider key used by every lookup and by plugin and help resolution,
            // while Text is only the visible label.
            treeNode.Name = name;
            RefreshProvider(treeNode);
            // The node must already be in the tree at this point, because AddFeatureSourceNode
            // finds its parent through GetProviderNode.
            PopulateFeatureSourceNodes(treeNode);
            return treeNode;
        }

        /// <summary>
        /// Does nothing when no node matches. Matching follows GetProviderNode's prefix rule.
        /// </summary>
        public void RemoveProviderNode(string name)
        {
            TreeNode providerNode = GetProviderNode(name);
            if (providerNode != null)
            {
                treeViewDataSources.Nodes.Remove(providerNode);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Scans only the top-level nodes and returns the first whose Name starts with name,
        /// ignoring case. For example, "abc" matches a node named "ABCD", but "abcd" does not match
        /// a node named "abc". Returns null for an empty name or no match.
        /// </summary>
        public TreeNode GetProviderNode(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                TreeView treeView = treeViewDataSources;
                if (treeView != null)
                {
                    IEnumerator enumerator = treeView.Nodes.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            TreeNode treeNode = (TreeNode)enumerator.Current;
                            // Compares at most name.Length characters from the start of each node
                            // name, which is what makes this a prefix match.
                            int length = name.Length;
                            string text = treeNode.Name;
                            if (0 == string.Compare(text, 0, name, 0, length, ignoreCase: true))
                            {
                                GC.KeepAlive(this);
                                return treeNode;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Finds the provider node by name and passes it, or null, to the node overload, which
        /// ignores null.
        /// </summary>
        public virtual void RefreshProvider(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
            }
            else
            {
                RefreshProvider(GetProviderNode(name));
            }
        }

        /// <summary>
        /// Sets the node's image from the provider's type reported by FdoProviderHelper. A null
        /// node is ignored.
        /// </summary>
        public void RefreshProvider(TreeNode node)
        {
            if (null != node)
            {
                string text = null;
                Provider provider = null;
                try
                {
                    provider = FdoProviderHelper.get_Providers(node.Name);
                }
                catch (Exception ex)
                {
                    DataConnectUtils.PushErrorException(ex);
                    DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProvider"));
                }

                FdoProviderHelperInfo fdoProviderHelperInfo = FdoProviderHelper.Info(provider);
                text = null;
                switch (fdoProviderHelperInfo.ProviderType)
                {
                    // The zero value of the enum gets the same image as an RDBMS provider.
                    case default(FdoProviderType):
                        text = "rdbms_provider";
                        break;
                    case FdoProviderType.Server:
                        text = "server_provider";
                        break;
                    case FdoProviderType.Rdbms:
                        text = "rdbms_provider";
                        break;
                    case FdoProviderType.File:
                        text = "file_provider";
                        break;
                    case FdoProviderType.Raster:
                        text = "raster_provider";
                        break;
                }

                // Provider types not listed above fall through with text null, and the node is
                // left with no image.
                if (text != null)
                {
                    node.ImageKey = text;
                    node.SelectedImageKey = text;
                }
                else
                {
                    node.ImageIndex = -1;
                    node.SelectedImageIndex = -1;
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Shows the add-connection page for a provider node and puts the provider's connection
        /// plugin control into its inner panel. If the plugin or its control cannot be obtained, a
        /// warning is shown in the inner panel.
        /// </summary>
        public void OnProviderNodeSelected(TreeNode node)
        {
            if (null != node && null != _pConnectionAddControl)
            {
                IDataConnectPlugin iDataConnectPlugin = LookupConnectionPlugin(node.Name);
                // Layout is suspended on the control, panelMain and the page, and resumed in
                // reverse order at the end, so the whole swap is laid out once.
                SuspendLayout();
                panelMain.SuspendLayout();
                _pConnectionAddControl.SuspendLayout();
                // The page is swapped in only when it is not already the one shown, so reselecting
                // another provider reuses the visible page.
                if (!panelMain.Controls.Contains(_pConnectionAddControl))
                {
                    panelMain.Controls.Clear();
                    panelMain.Controls.Add(_pConnectionAddControl);
                }

                // Init runs before the plugin control is read, so the page is set up for this
                // provider even if the plugin fails.
                _pConnectionAddControl.Init(this, node.Name);
                Panel panel = _pConnectionAddControl.panelPluginControl;
                // Without a host panel there is nowhere to put the plugin control, so the plugin
                // is treated as unavailable.
                if (null == panel)
                {
                    iDataConnectPlugin = null;
                }

                if (null != iDataConnectPlugin)
                {
                    Control control = null;
                    Exception ex = null;
                    try
                    {
                        // Reading PluginControl may throw. The exception is kept and reported only
                        // if no control was obtained.
                        control = iDataConnectPlugin.PluginControl;
                    }
                    catch (Exception ex2)
                    {
                        ex = ex2;
                    }

                    if (null == control)
                    {
                        // The previous plugin is detached even on failure, so the warning never
                        // sits beside a still-attached plugin.
                        DetachPlugin();
                        string msg = UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadConnectionControl");
                        panel.Controls.Clear();
                        try
                        {
                            Module1.ShowMessagePanel(panel, msg, SystemIcons.Warning);
                        }
                        catch (Exception)
                        {
                        }

                        if (ex != null)
                        {
                            DataConnectUtils.PushErrorException(ex);
                        }

                        DataConnectUtils.PushError(msg);
                    }
                    else
                    {
                        // The old plugin is detached before its control is removed and the new one
                        // attached. AttachPlugin would refuse while another plugin is still
                        // attached.
                        DetachPlugin();
                        panel.Controls.Clear();
                        panel.Controls.Add(control);
                        AttachPlugin(iDataConnectPlugin);
                    }
                }
                else
                {
                    // With no plugin for this provider, the inner panel is emptied and nothing
                    // stays attached.
                    DetachPlugin();
                    if (panel != null)
                    {
                        panel.Controls.Clear();
                    }
                }

                _pConnectionAddControl.ResumeLayout();
                panelMain.ResumeLayout();
                ResumeLayout();
            }
        }

        /// <summary>
        /// Adds a node for each feature source that FdoProviderHelper lists for this provider.
        /// Names that AddFeatureSourceNode rejects are skipped without notice.
        /// </summary>
        public void PopulateFeatureSourceNodes(TreeNode nodeProvider)
        {
            ArrayList arrayList = FdoProviderHelper.DependentFeatureSources(nodeProvider.Name);
            if (null == arrayList)
            {
                GC.KeepAlive(this);
                return;
            }

            IEnumerator enumerator = arrayList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string name = (string)enumerator.Current;
                    AddFeatureSourceNode(name);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a level-1 node under its provider for a feature source given either as a plain name
        /// or as a URI. The node then gets a context menu, has its state refreshed and is filled
        /// with its primary layer sources. Returns null for an empty, duplicate, unknown or
        /// orphaned name.
        /// </summary>
        public TreeNode AddFeatureSourceNode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
                return null;
            }

            TreeNode treeNode;
            string text = name;
            string text2 = name;
            // Works out both forms of the name: text ends up as the plain name and text2 as the
            // URI. The plain name becomes the node key and text, and the URI is stored in Tag for
            // GetFeatureSourceNode.
            if (FeatureSourceHelper.IsURIName(name))
            {
                text = FeatureSourceHelper.NameForURI(name);
            }
            else
            {
                text2 = FeatureSourceHelper.URIForName(name);
            }

            // A source already in the tree is not added again, and null is returned in place of
            // the existing node.
            if (null != GetFeatureSourceNode(text))
            {
                return null;
            }

            // The feature source must be registered with FeatureSourceHelper. Otherwise only a
            // debug message is written.
            if (!FeatureSourceHelper.Contains(text))
            {
                System.Diagnostics.Debug.WriteLine("ERROR: AddFeatureSourceNode() called but FeatureSource '" + text + "' not found.");
                GC.KeepAlive(this);
                return null;
            }

            // The parent is found by the provider name of the feature source. If that provider has
            // no node, the feature source is not shown.
            TreeNode providerNode = GetProviderNode(FeatureSourceHelper.ProviderName(text));
            if (null == providerNode)
            {
                GC.KeepAlive(this);
                return null;
            }

            // Key and text are both the plain name. Later renames update both, along with Tag.
            treeNode = providerNode.Nodes.Add(text, text);
            treeNode.Tag = text2;
            AddFeatureSourceContextMenu(treeNode);
            RefreshFeatureSource(treeNode);
            // Layer sources are added after the node is in the tree, because AddLayerSourceNode
            // finds this node through GetFeatureSourceNode.
            PopulateLayerSourceNodes(treeNode);
            providerNode.Expand();
            if (treeNode.Nodes.Count > 0)
            {
                // Selecting the last layer source child makes the most recently listed layer
                // source the current selection whenever a feature source with layer sources is
                // added.
                treeViewDataSources.SelectedNode = treeNode.Nodes[treeNode.Nodes.Count - 1];
            }

            GC.KeepAlive(this);
            return treeNode;
        }

        /// <summary>
        /// Removes the matching level-1 node. An empty or unknown name does nothing.
        /// </summary>
        public void RemoveFeatureSourceNode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
                return;
            }

            TreeNode featureSourceNode = GetFeatureSourceNode(name);
            if (null != featureSourceNode)
            {
                // Level-1 nodes always have a provider parent, so Parent is not null here.
                featureSourceNode.Parent.Nodes.Remove(featureSourceNode);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Finds a level-1 node by plain name or URI, ignoring case. When a URI form is known, only
        /// Tag (the stored URI) is compared; the Name comparison is used only when no URI is
        /// available.
        /// </summary>
        public TreeNode GetFeatureSourceNode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
                return null;
            }

            string text = name;
            string text2 = name;
            if (FeatureSourceHelper.IsURIName(name))
            {
                text = FeatureSourceHelper.NameForURI(name);
            }
            else
            {
                text2 = FeatureSourceHelper.URIForName(name);
            }

            IEnumerator enumerator = treeViewDataSources.Nodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IEnumerator enumerator2 = ((TreeNode)enumerator.Current).Nodes.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            TreeNode treeNode = (TreeNode)enumerator2.Current;
                            // text2 is null only when URIForName returned null for a plain name,
                            // so the Name comparison below is the fallback for that case.
                            if (text2 != null)
                            {
                                // Tag is set to the URI when the node is created and on rename, so
                                // every level-1 node is expected to have one here.
                                if (0 != string.Compare(treeNode.Tag.ToString(), text2, ignoreCase: true))
                                {
                                    continue;
                                }

                                GC.KeepAlive(this);
                                return treeNode;
                            }

                            if (0 == string.Compare(treeNode.Name, text, ignoreCase: true))
                            {
                                GC.KeepAlive(this);
                                return treeNode;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable2)
                {
                    disposable2.Dispose();
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Resolves the node by plain name or URI and passes it, or null when nothing matches, to
        /// the node overload.
        /// </summary>
        public virtual void RefreshFeatureSource(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
            }
            else
            {
                RefreshFeatureSource(GetFeatureSourceNode(name));
            }
        }

        /// <summary>
        /// Gives a feature source node its own menu with Disconnect, a separator, Duplicate and
        /// Delete. The node is stored in the strip's Tag and in each item's Tag. The click handlers
        /// read it back through Owner.Tag, and the Opening handler finds items by their Name.
        /// </summary>
        public void AddFeatureSourceContextMenu(TreeNode node)
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Tag = node;
            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(UIRes.ResourceMgr.Instance.GetString("FeatureSourceContextMenu.Disconnect"));
            toolStripMenuItem.Name = "Disconnect";
            toolStripMenuItem.Tag = node;
            toolStripMenuItem.Click += ConnectionMenu_Disconnect_Click;
            contextMenuStrip.Items.Add(toolStripMenuItem);
            contextMenuStrip.Items.Add("-");
            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(UIRes.ResourceMgr.Instance.GetString("FeatureSourceContextMenu.Duplicate"));
            toolStripMenuItem2.Name = "Duplicate";
            toolStripMenuItem2.Tag = node;
            toolStripMenuItem2.Click += ConnectionMenu_Duplicate_Click;
            contextMenuStrip.Items.Add(toolStripMenuItem2);
            ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(UIRes.ResourceMgr.Instance.GetString("FeatureSourceContextMenu.Delete"));
            toolStripMenuItem3.Name = "Delete";
            toolStripMenuItem3.Tag = node;
            toolStripMenuItem3.Click += ConnectionMenu_Delete_Click;
            contextMenuStrip.Items.Add(toolStripMenuItem3);
            // Items are enabled or disabled at each opening, from the current connection state and
            // multi-selection.
            contextMenuStrip.Opening += ConnectionMenu_Opening;
            node.ContextMenuStrip = contextMenuStrip;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Shows the page for a feature source node. A connected source gets the browse page with
        /// the browse-schema plugin, and a disconnected one gets the edit page with the connection
        /// plugin. The panel is left as it is when the same plugin is already attached for this
        /// source, unless a forced refresh is in effect.
        /// </summary>
        public void OnFeatureSourceNodeSelected(TreeNode node)
        {
            if (null != node && null != node.Parent)
            {
                // The plugin is chosen by the provider key of the parent node, not by the feature
                // source.
                string text = node.Parent.Name;
                string text2 = node.Name;
                bool flag = FeatureSourceHelper.IsConnected(text2);
                Control control;
                Panel panel;
                IDataConnectPlugin iDataConnectPlugin;
                if (flag)
                {
                    control = _pConnectionBrowseControl;
                    panel = _pConnectionBrowseControl.panelPluginControl;
                    iDataConnectPlugin = LookupBrowseSchemaPlugin(text);
                    if (_pConnectionBrowseControl != null)
                    {
                        // The browse page is initialized with the feature source name, while the
                        // edit page below is initialized with the provider name.
                        _pConnectionBrowseControl.Init(this, text2);
                    }
                }
                else
                {
                    control = _pConnectionEditControl;
                    panel = _pConnectionEditControl.panelPluginControl;
                    iDataConnectPlugin = LookupConnectionPlugin(text);
                    if (_pConnectionEditControl != null)
                    {
                        _pConnectionEditControl.Init(this, text);
                    }
                }

                if (null != control && null != panel)
                {
                    // A node for a source that is no longer registered still switches the page,
                    // but with no plugin, which leaves the inner panel empty.
                    if (!FeatureSourceHelper.Contains(text2))
                    {
                        System.Diagnostics.Debug.WriteLine("ERROR: OnFeatureSourceNodeSelected() call but FeatureSource '" + text2 + "' not found.");
                        iDataConnectPlugin = null;
                    }

                    if (!_bForceRereshOnFeatureSourceNodeSelected)
                    {
                        IDataConnectPlugin attachedPlugin = _pAttachedPlugin;
                        // Shortcut: the same plugin instance is already attached and reports this
                        // source as both its connection and feature source name, so the page is
                        // kept to avoid rebuilding the plugin control.
                        if (attachedPlugin != null && iDataConnectPlugin == attachedPlugin && attachedPlugin.ConnectionName == text2 && _pAttachedPlugin.FeatureSourceName == text2)
                        {
                            GC.KeepAlive(this);
                            return;
                        }
                    }

                    SuspendLayout();
                    panelMain.SuspendLayout();
                    control.SuspendLayout();
                    // The page is swapped into panelMain only if it is not already shown there.
                    // This matters because the page changes when the source switches between
                    // connected and disconnected.
                    if (!panelMain.Controls.Contains(control))
                    {
                        panelMain.Controls.Clear();
                        panelMain.Controls.Add(control);
                    }

                    if (null != iDataConnectPlugin)
                    {
                        Control control2 = null;
                        Exception ex = null;
                        try
                        {
                            // A throwing PluginControl getter is treated like a null control. The
                            // exception is reported together with the warning.
                            control2 = iDataConnectPlugin.PluginControl;
                        }
                        catch (Exception ex2)
                        {
                            ex = ex2;
                        }

                        if (null == control2)
                        {
                            DetachPlugin();
                            string msg = UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadConnectionControl");
                            panel.Controls.Clear();
                            try
                            {
                                Module1.ShowMessagePanel(panel, msg, SystemIcons.Warning);
                            }
                            catch (Exception)
                            {
                            }

                            if (ex != null)
                            {
                                DataConnectUtils.PushErrorException(ex);
                            }

                            DataConnectUtils.PushError(msg);
                        }
                        else
                        {
                            // Detach comes before attach because AttachPlugin returns false while
                            // another plugin is attached.
                            DetachPlugin();
                            panel.Controls.Clear();
                            panel.Controls.Add(control2);
                            AttachPlugin(iDataConnectPlugin);
                        }
                    }
                    else
                    {
                        DetachPlugin();
                        panel.Controls.Clear();
                    }

                    control.ResumeLayout();
                    panelMain.ResumeLayout();
                    ResumeLayout();
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Adds a level-2 node for each primary layer source of this feature source. The names come
        /// from FeatureSourceHelper keyed by the node's Name.
        /// </summary>
        public void PopulateLayerSourceNodes(TreeNode nodeConnection)
        {
            ArrayList arrayList = FeatureSourceHelper.PrimaryLayerSourceNames(nodeConnection.Name);
            if (null == arrayList)
            {
                GC.KeepAlive(this);
                return;
            }

            IEnumerator enumerator = arrayList.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string name = (string)enumerator.Current;
                    AddLayerSourceNode(name);
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds a level-2 node for a registered layer source under its feature source node. The key
        /// is the layer source name and the text is its element name. Returns null for an empty,
        /// unregistered or duplicate name, or when the parent or the element name is missing.
        /// </summary>
        public TreeNode AddLayerSourceNode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
                return null;
            }

            // The name must be registered with LayerSourceHelper, checked case-sensitively here,
            // before anything is added.
            if (!LayerSourceHelper.Names.Contains(name))
            {
                System.Diagnostics.Debug.WriteLine("ERROR: AddLayerSourceNode() called but LayerSource '" + name + "' not found.");
                GC.KeepAlive(this);
                return null;
            }

            // The duplicate check uses GetLayerSourceNode, which ignores case.
            if (null != GetLayerSourceNode(name))
            {
                return null;
            }

            TreeNode featureSourceNode = GetFeatureSourceNode(LayerSourceHelper.FeatureSourceName(name));
            if (null == featureSourceNode)
            {
                GC.KeepAlive(this);
                return null;
            }

            // The visible text is the element name. Without one, no node is created.
            string text = LayerSourceHelper.ToDMElementName(name);
            if (string.IsNullOrEmpty(text))
            {
                GC.KeepAlive(this);
                return null;
            }

            string text2 = FeatureSourceHelper.ProviderName(LayerSourceHelper.FeatureSourceName(name));
            TreeNodeCollection nodes = featureSourceNode.Nodes;
            // For one specific provider name, the displayed text passes through
            // DataConnectUtils.ReplaceDot. The empty-name sweep in RemoveLayerSourceNode accepts
            // both forms of the text for this reason.
            string text3 = (text2 == "Autodesk.ArcGISPro.4.2") ? DataConnectUtils.ReplaceDot(text) : text;
            // Key is the layer source name, text is the display form. Renames update these
            // separately through LayerSourceRenamed and DMLayerNameRenamed.
            TreeNode treeNode = nodes.Add(name, text3);
            RefreshLayerSource(treeNode);
            AddLayerSourceContextMenu(treeNode);
            return treeNode;
        }

        /// <summary>
        /// With a name, removes that one level-2 node. With an empty or null name, removes every
        /// level-2 node that is no longer registered or whose text matches no current element name.
        /// </summary>
        public void RemoveLayerSourceNode(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                TreeNode layerSourceNode = GetLayerSourceNode(name);
                if (null == layerSourceNode)
                {
                    return;
                }

                TreeNode parent = layerSourceNode.Parent;
                if (null == parent)
                {
                    GC.KeepAlive(this);
                    return;
                }

                parent.Nodes.Remove(layerSourceNode);
            }
            else
            {
                // Collects each valid display text in both forms, raw and dot-replaced, so that
                // nodes shown in either form survive the sweep.
                ArrayList arrayList = new ArrayList();
                ArrayList names = LayerSourceHelper.Names;
                IEnumerator enumerator = names.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string text = LayerSourceHelper.ToDMElementName((string)enumerator.Current);
                        if (!string.IsNullOrEmpty(text))
                        {
                            arrayList.Add(text);
                            arrayList.Add(DataConnectUtils.ReplaceDot(text));
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }

                // Stale nodes are first gathered and only removed after the walk, because removing
                // nodes from a collection while enumerating it would invalidate the enumerator.
                ArrayList arrayList2 = new ArrayList();
                IEnumerator enumerator2 = treeViewDataSources.Nodes.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        IEnumerator enumerator3 = ((TreeNode)enumerator2.Current).Nodes.GetEnumerator();
                        try
                        {
                            while (enumerator3.MoveNext())
                            {
                                IEnumerator enumerator4 = ((TreeNode)enumerator3.Current).Nodes.GetEnumerator();
                                try
                                {
                                    while (enumerator4.MoveNext())
                                    {
                                        TreeNode treeNode = (TreeNode)enumerator4.Current;
                                        // A node is stale if its key is not a registered layer
                                        // source, checked case-sensitively, or its text matches no
                                        // element name. For example, a node keyed by a deleted
                                        // layer source is removed even if its text still matches.
                                        if (!names.Contains(treeNode.Name) || !arrayList.Contains(treeNode.Text))
                                        {
                                            arrayList2.Add(treeNode);
                                        }
                                    }
                                }
                                finally
                                {
                                    if (enumerator4 is IDisposable disposable2)
                                    {
                                        disposable2.Dispose();
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator3 is IDisposable disposable3)
                            {
                                disposable3.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable disposable4)
                    {
                        disposable4.Dispose();
                    }
                }

                // All removals happen inside one BeginUpdate and EndUpdate pair, so the tree
                // repaints once.
                treeViewDataSources.BeginUpdate();
                IEnumerator enumerator5 = arrayList2.GetEnumerator();
                try
                {
                    while (enumerator5.MoveNext())
                    {
                        TreeNode treeNode2 = (TreeNode)enumerator5.Current;
                        TreeNode parent2 = treeNode2.Parent;
                        if (null == parent2)
                        {
                            continue;
                        }

                        parent2.Nodes.Remove(treeNode2);
                    }
                }
                finally
                {
                    if (enumerator5 is IDisposable disposable5)
                    {
                        disposable5.Dispose();
                    }
                }

                treeViewDataSources.EndUpdate();
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Searches only level-2 nodes, across all providers and feature sources, for a Name equal
        /// to name ignoring case. Returns the first match, or null for an empty name or no match.
        /// </summary>
        public TreeNode GetLayerSourceNode(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
                return null;
            }

            IEnumerator enumerator = treeViewDataSources.Nodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IEnumerator enumerator2 = ((TreeNode)enumerator.Current).Nodes.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            IEnumerator enumerator3 = ((TreeNode)enumerator2.Current).Nodes.GetEnumerator();
                            try
                            {
                                while (enumerator3.MoveNext())
                                {
                                    TreeNode treeNode = (TreeNode)enumerator3.Current;
                                    if (0 == string.Compare(treeNode.Name, name, ignoreCase: true))
                                    {
                                        GC.KeepAlive(this);
                                        return treeNode;
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator3 is IDisposable disposable)
                                {
                                    disposable.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 is IDisposable disposable2)
                        {
                            disposable2.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable3)
                {
                    disposable3.Dispose();
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Resolves the layer source node and passes it, or null when no node matches, to the node
        /// overload.
        /// </summary>
        public virtual void RefreshLayerSource(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
            }
            else
            {
                RefreshLayerSource(GetLayerSourceNode(name));
            }
        }

        public void AddLayerSourceContextMenu(TreeNode node)
        {
        }

        /// <summary>
        /// Shows the configure page for a layer source node and puts in the provider's
        /// configure-source plugin, found through the grandparent node. The plugin is left out if
        /// the layer source is unregistered or its feature source is missing or disconnected.
        /// </summary>
        public void OnLayerSourceNodeSelected(TreeNode node)
        {
            if (null != node && null != node.Parent && null != node.Parent.Parent)
            {
                string name = node.Parent.Parent.Name;
                string text = node.Parent.Name;
                string name2 = node.Name;
                IDataConnectPlugin iDataConnectPlugin = LookupConfigureSourcePlugin(name);
                // Init runs before the shortcut check, so the page is re-initialized for this
                // layer source even when the attached plugin is kept.
                _pConnectionConfigureSourceControl.Init(this, name2);
                IDataConnectPlugin attachedPlugin = _pAttachedPlugin;
                // Shortcut: the same plugin instance is already attached for this exact feature
                // source and layer source, so the panel is left unchanged. There is no force flag
                // for layer sources.
                if (attachedPlugin != null && iDataConnectPlugin == attachedPlugin && attachedPlugin.ConnectionName == text && _pAttachedPlugin.FeatureSourceName == text && _pAttachedPlugin.LayerSourceName == name2)
                {
                    GC.KeepAlive(this);
                    return;
                }

                if (!LayerSourceHelper.Names.Contains(name2))
                {
                    System.Diagnostics.Debug.WriteLine("ERROR: OnLayerSourceNodeSelected() call but LayerSource '" + name2 + "' not found.");
                    iDataConnectPlugin = null;
                }

                // Configuration needs a live connection. For a disconnected feature source the
                // page still appears, but its plugin panel is emptied.
                if (!FeatureSourceHelper.Contains(text) || !FeatureSourceHelper.IsConnected(text))
                {
                    iDataConnectPlugin = null;
                }

                if (null == this._pConnectionConfigureSourceControl)
                {
                    return;
                }

                SuspendLayout();
                panelMain.SuspendLayout();
                _pConnectionConfigureSourceControl.SuspendLayout();
                // The configure page replaces whatever page panelMain showed before, but only if
                // it is not already there.
                if (!panelMain.Controls.Contains(_pConnectionConfigureSourceControl))
                {
                    panelMain.Controls.Clear();
                    panelMain.Controls.Add(_pConnectionConfigureSourceControl);
                }

                Panel panel = _pConnectionConfigureSourceControl.panelPluginControl;
                if (null != iDataConnectPlugin)
                {
                    Control control = null;
                    Exception ex = null;
                    try
                    {
                        control = iDataConnectPlugin.PluginControl;
                    }
                    catch (Exception ex2)
                    {
                        ex = ex2;
                    }

                    // A missing plugin control, whether the getter returned null or threw, is
                    // reported as a load failure with a warning in the panel.
                    if (null == control)
                    {
                        DetachPlugin();
                        string msg = UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadConnectionControl");
                        panel.Controls.Clear();
                        try
                        {
                            Module1.ShowMessagePanel(panel, msg, SystemIcons.Warning);
                        }
                        catch (Exception)
                        {
                        }

                        if (ex != null)
                        {
                            DataConnectUtils.PushErrorException(ex);
                        }

                        DataConnectUtils.PushError(msg);
                    }
                    else
                    {
                        DetachPlugin();
                        panel.Controls.Clear();
                        panel.Controls.Add(control);
                        AttachPlugin(iDataConnectPlugin);
                    }
                }
                else
                {
                    // The panel null check here matters because this branch also runs when the
                    // page has no inner panel.
                    DetachPlugin();
                    if (panel != null)
                    {
                        panel.Controls.Clear();
                    }
                }

                _pConnectionConfigureSourceControl.ResumeLayout();
                panelMain.ResumeLayout();
                ResumeLayout();
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Rebuilds the whole tree and reselects a provider. It does nothing when EnableRefresh is
        /// off or no document is active.
        /// </summary>
        public virtual void RefreshState()
        {
            if (!EnableRefresh)
            {
                return;
            }

            if (null == _pAcadDocumentActive)
            {
                GC.KeepAlive(this);
                return;
            }

            // PopulateProvidersTree detaches any plugin and clears every node, so any selection or
            // multi-selection held before this point no longer refers to nodes in the tree.
            PopulateProvidersTree();
            if (_pAcadDocumentActive != null)
            {
                Enabled = true;
                // Selection falls back in this order: the provider saved last time, then a fixed
                // provider key, then the first top-level node. Because of the prefix rule in
                // GetProviderNode, a saved key can match a longer node name.
                TreeNode providerNode = GetProviderNode(LoadLastSelectedProvider());
                if (null == providerNode)
                {
                    providerNode = GetProviderNode("OSGeo.SHP.4.2");
                }

                if (null != providerNode)
                {
                    treeViewDataSources.SelectedNode = providerNode;
                }
                else if (treeViewDataSources.Nodes.Count > 0)
                {
                    treeViewDataSources.SelectedNode = treeViewDataSources.Nodes[0];
                }

                // Focus moves to the tree, so keyboard use and F1 help apply to the reselected
                // node.
                treeViewDataSources.Focus();
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Selects the provider node and shows its add page directly. Unknown or empty names are
        /// ignored.
        /// </summary>
        public virtual void SelectProvider(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                TreeNode providerNode = GetProviderNode(name);
                if (providerNode != null)
                {
                    treeViewDataSources.SelectedNode = providerNode;
                    OnProviderNodeSelected(providerNode);
                }
            }
        }

        /// <summary>
        /// Deferred: the node is added on the next idle pass in which the palette is visible and a
        /// document is active. Otherwise the queue is cleared and the add is lost.
        /// </summary>
        public virtual void FeatureSourceAdded(string name)
        {
            PostAddFeatureSourceNode(name);
        }

        /// <summary>
        /// Selects the feature source node, found by plain name or URI, and shows its page. Without
        /// a forced refresh, an attachment that already matches is kept.
        /// </summary>
        public virtual void SelectFeatureSource(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                TreeNode featureSourceNode = GetFeatureSourceNode(name);
                if (featureSourceNode != null)
                {
                    treeViewDataSources.SelectedNode = featureSourceNode;
                    OnFeatureSourceNodeSelected(featureSourceNode);
                }
            }
        }

        /// <summary>
        /// The node's Name and Text change, and Tag is set to the URI form of the new name so URI
        /// lookups find this node.
        /// </summary>
        public virtual void FeatureSourceRenamed(string nameOld, string nameNew)
        {
            if (!string.IsNullOrEmpty(nameOld) && !string.IsNullOrEmpty(nameNew))
            {
                TreeNode featureSourceNode = GetFeatureSourceNode(nameOld);
                if (null != featureSourceNode)
                {
                    featureSourceNode.Name = nameNew;
                    featureSourceNode.Text = nameNew;
                    featureSourceNode.Tag = FeatureSourceHelper.IsURIName(nameNew) ? nameNew : FeatureSourceHelper.URIForName(nameNew);
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Deferred through the queue, with the same idle conditions as the other Post* methods.
        /// </summary>
        public virtual void FeatureSourceRemoved(string name)
        {
            PostRemoveFeatureSourceNode(name);
        }

        /// <summary>
        /// Deferred. Consecutive adds posted while an add event is at the front of the queue are
        /// merged into that one event.
        /// </summary>
        public virtual void LayerSourceAdded(string name)
        {
            PostAddLayerSourceNode(name);
        }

        /// <summary>
        /// Selects the layer source node and shows its configure page. Empty or unknown names are
        /// ignored.
        /// </summary>
        public virtual void SelectLayerSource(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                GC.KeepAlive(this);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                TreeNode layerSourceNode = GetLayerSourceNode(name);
                if (layerSourceNode != null)
                {
                    treeViewDataSources.SelectedNode = layerSourceNode;
                    OnLayerSourceNodeSelected(layerSourceNode);
                }
            }
        }

        /// <summary>
        /// Only the node key changes. The displayed text stays until DMLayerNameRenamed sets it.
        /// </summary>
        public virtual void LayerSourceRenamed(string nameOld, string nameNew)
        {
            if (!string.IsNullOrEmpty(nameOld) && !string.IsNullOrEmpty(nameNew))
            {
                TreeNode layerSourceNode = GetLayerSourceNode(nameOld);
                if (null != layerSourceNode)
                {
                    layerSourceNode.Name = nameNew;
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Only the displayed text changes. The key stays the layer source name, so lookups by name
        /// keep working.
        /// </summary>
        public virtual void DMLayerNameRenamed(string layerSourceName, string dmLayerNameNew)
        {
            if (!string.IsNullOrEmpty(layerSourceName) && !string.IsNullOrEmpty(dmLayerNameNew))
            {
                TreeNode layerSourceNode = GetLayerSourceNode(layerSourceName);
                if (null != layerSourceNode)
                {
                    layerSourceNode.Text = dmLayerNameNew;
                    GC.KeepAlive(this);
                }
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Deferred. An empty name posted here becomes the full stale-node sweep when replayed.
        /// </summary>
        public virtual void LayerSourceRemoved(string name)
        {
            PostRemoveLayerSourceNode(name);
        }

        /// <summary>
        /// Queues a state refresh and then a selection. The queue is FIFO, so the node's state is
        /// updated before the page is rebuilt for the new connection state.
        /// </summary>
        public virtual void ConnectedToFeatureSource(string name)
        {
            PostRefreshFeatureSource(name);
            PostSelectFeatureSource(name, forceRefresh: false);
        }

        /// <summary>
        /// Uses the same two queued steps as a connect: refresh the node, then reselect it so that
        /// the edit page replaces the browse page.
        /// </summary>
        public virtual void DisconnectedFromFeatureSource(string name)
        {
            PostRefreshFeatureSource(name);
            PostSelectFeatureSource(name, forceRefresh: false);
        }

        /// <summary>
        /// Stored and returned without any other effect. Starts true.
        /// </summary>
        public virtual bool FeatureSourceEventsEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _bFeatureSourceEventsEnabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _bFeatureSourceEventsEnabled = value;
            }
        }

        /// <summary>
        /// Stored and returned without any other effect. Starts true.
        /// </summary>
        public virtual bool LayerSourceEventsEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _bLayerSourceEventsEnabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _bLayerSourceEventsEnabled = value;
            }
        }

        /// <summary>
        /// Every Post* method only enqueues. The tree is changed later in OnApplicationIdle, after
        /// the idle handler has been registered.
        /// </summary>
        public void PostAddFeatureSourceNode(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new AddFeatureSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        public void PostRemoveFeatureSourceNode(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new RemoveFeatureSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// forceRefresh is carried in the event and applied only while that one selection runs.
        /// </summary>
        public void PostSelectFeatureSource(string name, [MarshalAs(UnmanagedType.U1)] bool forceRefresh)
        {
            _treeNodeQueuedEvents.Enqueue(new SelectFeatureSourceNodeQueuedEvent(name, forceRefresh));
            GC.KeepAlive(this);
        }

        public void PostRefreshFeatureSource(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new RefreshFeatureSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        public void PostFeatureSourceRenamed(string nameOld, string nameNew)
        {
            _treeNodeQueuedEvents.Enqueue(new RenameFeatureSourceNodeQueuedEvent(nameOld, nameNew));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Merges consecutive layer source adds. If the front (oldest) queued event is an add-layer
        /// event, the name is appended to it. Otherwise a new add event is enqueued. For example,
        /// with an empty queue, posting A then B yields one event holding A and B.
        /// </summary>
        public void PostAddLayerSourceNode(string name)
        {
            if (_treeNodeQueuedEvents.Count == 0)
            {
                _treeNodeQueuedEvents.Enqueue(new AddLayerSourceNodeQueuedEvent(name));
                GC.KeepAlive(this);
                return;
            }

            // Peek looks at the front of the queue, not the newest item. If the front is an
            // add-layer event, the name joins that batch even when other events were queued after
            // it.
            if (_treeNodeQueuedEvents.Peek() is AddLayerSourceNodeQueuedEvent addLayerSourceNodeQueuedEvent)
            {
                addLayerSourceNodeQueuedEvent.AddAnotherLayerSource(name);
            }
            else
            {
                _treeNodeQueuedEvents.Enqueue(new AddLayerSourceNodeQueuedEvent(name));
            }

            GC.KeepAlive(this);
        }

        public void PostRemoveLayerSourceNode(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new RemoveLayerSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        public void PostSelectLayerSource(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new SelectLayerSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        public void PostRefreshLayerSource(string name)
        {
            _treeNodeQueuedEvents.Enqueue(new RefreshLayerSourceNodeQueuedEvent(name));
            GC.KeepAlive(this);
        }

        public void PostLayerSourceRenamed(string nameOld, string nameNew)
        {
            _treeNodeQueuedEvents.Enqueue(new RenameLayerSourceNodeQueuedEvent(nameOld, nameNew));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Queues a full rebuild. When replayed, it runs RefreshState, which is still subject to
        /// EnableRefresh at that moment.
        /// </summary>
        public void PostRefreshState()
        {
            _treeNodeQueuedEvents.Enqueue(new RefreshStateQueuedEvent());
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Setting this calls AttachToActiveDocument with the new value before the flag is stored.
        /// The getter returns that stored value.
        /// </summary>
        public bool AttachedToDocContentEvents
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _bAttachedToDocContentEvents;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                AttachToActiveDocument(value);
                _bAttachedToDocContentEvents = value;
            }
        }

        /// <summary>
        /// On Show, refresh is held off while document attachment is turned off and on again, then
        /// allowed again, and a rebuild is queued. On any other state, the selected provider is
        /// saved before detaching and disabling refresh.
        /// </summary>
        public void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e)
        {
            if (StateEventIndex.Show == e.NewState)
            {
                EnableRefresh = false;
                // Setting false and then true forces a fresh attachment even if the flag was
                // already true.
                AttachedToDocContentEvents = false;
                AttachedToDocContentEvents = true;
                EnableRefresh = true;
                PostRefreshState();
            }
            else
            {
                // The provider is saved while the tree still holds the selection, so RefreshState
                // can restore it after the palette is shown again.
                SaveLastSelectedProvider();
                AttachedToDocContentEvents = false;
                EnableRefresh = false;
            }
        }

        /// <summary>
        /// Acts only when not in SDI mode. In SDI mode, AcadDocumentCreated takes this role, so a
        /// document switch is handled once in either mode.
        /// </summary>
        public void AcadDocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            if (!Module1.InSDIMode())
            {
                AcadDocumentActivatedHelper();
            }
        }

        public void AcadDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (Module1.InSDIMode())
            {
                AcadDocumentActivatedHelper();
            }
        }

        /// <summary>
        /// Acts only for the document this control is attached to. It saves the provider, detaches,
        /// and hides a visible palette while remembering to show it again.
        /// </summary>
        public void AcadDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            Document document = _pAcadDocumentActive;
            if (e.Document == document)
            {
                SaveLastSelectedProvider();
                AttachedToDocContentEvents = false;
                if (DataConnectExtApp.PaletteSet.Visible)
                {
                    DataConnectExtApp.PaletteSet.Visible = false;
                    _bDocDestroyedAndWasVisible = true;
                }
            }
        }

        /// <summary>
        /// A null document means none is active. A visible palette is hidden and marked to reappear
        /// on the next activation.
        /// </summary>
        public void AcadDocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == null && DataConnectExtApp.PaletteSet.Visible)
            {
                DataConnectExtApp.PaletteSet.Visible = false;
                _bDocDestroyedAndWasVisible = true;
            }
        }

        /// <summary>
        /// Always detaches first. If the palette was hidden because its document went away, it is
        /// shown again and this call does nothing more. Otherwise it attaches to the new document
        /// and queues a rebuild.
        /// </summary>
        public void AcadDocumentActivatedHelper()
        {
            AttachedToDocContentEvents = false;
            if (_bDocDestroyedAndWasVisible)
            {
                _bDocDestroyedAndWasVisible = false;
                DataConnectExtApp.PaletteSet.Visible = true;
            }
            else
            {
                AttachedToDocContentEvents = true;
                PostRefreshState();
            }
        }

        public RefreshStateEventHandler RefreshStateDelegate
        {
            get
            {
                return _pRefreshStateDelegate;
            }
        }

        public RefreshFeatureSourceEventHandler RefreshFeatureSourceDelegate
        {
            get
            {
                return _pRefreshFeatureSourceDelegate;
            }
        }

        public RenameFeatureSourceEventHandler RenameFeatureSourceDelegate
        {
            get
            {
                return _pRenameFeatureSourceDelegate;
            }
        }

        public RefreshLayerSourceEventHandler RefreshLayerSourceDelegate
        {
            get
            {
                return _pRefreshLayerSourceDelegate;
            }
        }

        public RenameLayerSourceEventHandler RenameLayerSourceDelegate
        {
            get
            {
                return _pRenameLayerSourceDelegate;
            }
        }

        public RenameDMLayerNameHandler RenameDMLayerNameDelegate
        {
            get
            {
                return _pRenameDMLayerNameDelegate;
            }
        }

        /// <summary>
        /// Read only by RefreshState, at the moment a queued or direct refresh runs.
        /// </summary>
        public bool EnableRefresh
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _bEnableRefresh;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _bEnableRefresh = value;
            }
        }

        /// <summary>
        /// Normally false. SelectFeatureSourceNodeQueuedEvent sets it for the duration of a single
        /// selection.
        /// </summary>
        public bool ForceRereshOnFeatureSourceNodeSelected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _bForceRereshOnFeatureSourceNodeSelected;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _bForceRereshOnFeatureSourceNodeSelected = value;
            }
        }

        /// <summary>
        /// Registers OnApplicationIdle once. Later calls find the stored handler and add nothing
        /// more.
        /// </summary>
        public void RegisterApplicationIdleHandler()
        {
            if (null == _pApplicationIdleEventHandler)
            {
                System.EventHandler eventHandler = OnApplicationIdle;
                _pApplicationIdleEventHandler = eventHandler;
                System.Windows.Forms.Application.Idle += eventHandler;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes exactly the stored delegate and clears the field, so a later
        /// RegisterApplicationIdleHandler can subscribe again.
        /// </summary>
        public void UnRegisterApplicationIdleHandler()
        {
            System.EventHandler eventHandler = _pApplicationIdleEventHandler;
            if (eventHandler != null)
            {
                System.Windows.Forms.Application.Idle -= eventHandler;
                _pApplicationIdleEventHandler = null;
            }
        }

        /// <summary>
        /// The project pointer is not used. Only the old and new coordinate system strings are
        /// forwarded to OnMapCoordinateSystemChanged subscribers.
        /// </summary>
        public unsafe void MapDMProjectCoordinateSystemChanged(AcMapProject* pProject, string strOldCS, string strNewCS)
        {
            raise_OnMapCoordinateSystemChanged(strOldCS, strNewCS);
        }

        protected virtual void raise_OnMapCoordinateSystemChanged(string strOldCS, string strNewCS)
        {
            OnMapCoordinateSystemChanged?.Invoke(strOldCS, strNewCS);
        }

        /// <summary>
        /// Hooks the four document-manager events when the control loads. If the palette is already
        /// visible, it attaches to the active document and queues a rebuild.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _pAcadDocumentBecameCurrentEvent = new DocumentCollectionEventHandler(AcadDocumentBecameCurrent);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentBecameCurrent += _pAcadDocumentBecameCurrentEvent;
            _pAcadDocumentCreatedEvent = new DocumentCollectionEventHandler(AcadDocumentCreated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += _pAcadDocumentCreatedEvent;
            _pAcadDocumentToBeDestroyedEvent = new DocumentCollectionEventHandler(AcadDocumentToBeDestroyed);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed += _pAcadDocumentToBeDestroyedEvent;
            _pAcadDocumentActivatedEvent = new DocumentCollectionEventHandler(AcadDocumentActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += _pAcadDocumentActivatedEvent;
            if (DataConnectExtApp.PaletteSet.Visible)
            {
                AttachedToDocContentEvents = true;
                EnableRefresh = true;
                PostRefreshState();
            }
        }

        /// <summary>
        /// Returns the cached connection plugin for the provider, or asks the factory. Factory
        /// exceptions are pushed to the error stack with their Data and a message, and the method
        /// then returns null. A null result is not cached, so the next selection asks the factory
        /// again.
        /// </summary>
        protected IDataConnectPlugin LookupConnectionPlugin(string providerName)
        {
            IDataConnectPlugin pInfo = (IDataConnectPlugin)_pHashConnectionPlugins[providerName];
            if (null == pInfo)
            {
                try
                {
                    pInfo = ConnectionPluginControlFactory.Instance.GetConnectionPlugin(providerName);
                }
                catch (Exception ex)
                {
                    IDictionary data = ex.Data;
                    DataConnectUtils.PushErrorWithParams(ex.Message, data);
                    DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProviderPlugin"));
                }

                if (null == pInfo)
                {
                    GC.KeepAlive(this);
                    return pInfo;
                }

                _pHashConnectionPlugins[providerName] = pInfo;
            }

            GC.KeepAlive(this);
            return pInfo;
        }

        /// <summary>
        /// Returns the cached browse-schema plugin, or asks the factory. Unlike the connection
        /// lookup, factory exceptions are not caught here.
        /// </summary>
        protected IDataConnectPlugin LookupBrowseSchemaPlugin(string providerName)
        {
            IDataConnectPlugin iDataConnectPlugin = (IDataConnectPlugin)_pHashBrowseSchemaPlugins[providerName];
            if (null == iDataConnectPlugin)
            {
                iDataConnectPlugin = ConnectionPluginControlFactory.Instance.GetBrowseSchemaPlugin(providerName);
                if (null == iDataConnectPlugin)
                {
                    GC.KeepAlive(this);
                    return iDataConnectPlugin;
                }

                _pHashBrowseSchemaPlugins[providerName] = iDataConnectPlugin;
            }

            GC.KeepAlive(this);
            return iDataConnectPlugin;
        }

        /// <summary>
        /// Returns the cached configure-source plugin, or asks the factory. Null results are not
        /// cached, and factory exceptions are not caught here.
        /// </summary>
        protected IDataConnectPlugin LookupConfigureSourcePlugin(string providerName)
        {
            IDataConnectPlugin iDataConnectPlugin = (IDataConnectPlugin)_pHashConfigureSourcePlugins[providerName];
            if (null == iDataConnectPlugin)
            {
                iDataConnectPlugin = ConnectionPluginControlFactory.Instance.GetConfigureLayerSourcePlugin(providerName);
                if (null == iDataConnectPlugin)
                {
                    GC.KeepAlive(this);
                    return iDataConnectPlugin;
                }

                _pHashConfigureSourcePlugins[providerName] = iDataConnectPlugin;
            }

            GC.KeepAlive(this);
            return iDataConnectPlugin;
        }

        /// <summary>
        /// Attaches a plugin and passes it the names from the selected node's path: level 0 as
        /// provider, level 1 as feature source, level 2 as layer source. Returns false for a null
        /// plugin or while another plugin is attached.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool AttachPlugin(IDataConnectPlugin plugin)
        {
            if (null == plugin)
            {
                return false;
            }

            if (_pAttachedPlugin != null)
            {
                return false;
            }

            string name = null;
            string name2 = null;
            string name3 = null;
            TreeNode treeNode = treeViewDataSources.SelectedNode;
            if (treeNode != null)
            {
                // Walks up from the selected node. For a layer source node, all three names are
                // filled; for a provider node, only the first is, and the others stay null.
                do
                {
                    if (0 == treeNode.Level)
                    {
                        name = treeNode.Name;
                    }
                    else if (1 == treeNode.Level)
                    {
                        name2 = treeNode.Name;
                    }
                    else if (2 == treeNode.Level)
                    {
                        name3 = treeNode.Name;
                    }

                    // The walk stops at the root, or at a parent whose runtime type is not exactly
                    // TreeNode.
                    if (treeNode.Parent == null || treeNode.Parent.GetType() != typeof(TreeNode))
                    {
                        break;
                    }

                    treeNode = treeNode.Parent;
                }
                while (treeNode != null);
            }

            // The plugin is recorded before Attach runs, so if Attach throws, the plugin still
            // counts as attached and DetachPlugin will call Detach on it.
            _pAttachedPlugin = plugin;
            plugin.Attach(this, name, name2, name3);
            return true;
        }

        /// <summary>
        /// Calls Detach on the attached plugin, if any, and clears the field, which allows
        /// AttachPlugin again.
        /// </summary>
        protected void DetachPlugin()
        {
            IDataConnectPlugin pAttachedPlugin = _pAttachedPlugin;
            if (null != pAttachedPlugin)
            {
                pAttachedPlugin.Detach();
                _pAttachedPlugin = null;
            }
        }

        /// <summary>
        /// Walks up from the selected node to its level-0 provider and opens that provider's help.
        /// With no selection, the generic topic is opened.
        /// </summary>
        protected void ShowHelp()
        {
            TreeNode treeNode = treeViewDataSources.SelectedNode;
            while (treeNode != null && treeNode.Level > 0)
            {
                treeNode = treeNode.Parent;
            }

            if (treeNode != null)
            {
                ShowHelpForProvider(treeNode.Name);
            }
            else
            {
                ShowHelpForProvider(null);
            }
        }

        /// <summary>
        /// Builds a help topic key from the provider's short display name: spaces are removed, a
        /// prefix is added and the result is lowercased. For example, "My Provider" gives
        /// "data_connect_myprovider". A missing provider or empty name falls back to
        /// "data_connect_unselected".
        /// </summary>
        protected void ShowHelpForProvider(string name)
        {
            string text = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                Provider provider = null;
                Exception ex = null;
                try
                {
                    provider = FdoProviderHelper.get_Providers(name);
                }
                catch (Exception ex2)
                {
                    ex = ex2;
                    DataConnectUtils.PushErrorException(ex);
                    DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProvider"));
                }

                // If get_Providers threw, provider is still null here, and Info is called with
                // null.
                FdoProviderHelperInfo fdoProviderHelperInfo = FdoProviderHelper.Info(provider);
                if (fdoProviderHelperInfo != null)
                {
                    string displayShortName = fdoProviderHelperInfo.DisplayShortName;
                    if (!string.IsNullOrEmpty(displayShortName))
                    {
                        string text2 = displayShortName.Replace(" ", "");
                        text = ("data_connect_" + text2).ToLower();
                    }
                }
            }

            if (text.Length == 0)
            {
                text = "data_connect_unselected";
            }

            Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelp("", text);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Multi-selection rules for Ctrl-click: clicking a node already in the multi-selection
        /// removes it and cancels the selection change; clicking a node that is not a disconnected
        /// feature source is cancelled. Only Ctrl alone counts; Ctrl with Shift fails the equality
        /// test.
        /// </summary>
        protected void treeViewDataSources_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control)
            {
                if (_selectedNodes.Contains(e.Node))
                {
                    UnhighlightNode(e.Node);
                    _selectedNodes.Remove(e.Node);
                    HighlightSelectedNodes();
                    // The change is cancelled so that a node toggled off does not become the
                    // selected node.
                    e.Cancel = true;
                }
                else if (!IsDisconnectedNode(e.Node))
                {
                    e.Cancel = true;
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Updates the multi-selection and highlights, then shows the page for the node's level.
        /// With Ctrl, a disconnected feature source is added to the selection. Without Ctrl, the
        /// selection is reset to just this node if it is a disconnected feature source, or to
        /// nothing otherwise.
        /// </summary>
        protected void treeViewDataSources_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control)
            {
                if (!_selectedNodes.Contains(e.Node) && IsDisconnectedNode(e.Node))
                {
                    _selectedNodes.Add(e.Node);
                }
                else if (_selectedNodes.Contains(e.Node))
                {
                    UnhighlightNode(e.Node);
                    _selectedNodes.Remove(e.Node);
                }

                HighlightSelectedNodes();
            }
            else
            {
                // Colors are reset before the list is cleared, so no node keeps a highlight after
                // leaving the list.
                UnhighlightSelectedNodes();
                _selectedNodes.Clear();
                if (e.Node != null && e.Node.IsSelected && IsDisconnectedNode(e.Node))
                {
                    _selectedNodes.Add(e.Node);
                }

                HighlightSelectedNodes();
            }

            // The level decides the page: 0 shows the add page, 1 shows browse or edit, 2 shows
            // configure. Deeper levels show nothing.
            switch (e.Node.Level)
            {
                case 0:
                    OnProviderNodeSelected(e.Node);
                    break;
                case 1:
                    OnFeatureSourceNodeSelected(e.Node);
                    break;
                case 2:
                    OnLayerSourceNodeSelected(e.Node);
                    break;
            }

            GC.KeepAlive(this);
        }

        protected void treeViewDataSources_DragEnter(object sender, DragEventArgs e)
        {
        }

        protected void treeViewDataSources_DragLeave(object sender, EventArgs e)
        {
        }

        protected void treeViewDataSources_MouseDown(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;
            // Remembers the node under the pointer, or null for empty space, at each mouse-down in
            // the tree.
            _pSelectedTreeNode = treeViewDataSources.GetNodeAt(x, y);
            GC.KeepAlive(this);
        }

        protected void treeViewDataSources_HelpRequested(object sender, HelpEventArgs e)
        {
            // Marked handled so that the default help lookup does not also run. Help follows the
            // selected node's provider.
            e.Handled = true;
            ShowHelp();
        }

        /// <summary>
        /// Sets the menu items for the node that owns the menu. Disconnect needs a connected source
        /// outside the multi-selection, Delete needs a disconnected source, and Duplicate needs
        /// FeatureSourceHelper.CanDuplicate and a node outside the multi-selection.
        /// </summary>
        protected void ConnectionMenu_Opening(object sender, CancelEventArgs e)
        {
            if (null != sender)
            {
                TreeNode treeNode = (TreeNode)((ContextMenuStrip)sender).Tag;
                // Only disconnected nodes can be in the multi-selection, so for those nodes
                // Disconnect and Duplicate are disabled and Delete is enabled.
                bool flag = _selectedNodes.Contains(treeNode);
                bool flag2 = FeatureSourceHelper.IsConnected(treeNode.Name);
                ToolStripItem toolStripItem = ((ContextMenuStrip)sender).Items["Disconnect"];
                if (toolStripItem != null)
                {
                    toolStripItem.Enabled = flag2 && !flag;
                }

                ToolStripItem toolStripItem2 = ((ContextMenuStrip)sender).Items["Delete"];
                if (toolStripItem2 != null)
                {
                    toolStripItem2.Enabled = !flag2;
                }

                bool flag3 = FeatureSourceHelper.CanDuplicate(treeNode.Name);
                ToolStripItem toolStripItem3 = ((ContextMenuStrip)sender).Items["Duplicate"];
                if (toolStripItem3 != null)
                {
                    toolStripItem3.Enabled = flag3 && !flag;
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Disconnects the feature source behind the menu, then checks the state again. On success,
        /// DisconnectedFromFeatureSource queues a refresh and reselection. If the source is still
        /// connected, an error is pushed and the error stack dialog is shown.
        /// </summary>
        protected void ConnectionMenu_Disconnect_Click(object sender, EventArgs e)
        {
            if (null != sender)
            {
                TreeNode treeNode = (TreeNode)((ToolStripItem)sender).Owner.Tag;
                if (FeatureSourceHelper.IsConnected(treeNode.Name))
                {
                    FeatureSourceHelper.Disconnect(treeNode.Name);
                    if (!FeatureSourceHelper.IsConnected(treeNode.Name))
                    {
                        DisconnectedFromFeatureSource(treeNode.Name);
                    }
                    else
                    {
                        DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToDisconnect"));
                        DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Duplication is posted as a command through FeatureSourceHelper, not done here. The tree
        /// changes later, when the new source is reported as added.
        /// </summary>
        protected void ConnectionMenu_Duplicate_Click(object sender, EventArgs e)
        {
            if (null != sender)
            {
                FeatureSourceHelper.PostCmdDuplicate(((TreeNode)((ToolStripItem)sender).Owner.Tag).Name);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Deletes the clicked source, or every multi-selected source if the clicked node is among
        /// them. Deletes are posted as commands, not done directly.
        /// </summary>
        protected void ConnectionMenu_Delete_Click(object sender, EventArgs e)
        {
            if (null != sender)
            {
                TreeNode treeNode = (TreeNode)((ToolStripItem)sender).Owner.Tag;
                bool flag = _selectedNodes.Contains(treeNode);
                List<TreeNode> list = new List<TreeNode>();
                if (flag)
                {
                    list.AddRange(_selectedNodes);
                }
                else
                {
                    list.Add(treeNode);
                }

                foreach (TreeNode node in list)
                {
                    ArrayList arrayList = new ArrayList();
                    // CanDelete may fill arrayList with dependents. Only a refusal that comes with
                    // a non-empty list asks the user. Every other case, including a refusal with
                    // an empty list, goes straight to the posted delete.
                    bool flag2 = FeatureSourceHelper.CanDelete(node.Name, arrayList);
                    if (!flag2 && arrayList.Count > 0)
                    {
                        // Auto roll-up of the palette is turned off while the modal confirmation
                        // is open and restored afterwards, whatever the answer.
                        PaletteSetAutoRollUpHelper.Disable();
                        if (new VerifyDeleteConnectionForm(arrayList).ShowDialog() == DialogResult.OK)
                        {
                            flag2 = true;
                        }

                        PaletteSetAutoRollUpHelper.Restore();
                        if (!flag2)
                        {
                            // A declined confirmation skips only this source. The other sources in
                            // the list are still processed.
                            continue;
                        }
                    }

                    FeatureSourceHelper.PostCmdDelete(node.Name);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Keeps the page shown in panelMain filling the panel at each layout. Only Controls[0] is
        /// adjusted, and an empty panel is left alone.
        /// </summary>
        protected void AcMapDataConnectUI_Layout(object sender, LayoutEventArgs e)
        {
            Control control;
            Panel panel = panelMain;
            if (null != panel && panel.Controls.Count >= 1)
            {
                panelMain.SuspendLayout();
                control = panelMain.Controls[0];
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                control.Dock = DockStyle.Fill;
                control.Location = new Point(0, 0);
                panelMain.ResumeLayout();
                GC.KeepAlive(this);
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Replays queued tree updates at idle, in FIFO order, but only while the palette is
        /// visible, a document is active and the queue is not empty. The queue is cleared
        /// afterwards in every case, so events posted while those conditions fail are lost.
        /// </summary>
        protected void OnApplicationIdle(object sender, EventArgs e)
        {
            if (null != _treeNodeQueuedEvents)
            {
                if (DataConnectExtApp.PaletteSet.Visible && _pAcadDocumentActive != null && _treeNodeQueuedEvents.Count > 0)
                {
                    // The loop checks Count after each dequeue, so events enqueued while an event
                    // runs are replayed in the same pass.
                    do
                    {
                        _treeNodeQueuedEvents.Dequeue().DoSomething(this);
                    }
                    while (_treeNodeQueuedEvents.Count > 0);
                }

                _treeNodeQueuedEvents.Clear();
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Returns the provider key saved in DataConnectUtils.LastSelectedProvider, used by
        /// RefreshState to reselect.
        /// </summary>
        protected string LoadLastSelectedProvider()
        {
            string lastSelectedProvider = DataConnectUtils.LastSelectedProvider;
            GC.KeepAlive(this);
            return lastSelectedProvider;
        }

        /// <summary>
        /// Saves the level-0 provider key above the current selection. With no selection, the saved
        /// value is left unchanged.
        /// </summary>
        protected void SaveLastSelectedProvider()
        {
            TreeNode treeNode = null;
            TreeView treeView = treeViewDataSources;
            if (treeView != null)
            {
                treeNode = treeView.SelectedNode;
                while (treeNode != null && treeNode.Level > 0)
                {
                    treeNode = treeNode.Parent;
                }

                if (treeNode != null)
                {
                    DataConnectUtils.LastSelectedProvider = treeNode.Name;
                }
            }

            GC.KeepAlive(this);
        }

        protected void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Strips the program path back to its folder, using everything before the last backslash,
        /// then opens a help topic from a compiled help file in that folder.
        /// </summary>
        protected unsafe void linkLabelLearnAbout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string text = new string(Module1.GetAcadProgramPath());
            int num = text.LastIndexOf('\\');
            text = text.Remove(num);
            text += "\\acad_NFW.chm";
            Help.ShowHelp(this, text, HelpNavigator.Topic, "go.html#mID=DA_LAYERS");
        }

        /// <summary>
        /// Paints every multi-selected node with the system highlight colors, since the tree itself
        /// highlights only its single SelectedNode.
        /// </summary>
        protected void HighlightSelectedNodes()
        {
            foreach (TreeNode selectedNode in _selectedNodes)
            {
                selectedNode.BackColor = SystemColors.Highlight;
                selectedNode.ForeColor = SystemColors.HighlightText;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Restores each multi-selected node to the tree's own colors. The list itself is left
        /// unchanged, and callers clear or edit it afterwards.
        /// </summary>
        protected void UnhighlightSelectedNodes()
        {
            if (_selectedNodes.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }

            foreach (TreeNode selectedNode in _selectedNodes)
            {
                selectedNode.BackColor = treeViewDataSources.BackColor;
                selectedNode.ForeColor = treeViewDataSources.ForeColor;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Restores one node's colors to the tree's own. A null node is ignored.
        /// </summary>
        protected void UnhighlightNode(TreeNode node)
        {
            if (node != null)
            {
                node.BackColor = treeViewDataSources.BackColor;
                node.ForeColor = treeViewDataSources.ForeColor;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// True only for a level-1 (feature source) node whose source is not connected. These are
        /// the only nodes allowed into the multi-selection.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsDisconnectedNode(TreeNode node)
        {
            if (node == null)
            {
                return false;
            }

            bool result = node.Level == 1 && !FeatureSourceHelper.IsConnected(node.Name);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Releases resources only on an explicit dispose, then disposes the base control in a
        /// finally block, so the base is disposed even if release throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
