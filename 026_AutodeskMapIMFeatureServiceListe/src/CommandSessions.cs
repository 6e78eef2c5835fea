/*
 * Keeps at most one CommandSession per AutoCAD Document and answers questions about bulk editing
 * commands by delegating to that session. A session is created when the editing service raises
 * BulkCommandStarted; any earlier session for the same document is disposed first. Each query has
 * a parameterless overload that uses the MDI active document. When no session exists, the queries
 * fall back to false, null, ICEModficationCommands.None or a do-nothing disposable. Sessions leave
 * the dictionary through their Disposing event, and Dispose tears everything down.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Search;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Forms.UserControls.ToolTips;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;
using System.Resources;
using Autodesk.AutoCAD.Internal;
using JetBrains.Annotations;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.Collections;
using Autodesk.Map.IM.Genuine.Platform;
using Autodesk.AutoCAD.Runtime;
namespace Autodesk.Map.IM.FeatureServiceListener
{
    internal class CommandSessions:IDisposable
    {
        public FeatureServiceListener FeatureServiceListener { get; private set; }
        public AcMapEditingService AcMapEditingService { get; private set; }
        public event EventHandler Disposing;
        private void OnDisposing(EventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = Disposing;
            if(!ReferenceEquals(null,handler))
                handler(this,e);
        }
        /// <summary>
        /// Entries are added only in BulkCommandStarted. They are removed only by
        /// CommandSessionOnDisposing or by Clear in Dispose.
        /// </summary>
        private readonly IDictionary<Document, CommandSession> commandSessions = new Dictionary<Document, CommandSession>();

        public CommandSessions([NotNull]FeatureServiceListener featureServiceListener,[NotNull] AcMapEditingService acMapEditingService)
        {
            if (ReferenceEquals(null, featureServiceListener))
                throw new ArgumentNullException("featureServiceListener");
            if (ReferenceEquals(null, acMapEditingService))
                throw new ArgumentNullException("acMapEditingService");
            FeatureServiceListener = featureServiceListener;
            AcMapEditingService = acMapEditingService;
            // The subscription is made in the constructor, so sessions can start appearing as soon
            // as the object exists. Dispose undoes it.
            RegisterEventHandlers();
        }
        private void RegisterEventHandlers()
        {
            AcMapEditingService.BulkCommandStarted += BulkCommandStarted;
        }
        private void UnRegisterEventHandlers()
        {
            AcMapEditingService.BulkCommandStarted -= BulkCommandStarted;
        }

        public bool TryGetCommandSession([NotNull]Document document,
                                                  out CommandSession commandSession)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            // Returns false and a null session when no bulk command has started for this document.
            return commandSessions.TryGetValue(document, out commandSession);
        }

        public bool IsGlobalDrawBurstEnabled()
        {
            // If no document is active, MdiActiveDocument is null and the overload throws
            // ArgumentNullException rather than returning false.
            return IsGlobalDrawBurstEnabled(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
        }

        public bool IsGlobalDrawBurstEnabled([NotNull]Document document)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            CommandSession commandSession;
            // This short-circuits: with no session the result is false and the session flag is
            // never read.
            return commandSessions.TryGetValue(document, out commandSession) &&
                   commandSession.GlobalDrawBurstEnabled;
        }

        public bool IsBulkModificationEnabled()
        {
            return IsBulkModificationEnabled(Application.DocumentManager.MdiActiveDocument);
        }

        public bool IsBulkModificationEnabled([NotNull]Document document)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            CommandSession commandSession;
            // This follows the same pattern as the draw-burst check. Only a live session for the
            // document can report true.
            return commandSessions.TryGetValue(document, out commandSession) &&
                   commandSession.BulkModificationEnabled;
        }

        public bool IsBulkEraseEnabled()
        {
            return IsBulkEraseEnabled(Application.DocumentManager.MdiActiveDocument);
        }

        public bool IsBulkEraseEnabled([NotNull]Document document)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            CommandSession commandSession;
            return commandSessions.TryGetValue(document, out commandSession) &&
                   commandSession.BulkEraseEnabled;
        }

        public BulkOperationProgressInfo GetBulkOperationProgressInfo()
        {
            return GetBulkOperationProgressInfo(Application.DocumentManager.MdiActiveDocument);
        }

        public BulkOperationProgressInfo GetBulkOperationProgressInfo([NotNull]Document document)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            CommandSession commandSession;
            if (commandSessions.TryGetValue(document, out commandSession))
                return commandSession.BulkOperationProgressInfo;
            // Callers must handle null, which means no bulk command session exists for the
            // document.
            return null;
        }

        public bool GetBulkModifyFeatureOperationState([NotNull]FeatureClass matchingFeatureClass, long industryModelFeatureFID)
        {
            if (ReferenceEquals(null, matchingFeatureClass))
                throw new ArgumentNullException("matchingFeatureClass");
            // The feature class is checked here and again in the overload, and the document check
            // happens only there.
            return GetBulkModifyFeatureOperationState(Application.DocumentManager.MdiActiveDocument, matchingFeatureClass, industryModelFeatureFID);
        }

        public bool GetBulkModifyFeatureOperationState([NotNull]Document document, [NotNull]FeatureClass featureClass, long industryModelFeatureFID)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            if (ReferenceEquals(null, featureClass))
                throw new ArgumentNullException("featureClass");
            CommandSession commandSession;
            // If there is no session, the feature is reported as not being in a bulk modify
            // operation.
            return commandSessions.TryGetValue(document, out commandSession) &&
                   commandSession.GetBulkModifyFeatureOperationState(featureClass, industryModelFeatureFID);
        }

        public ICEModficationCommands GetActiveCommand([NotNull]Document document)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            CommandSession commandSession;
            if (commandSessions.TryGetValue(document, out commandSession))
                return commandSession.GlobalCommand;
            // ICEModficationCommands.None stands for "no bulk command running" when the document
            // has no session.
            return ICEModficationCommands.None;
        }

        public void AddToCommandSession([NotNull] Feature feature,[NotNull] IDataContainer dataContainer,
                                        FeatureServiceListener.UpdateType updateType, out BulkFeatureModificationInfo info)
        {
            if (ReferenceEquals(null, dataContainer))
                throw new ArgumentNullException("dataContainer");
            if (ReferenceEquals(null, feature))
                throw new ArgumentNullException("feature");
            // The overload's bool result is dropped. info still comes back null when no session
            // exists.
            AddToCommandSession(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument, feature, dataContainer, updateType, out info);
        }

        public bool AddToCommandSession([NotNull]Document document, [NotNull] Feature feature, [NotNull]IDataContainer dataContainer,
                                        FeatureServiceListener.UpdateType updateType,out BulkFeatureModificationInfo info)
        {
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");
            if (ReferenceEquals(null, feature))
                throw new ArgumentNullException("feature");
            if (ReferenceEquals(null, dataContainer))
                throw new ArgumentNullException("dataContainer");
            CommandSession commandSession;
            if (commandSessions.TryGetValue(document, out commandSession))
                return commandSession.AddToSession(feature, dataContainer, updateType, out info);
            // The out parameter must be assigned on every path, so it is set to null before
            // reporting that nothing was added.
            info = null;
            return false;
        }


        [NotNull]public IDisposable RegisterModificationListener([NotNull]Document document, [NotNull]Feature feature, bool setFIDModified)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (feature == null)
                throw new ArgumentNullException("feature");
            // This overload reduces the feature to its class and FID, so both overloads share one
            // lookup path.
            return RegisterModificationListener(document, feature.FeatureClass, feature.FID, setFIDModified);
        }

        public IDisposable RegisterModificationListener([NotNull]Document document, [NotNull]FeatureClass featureClass, long fid, bool setFIDModified)
        {
            if (ReferenceEquals(null, featureClass))
                throw new ArgumentNullException("featureClass");
            if (ReferenceEquals(null, document))
                throw new ArgumentNullException("document");

            CommandSession commandSession;
            if (commandSessions.TryGetValue(document, out commandSession))
                return commandSession.RegisterModificationListener(featureClass, fid, setFIDModified);
            else
                return new CustomDisposable(delegate { });
        }

        public void AddTopologyBurst([NotNull]Document document, [NotNull]FeatureClass featureClass)
        {
            if (ReferenceEquals(null, featureClass)) throw new ArgumentNullException("featureClass");
            if (ReferenceEquals(null, document)) throw new ArgumentNullException("document");
            // Topology bursts are only recorded while global draw burst is enabled. That check
            // already implies a session exists, and the lookup below fetches it.
            if (!IsGlobalDrawBurstEnabled(document)) return;
            CommandSession commandSession;
            if (commandSessions.TryGetValue(document, out commandSession))
                commandSession.AddTopologyBurst(featureClass);
        }
        private void BulkCommandStarted(object sender, AcMapBulkCommandEventArgs args)
        {
            // The session is keyed by the active document, not by the event sender. A null active
            // document would make TryGetValue throw ArgumentNullException.
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CommandSession session;
            if (commandSessions.TryGetValue(document, out session))
                session.Dispose();
            session = new CommandSession(args.GetCommandEnum(), document, AcMapEditingService, FeatureServiceListener);
            // The handler is attached before the session is stored, so disposing the session
            // always removes its own entry.
            session.Disposing += CommandSessionOnDisposing;
            commandSessions.Add(document, session);
        }

        private void CommandSessionOnDisposing(object o, EventArgs eventArgs)
        {
            CommandSession sender = (CommandSession)o;
            // Detaching here means the session holds no handler back to this object after it is
            // gone.
            sender.Disposing -= CommandSessionOnDisposing;
            // This removes by the session's own Document, which matches the key used when it was
            // added.
            commandSessions.Remove(sender.Document);

        }

        public void Dispose()
        {
            // Unsubscribing first stops a BulkCommandStarted during teardown from adding a fresh
            // session.
            UnRegisterEventHandlers();
            // Listeners are told before the sessions are disposed, so they can still query state
            // while handling Disposing.
            OnDisposing(EventArgs.Empty);
            // The values are copied because each session.Dispose can call
            // CommandSessionOnDisposing, which removes from the dictionary. Enumerating the
            // dictionary directly would then throw InvalidOperationException.
            ICollection<CommandSession> sessions = new List<CommandSession>(commandSessions.Values);
            foreach (CommandSession session in sessions)
            {
                session.Dispose();
            }
            // Clear drops any entries whose sessions did not remove themselves while being
            // disposed.
            commandSessions.Clear();
        }
    }

}
