using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Data.MetaData;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using JetBrains.Annotations;
using log4net;

namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>
    /// State event types.
    /// </summary>
    public enum StateChangeEvent
    {
        /// <summary>
        /// Active document is changed.
        /// </summary>
        ActiveDocumentChanged,

        /// <summary>
        /// Workspace is opened.
        /// </summary>
        WorkspaceOpened,

        /// <summary>
        /// Workspace is closed.
        /// </summary>
        WorkspaceClosed,

        /// <summary>
        /// Workspace is refreshed.
        /// </summary>
        WorkspaceRefreshed,

        /// <summary>
        /// Location is added.
        /// </summary>
        LocationAdded,

        /// <summary>
        /// Location is removed.
        /// </summary>
        LocationRemoved,

        /// <summary>
        /// Location is changed.
        /// </summary>
        LocationChanged,

        /// <summary>
        /// MetaTablesCleared is fired.
        /// </summary>
        MetaTablesCleared,

        /// <summary>
        /// MetaTableLoaded is fired.
        /// </summary>
        MetaTablesLoaded,

        /// <summary>
        /// JobTopicStateChanged is fired.
        /// </summary>
        JobTopicStateChanged,

        /// <summary>
        /// JobStateChanged is fired.
        /// </summary>
        JobStateChanged,

        /// <summary>
        /// JobUpdated is fired.
        /// </summary>
        JobUpdated,

        /// <summary>
        /// JobDeleted is fired.
        /// </summary>
        JobDeleted,

        /// <summary>
        /// JobAdded is fired.
        /// </summary>
        JobAdded,

        /// <summary>
        /// JobSelected is fired.
        /// </summary>
        JobSelected,

        /// <summary>
        /// Document is deactivated and the system is reset to launch state consecutively.
        /// </summary>
        DocumentDeActivated,

        /// <summary>
        /// The list of last used display models changed.
        /// </summary>
        DisplayModelLastUsedListChanged,

        /// <summary>
        /// The display model repository path changed.
        /// </summary>
        DisplayModelSettingsRepositoryPathChanged,

        /// <summary>
        /// The graphics generator's display model changed.
        /// </summary>
        GraphicsGeneratorDisplayModelChanged
    }

    /// <summary>
    /// The arguments of the event which is associated with a state change event(<see cref="StateChangeEvent"/>).
    /// </summary>
    public class UiStateChangeEventArgs : EventArgs
    {
        private readonly StateChangeEvent id;
        private readonly EventArgs innerEventArgs;
        private readonly object innerSender;

        /// <summary>
        /// Initializes a new instance of the <see cref="UiStateChangeEventArgs"/> class.
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="innerSender">The inner sender</param>
        /// <param name="innerEventArgs">The inner EventArgs</param>
        public UiStateChangeEventArgs(StateChangeEvent id, object innerSender, EventArgs innerEventArgs)
        {
            // innerSender is required. innerEventArgs may be null.
            if (innerSender == null)
            {
                throw new ArgumentNullException("innerSender");
            }

            this.innerSender = innerSender;
            this.innerEventArgs = innerEventArgs;
            this.id = id;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public StateChangeEvent Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Gets the inner EventArgs.
        /// </summary>
        public EventArgs InnerEventArgs
        {
            get
            {
                return this.innerEventArgs;
            }
        }

        /// <summary>
        /// Gets the inner sender.
        /// </summary>
        public object InnerSender
        {
            get
            {
                return this.innerSender;
            }
        }
    }

    /// <summary>
    /// Informs aboutout the important changes of Map Applications.
    /// </summary>
    internal class RibbonSourceUIService : IDisposable
    {
        /// <summary>
        /// Created on first access to Instance and never replaced.
        /// </summary>
        private static RibbonSourceUIService instance;
        /// <summary>
        /// The application whose events are hooked, or null while none is active. Every register
        /// and unregister call acts on this field, so it must be set before registering and cleared
        /// only after unregistering.
        /// </summary>
        private Forms.Application activeApplication;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonSourceUIService"/> class.
        /// </summary>
        private RibbonSourceUIService()
        {
            // Capture next application change
            Autodesk.Map.IM.Forms.Application.ApplicationActivated +=
              OnApplicationActivated;

            // Capture initial application if there was already an initial application
            this.activeApplication = Forms.Application.Active;

            // and then hook up all other events if there was already an initial application
            if (this.activeApplication != null)
            {
                RegisterToApplicationEvents();

                // e.g. Workspace had been opened before RibbonSourceUIService was initialized.
                // Fire StateChangeEvent.WorkspaceOpened for compensation.
                if (this.activeApplication.Workspace != null)
                {
                    RegisterToDocumentEvents();
                    FireStateChanged(StateChangeEvent.WorkspaceOpened, this.activeApplication, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the state changed.
        /// </summary>
        public event UiStateChangeEventHandler StateChanged;

        /// <summary>
        /// Gets the instance of <see cref="RibbonSourceUIService"/>.
        /// </summary>
        public static RibbonSourceUIService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RibbonSourceUIService();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the open documents.
        /// </summary>
        [CanBeNull]
        public Documents OpenDocuments
        {
            get
            {
                // Null while no application is active. Callers must handle it.
                if (this.activeApplication == null)
                {
                    return null;
                }

                return this.activeApplication.Documents;
            }
        }

        /// <summary>
        /// Gets or sets the active document.
        /// </summary>
        [CanBeNull]
        public Document ActiveDocument
        {
            get
            {
                if (this.activeApplication == null)
                {
                    return null;
                }

                // Documents.Active may itself be null.
                return this.activeApplication.Documents.Active;
            }

            set
            {
                // Writes only when the value differs from the current active document.
                if (activeApplication.Documents.Active != value)
                {
                    activeApplication.Documents.Active = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected location.
        /// </summary>
        public LocationDef SelectedLocation
        {
            get
            {
                // Null when there is no application or no active document.
                if (this.activeApplication != null && this.ActiveDocument != null)
                {
                    return this.ActiveDocument.Connection.LocationDefs.Selected;
                }

                return null;
            }

            set
            {
                if (this.ActiveDocument.Connection.LocationDefs.Selected != value)
                {
                    this.ActiveDocument.Connection.LocationDefs.Selected = value;
                }
            }
        }

        /// <summary>
        /// Moves all subscriptions from the old application to the new one. The old workspace's
        /// document events are removed and WorkspaceClosed fires before its application events go.
        /// The new application is then hooked, and WorkspaceOpened fires if it already has a
        /// workspace. Reactivating the same application changes nothing, so handlers are never
        /// doubled.
        /// </summary>
        private void OnApplicationActivated(object sender, ApplicationActivatedEventArgs e)
        {
            if (this.activeApplication != e.ActiveApplication)
            {
                // Deregister from current
                if (this.activeApplication != null)
                {
                    if (this.activeApplication.Workspace != null)
                    {
                        UnRegisterToDocumentEvents();
                        FireStateChanged(StateChangeEvent.WorkspaceClosed, this.activeApplication, e);
                    }

                    UnregisterToApplicationEvents();

                    // Cleared before the new application is taken, so a null new application
                    // leaves the service holding none.
                    this.activeApplication = null;
                }

                // Register to new
                // Subscribe to the new workspace if there is one
                if (e.ActiveApplication != null)
                {
                    this.activeApplication = e.ActiveApplication;
                    RegisterToApplicationEvents();

                    if (this.activeApplication.Workspace != null)
                    {
                        RegisterToDocumentEvents();
                        FireStateChanged(StateChangeEvent.WorkspaceOpened, this.activeApplication, e);
                    }
                }
            }
        }

        private void OnTopobaseWorkspaceOpened(object sender, EventArgs e)
        {
            // Document handlers attach only to the documents present now. Documents added later
            // are picked up by a refresh or by reopening the workspace.
            RegisterToDocumentEvents();

            // Workspace was closed and reopened, so update the document state from AutoCAD System Variable
            if (this.ActiveDocument != null)
            {
                // The variable is updated before WorkspaceOpened fires, so listeners see the new
                // document's job state.
                UpdateJobEnabledSystemVariable(this.ActiveDocument.Connection);
            }

            // Tell our users the workspace is open
            FireStateChanged(StateChangeEvent.WorkspaceOpened, sender, e);
        }

        private void OnTopobaseWorkspaceRefreshed(object sender, EventArgs e)
        {
            // Unhook then rehook, so each current document carries exactly one set of handlers and
            // documents added since the last registration get hooked. Removing a handler that was
            // never attached has no effect.
            UnRegisterToDocumentEvents();
            RegisterToDocumentEvents();

            // Workspace was closed and reopened, so update the document state from AutoCAD System Variable
            if (this.ActiveDocument != null)
            {
                UpdateJobEnabledSystemVariable(this.ActiveDocument.Connection);
            }

            // Tell our users the workspace has been refreshed
            FireStateChanged(StateChangeEvent.WorkspaceRefreshed, sender, e);
        }

        /// <summary>
        /// Document handlers are removed here, on WorkspaceClose. WorkspaceClosed then only resets
        /// the variable and notifies listeners.
        /// </summary>
        private void OnTopobaseWorkspaceClose(object sender, EventArgs e)
        {
            UnRegisterToDocumentEvents();
        }

        private void OnTopobaseWorkspaceClosed(object sender, EventArgs e)
        {
            // set to "0" to disable the Job dependent commands when the workspace is closed,
            // to avoid click on commands in state of "Loading Metatables, Please wait" (provided by frame)
            // when the workspace gets opened again with a different data source with the old Job selected
            SetJobEnabledSystemVarible("0");
            // Fired after the reset, so listeners already see "0".
            FireStateChanged(StateChangeEvent.WorkspaceClosed, sender, e);
        }

        private void OnApplicationUnload(object sender, EventArgs e)
        {
            // We receive the Unload event (and thus disconnect) for ALL instances of the application with which this
            // customization has been loaded. So it is possible that we receive the event for an instance other than our
            // active application, where the plugin has also loaded. In this case our eventhandler will be hooked again
            // on the active application when it is reactivated (and the activated event raised). So we must tear down
            // and re-make the connection ONLY for the unload of our set active application. Fixes a regression crash.
            if (this.activeApplication == sender)
            {
                // Unregister workspace events
                if (activeApplication.Workspace != null)
                {
                    UnRegisterToDocumentEvents();
                    FireStateChanged(StateChangeEvent.WorkspaceClosed, sender, e);
                }

                UnregisterToApplicationEvents();

                // Prevent Re-Registration or Deregistration of AcMap by its needs and timing
                this.activeApplication = null;
            }
        }

        private void OnDocumentActivated(object sender, EventArgs e)
        {
            var document = (Document)sender;
            if (document != null)
            {
                // Synced before ActiveDocumentChanged fires, so ribbon bindings read the new
                // document's job state.
                UpdateJobEnabledSystemVariable(document.Connection);
            }

            FireStateChanged(StateChangeEvent.ActiveDocumentChanged, sender, e);
        }

        private void OnDocumentDeActivated(object sender, EventArgs e)
        {
            FireStateChanged(StateChangeEvent.DocumentDeActivated, sender, e);
        }

        /// <summary>
        /// A registry update of the documents is treated as a full workspace refresh: all documents
        /// are rehooked, the variable is resynced and WorkspaceRefreshed fires.
        /// </summary>
        private void OnDocumentUpdated(object sender, DocumentEventArgs e)
        {
            // when the event associated with registry update is fired.
            // and no workspace is involved in the application, do nothing
            if (activeApplication != null && this.activeApplication.Workspace != null)
            {
                // call OnTopobaseWorkspaceRefreshed instead of OnApplicationWorkspaceRefreshed to handle the document events
                OnTopobaseWorkspaceRefreshed(activeApplication, EventArgs.Empty);
            }
        }

        private void OnLocationSelected(object sender, LocationEventArgs e)
        {
            FireStateChanged(StateChangeEvent.LocationChanged, sender, e);
        }

        private void OnLocationDefsAfterAdd(object sender, MetaDataList<LocationDef>.MetaTableEventArgs e)
        {
            FireStateChanged(StateChangeEvent.LocationAdded, sender, e);
        }

        private void OnLocationDefsAfterRemove(object sender, MetaDataList<LocationDef>.MetaTableEventArgs e)
        {
            FireStateChanged(StateChangeEvent.LocationRemoved, sender, e);
        }

        private void OnMetaTablesCleared(object sender, EventArgs e)
        {
            var connection = sender as TBConnection;
            if (connection != null)
            {
                // The Jobs handler depends on loaded metatables. It is removed here and added
                // again on MetaTablesLoaded. Senders that are not TBConnection only produce the
                // notification.
                UnRegisterToMetaTablesLoadedRelatedEvents(connection);
            }

            FireStateChanged(StateChangeEvent.MetaTablesCleared, sender, e);
        }

        private void OnMetaTablesLoaded(object sender, EventArgs e)
        {
            var connection = sender as TBConnection;
            if (connection != null)
            {
                RegisterToMetaTablesLoadedRelatedEvents(connection);
            }

            FireStateChanged(StateChangeEvent.MetaTablesLoaded, sender, e);
        }

        private void OnJobTopicStateChanged(object sender, JobTopicStateEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobTopicStateChanged, sender, e);
        }

        private void OnJobStateChanged(object sender, JobStateEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobStateChanged, sender, e);
        }

        private void OnJobUpdated(object sender, JobEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobUpdated, sender, e);
        }

        private void OnJobDeleted(object sender, JobEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobDeleted, sender, e);
        }

        private void OnJobAdded(object sender, JobEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobAdded, sender, e);
        }

        private void OnJobSelected(object sender, JobEventArgs e)
        {
            FireStateChanged(StateChangeEvent.JobSelected, sender, e);
        }

        private void RegisterToApplicationEvents()
        {
            activeApplication.WorkspaceOpened += OnTopobaseWorkspaceOpened;
            activeApplication.WorkspaceRefreshed += OnTopobaseWorkspaceRefreshed;
            activeApplication.WorkspaceClose += OnTopobaseWorkspaceClose;
            activeApplication.WorkspaceClosed += OnTopobaseWorkspaceClosed;
            activeApplication.Unload += OnApplicationUnload;
        }

        private void UnregisterToApplicationEvents()
        {
            activeApplication.WorkspaceOpened -= OnTopobaseWorkspaceOpened;
            activeApplication.WorkspaceRefreshed -= OnTopobaseWorkspaceRefreshed;
            activeApplication.WorkspaceClose -= OnTopobaseWorkspaceClose;
            activeApplication.WorkspaceClosed -= OnTopobaseWorkspaceClosed;
            activeApplication.Unload -= OnApplicationUnload;
        }

        /// <summary>
        /// Requires activeApplication with a workspace. Every document needs a Connection. Calling
        /// this twice without unregistering in between attaches every handler twice.
        /// </summary>
        private void RegisterToDocumentEvents()
        {
            foreach (Document document in this.activeApplication.Documents)
            {
                document.Activated += OnDocumentActivated;
                document.DeActivated += OnDocumentDeActivated;
                document.Connection.LocationSelected += OnLocationSelected;
                document.Connection.LocationDefs.AfterAdd += OnLocationDefsAfterAdd;
                document.Connection.LocationDefs.AfterRemove += OnLocationDefsAfterRemove;
                document.Connection.JobSelected += OnJobSelected;
                document.Connection.JobAdded += OnJobAdded;
                document.Connection.JobDeleted += OnJobDeleted;
                document.Connection.JobUpdated += OnJobUpdated;
                document.Connection.JobStateChanged += OnJobStateChanged;
                document.Connection.MetaTablesLoaded += OnMetaTablesLoaded;
                document.Connection.MetaTablesCleared += OnMetaTablesCleared;

                // Also attached on MetaTablesLoaded, and removed on MetaTablesCleared.
                RegisterToMetaTablesLoadedRelatedEvents(document.Connection);
            }

            // need to handle this event, since we need to recognize registry updates.
            activeApplication.Connection.Documents.Updated += OnDocumentUpdated;
        }

        /// <summary>
        /// Must mirror RegisterToDocumentEvents handler for handler, or a handler stays attached
        /// after a close or refresh.
        /// </summary>
        private void UnRegisterToDocumentEvents()
        {
            foreach (Document document in this.activeApplication.Documents)
            {
                document.Activated -= OnDocumentActivated;
                document.DeActivated -= OnDocumentDeActivated;
                document.Connection.LocationSelected -= OnLocationSelected;
                document.Connection.LocationDefs.AfterAdd -= OnLocationDefsAfterAdd;
                document.Connection.LocationDefs.AfterRemove -= OnLocationDefsAfterRemove;
                document.Connection.JobSelected -= OnJobSelected;
                document.Connection.JobAdded -= OnJobAdded;
                document.Connection.JobDeleted -= OnJobDeleted;
                document.Connection.JobUpdated -= OnJobUpdated;
                document.Connection.JobStateChanged -= OnJobStateChanged;
                document.Connection.MetaTablesLoaded -= OnMetaTablesLoaded;
                document.Connection.MetaTablesCleared -= OnMetaTablesCleared;

                UnRegisterToMetaTablesLoadedRelatedEvents(document.Connection);
            }

            // unregister the document updated event handler except Topobase workspace is closed.
            activeApplication.Connection.Documents.Updated -= OnDocumentUpdated;
        }

        private void RegisterToMetaTablesLoadedRelatedEvents(TBConnection connection)
        {
            connection.Jobs.JobTopicStateChanged += OnJobTopicStateChanged;
        }

        private void UnRegisterToMetaTablesLoadedRelatedEvents(TBConnection connection)
        {
            connection.Jobs.JobTopicStateChanged -= OnJobTopicStateChanged;
        }

        /// <summary>
        /// The outer sender is always this service. The original sender and arguments travel inside
        /// UiStateChangeEventArgs, whose constructor throws when innerSender is null.
        /// </summary>
        private void FireStateChanged(StateChangeEvent id, object innerSender, EventArgs innerEventArgs)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new UiStateChangeEventArgs(id, innerSender, innerEventArgs));
            }
        }

        private void UpdateJobEnabledSystemVariable([NotNull] TBConnection connection)
        {
            // A job-enabled connection gives "1", any other gives "0".
            SetJobEnabledSystemVarible(connection.IsJobEnabled ? "1" : "0");
        }

        private void SetJobEnabledSystemVarible([NotNull] string newValue)
        {
            try
            {
                // AutoCAD runtime failures are logged and swallowed, so a failed write never
                // aborts the event handler that triggered it. Other exception types propagate.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(
                  "TBISCURRENTDOCUMENTJOBENABLED",
                  newValue);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
              ILog log = LogManager.GetLogger(typeof(RibbonSourceUIService));
              // Log, in the exception clauses.
                log.Error("Set System Variable TBISCURRENTDOCUMENTJOBENABLED failed", ex);
            }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Unhook application events
            if (this.activeApplication != null)
            {
                // Document handlers are removed only when a workspace is open, which matches when
                // they were registered.
                if (this.activeApplication.Workspace != null)
                {
                    UnRegisterToDocumentEvents();
                }

                activeApplication.WorkspaceOpened -= OnTopobaseWorkspaceOpened;
                activeApplication.WorkspaceClose -= OnTopobaseWorkspaceClose;
                activeApplication.WorkspaceClosed -= OnTopobaseWorkspaceClosed;
            }
        }

        #endregion
    }
}
