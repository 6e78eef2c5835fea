/*
 * Tracks one AutoCAD editing command across the Industry Model documents that match the drawing's
 * feature sources, from the moment the command starts until AcMap reports that it ended or was
 * cancelled. The constructor hooks events and runs Init, which depends on the command type. Init
 * opens map draw bursts and database transactions, prepares the bulk-modification and undo
 * bookkeeping, and can switch off AutoCAD undo recording for cloning-like commands. All of these
 * resources go into disposableItems. While the command runs, event handlers and public calls
 * collect features to erase, per-FID modification records and after-feature-rule listeners in
 * per-connection dictionaries. When the command ends, the handler calls Finalize, which works
 * through fixed steps (after-rules, erase error reporting, bursts, commit, undo restore), and then
 * calls Dispose, which unhooks the handlers and disposes whatever remains.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.ExceptionDialog;
using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.UserControls.FeatureExplorer;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.FeatureServiceListener.Properties;
using Autodesk.Map.IM.Tools;
using Autodesk.Map.IM.Tools.Extensions;
using JetBrains.Annotations;
using log4net;
using ManagedInternal;
using OSGeo.MapGuide;
using Document = Autodesk.Map.IM.Forms.Document;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Holds the state of a single command. It disposes itself in
    /// AcMapEditingServiceOnBulkCommandEndedOrCancelled, so it belongs to exactly one command run
    /// and is not meant to be used after Dispose.
    /// </summary>
    internal class CommandSession : IDisposable
    {
        /// <summary>
        /// Occurs when instance is disposed.
        /// </summary>
        public event EventHandler Disposing;

        /// <summary>
        /// Only FinalizeTopologyBurst, CommitTransactions and RollbackTransactions take this lock
        /// while they walk disposableItems.
        /// </summary>
        private readonly object disposableItemsLock = new object();
        private readonly AcMapEditingService acMapEditingService;
        /// <summary>
        /// Holds the transactions, map draw bursts and topology bursts opened for the command. The
        /// finalize methods pick items out by type and walk from the end, so RemoveAt never shifts
        /// an index that has not been visited yet. Dispose disposes whatever is left, in reverse
        /// order of addition.
        /// </summary>
        private readonly List<IDisposable> disposableItems = new List<IDisposable>();
        /// <summary>
        /// Maps each connection to a FID-to-info dictionary of features that AcMap reported for
        /// erasing or that were cancelled during deletion. Entries are keyed by FID only within a
        /// connection. It is read by GetBulkModifyFeatureOperationState and FinalizeEraseCommand,
        /// and FinalizeEraseCommand clears it.
        /// </summary>
        private readonly Dictionary<TBConnection, Dictionary<long, BulkFeatureModificationInfo>> bulkFeatureToErase = new Dictionary<TBConnection, Dictionary<long, BulkFeatureModificationInfo>>();
        /// <summary>
        /// Feature classes that already have a topology burst. AddTopologyBurst uses it to start at
        /// most one burst per class in a session.
        /// </summary>
        private HashSet<FeatureClass> topologyDrawBurst = new HashSet<FeatureClass>();
        /// <summary>
        /// Value should be <c>null</c> if undetermined in the phase of the rulefor the temporary session. After all submitted.
        /// </summary>
        private bool? globalDrawBurstEnabled;
        /// <summary>
        /// Created only for the Move command. Dispose disposes it and sets it to null.
        /// </summary>
        private BulkOperationProgressInfo bulkOperationProgressInfo;
        /// <summary>
        /// Maps each connection to a FID-to-FeatureInfo dictionary filled by
        /// RegisterModificationListener. A FeatureInfo's Modified flag is set when the connection
        /// raises an insert, update or delete for that FID. MapOnRegeneratingFeatures drops the
        /// entries that stayed unmodified from map regeneration.
        /// </summary>
        Dictionary<TBConnection, Dictionary<long, FeatureInfo>> modifiedDuringAfterFeatureRule = new Dictionary<TBConnection, Dictionary<long, FeatureInfo>>();

        /// <summary>
        /// Helper that switches off AutoCAD undo recording for cloning-like commands. It is created
        /// in Init and restored in Finalize.
        /// </summary>
        private DisableUndoForCloningCommands disableUndoForCloningCommands;
        /// <summary>
        /// The properties are assigned before RegisterEventHandlers and Init because both call
        /// GetIndustryModelDocuments, which reads Document and FeatureServiceListener. Init also
        /// reads GlobalCommand.
        /// </summary>
        public CommandSession(ICEModficationCommands globalCommand, Autodesk.AutoCAD.ApplicationServices.Document activeDocument, AcMapEditingService acMapEditingService, FeatureServiceListener featureServiceListener)
        {
            GlobalCommand = globalCommand;
            Document = activeDocument;
            FeatureServiceListener = featureServiceListener;
            this.acMapEditingService = acMapEditingService;
            // Handlers are attached to the documents found at this moment. UnRegisterEventHandlers
            // computes the document list again, so it detaches from the documents it finds at that
            // later time.
            RegisterEventHandlers();
            // When performance debug logging is on, the session logs a begin entry tagged with a
            // new GUID and the command name, and optionally a stack trace. It also subscribes a
            // lambda to Disposing that logs the end entry with the same GUID, so begin and end can
            // be paired.
            var LogPerformance = LogManager.GetLogger(PerformanceStrings.PerformanceLoggerName);
            if (LogPerformance.IsDebugEnabled)
            {
                Guid operationID = Guid.NewGuid();
                LogPerformance.DebugFormat(PerformanceStrings.BeginOperation, operationID, "Command " + globalCommand);
                if (PerformanceStrings.LogStackTrace)
                {
                    LogPerformance.DebugFormat(PerformanceStrings.StackTraceOutput, new System.Diagnostics.StackTrace());
                }
                Disposing += (param0, param1) => LogPerformance.DebugFormat(PerformanceStrings.EndOperation, operationID);
            }
            // Init runs after the handlers are hooked. Its steps read GlobalCommand and the
            // document list, so they need the assignments above.
            Init();
        }

        /// <summary />
        public ICEModficationCommands GlobalCommand { get; private set; }

        /// <summary />
        public Autodesk.AutoCAD.ApplicationServices.Document Document { get; private set; }

        /// <summary />
        public FeatureServiceListener FeatureServiceListener { get; private set; }

        /// <summary />
        public bool GlobalDrawBurstEnabled
        {
            get
            {
                // The value is computed once and then cached. Connection_FeatureCloning can also
                // set it to false. For example, Move gives true, so InitGlobalDrawBurst opens a
                // draw burst per document at construction. Pedit gives false, so its burst is
                // opened later in FinalizeBulkModification.
                if (!globalDrawBurstEnabled.HasValue)
                {
                    // The twelve commands listed below give false. Every other command gives true.
                    switch (GlobalCommand)
                    {
                        case ICEModficationCommands.Undo:
                        case ICEModficationCommands.Copy:
                        case ICEModficationCommands.U:
                        case ICEModficationCommands.Redo:
                        case ICEModficationCommands.MRedo:
                        case ICEModficationCommands.Trim:
                        case ICEModficationCommands.Extend:
                        case ICEModficationCommands.Pedit:
                        case ICEModficationCommands.Array:
                        case ICEModficationCommands.Offset:
                        case ICEModficationCommands.Break:
                        case ICEModficationCommands.Overlay:
                            globalDrawBurstEnabled = false;
                            break;
                        default:
                            globalDrawBurstEnabled = true;
                            break;
                    }
                }
                return globalDrawBurstEnabled.Value;
            }
        }

        /// <summary>
        /// Indicates whether current <see cref="GlobalCommand"/> is an interactive command.
        /// </summary>
        public bool IsInteractiveCommand
        {
            // Only Pedit counts as interactive. For Pedit, InitTransaction opens transactions and
            // FinalizeBulkModification forces a draw burst.
            get { return GlobalCommand == ICEModficationCommands.Pedit; }
        }

        /// <summary>
        /// Indicates whether the editing command is Undo or redo command and undo recording mode is enabled.
        /// </summary>
        private bool IsUndoOrRedoCommandAndUndoRecordingEnabled
        {
            get
            {
                // Returns true only for the four undo/redo commands, and only while the Industry
                // Model service reports undo recording enabled. Any other command gives false
                // without asking the service.
                switch (GlobalCommand)
                {
                    case ICEModficationCommands.Undo:
                    case ICEModficationCommands.U:
                    case ICEModficationCommands.Redo:
                    case ICEModficationCommands.MRedo:
                        return ServiceRegistry.Active.UndoRecordingEnabled();
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Indicates whether a smart-clip has been detected for erase etc. Because of it, listener should
        /// work bulk-mode.
        /// </summary>
        public bool BulkEraseEnabled
        {
            get
            {
                // True only for Erase and Cutclip. FinalizeEraseCommand pushes the collected
                // deletion errors only in that case.
                return (GlobalCommand == ICEModficationCommands.Erase || GlobalCommand == ICEModficationCommands.Cutclip) && !ReferenceEquals(null, bulkFeatureToErase);
            }
        }

        /// <summary>
        /// Indicates whether bulk-modification mode has been enabled.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If this property equals <c>true</c> then this FeatureServiceListener bulk-modifies points as of
        /// command ALONG. Otherwise it updates features one by one on-the-fly
        /// </para>
        /// </remarks>
        public bool BulkModificationEnabled
        {
            // InitBulkModification assigns bulkModification during construction and nothing else
            // sets it, so this is true exactly for Pedit.
            get { return !ReferenceEquals(null, bulkModification) && GlobalCommand == ICEModficationCommands.Pedit; }
        }

        /// <summary>
        /// Gets information about current bulk operation's progress.
        /// </summary>
        /// <value>
        /// Progress information of bulk operation or null if operation is not a bulk operation.
        /// </value>
        public BulkOperationProgressInfo BulkOperationProgressInfo
        {
            // Null for every command except Move.
            get { return bulkOperationProgressInfo; }
        }

        /// <summary>
        /// Gets whether command is a cloning one or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if command is a clone command (Copy, PasteClip or similar); otherwise, <c>false</c>.
        /// </value>
        public bool IsCloning
        {
            // Only Copy and Pasteclip count as cloning here. DisableUndoForCloningCommands uses
            // its own, longer list.
            get { return GlobalCommand == ICEModficationCommands.Copy || GlobalCommand == ICEModficationCommands.Pasteclip; }
        }

        /// <summary>
        /// Ends the session when AcMap reports that the bulk command finished or was cancelled.
        /// </summary>
        private void AcMapEditingServiceOnBulkCommandEndedOrCancelled(object sender, AcMapBulkCommandEventArgs args)
        {
            try
            {
                // If Finalize throws partway through, its later steps are skipped. The error is
                // shown only when an Industry Model application is active, and otherwise it is
                // swallowed.
                Finalize(args.CommandWasCancelled);
            }
            catch (System.Exception ex)
            {
                Autodesk.Map.IM.Forms.Application application = Autodesk.Map.IM.Forms.Application.Active;
                if (!ReferenceEquals(null, application))
                {
                    application.ShowErrorMessage(ex, null, ex.Message);
                }
            }
            finally
            {
                // Dispose runs in every case, so the handlers are detached and the remaining
                // bursts and transactions are disposed even after a failure.
                Dispose();
            }
        }

        /// <summary>
        /// Runs after the handlers are hooked. Draw bursts are added to disposableItems before
        /// transactions, so the reverse walk in Dispose reaches leftover transactions before
        /// leftover draw bursts.
        /// </summary>
        private void Init()
        {
            InitGlobalDrawBurst();
            InitTransaction();
            InitBulkModification();
            InitBulkProgressInfos();
            InitUndoState();
            InitUndoForCloningCommands();
        }

        private void InitTransaction()
        {
            // Transactions are opened only for Pedit, or for undo/redo with undo recording on. For
            // every other command, changes are made without a session-level transaction.
            if (!IsInteractiveCommand && !IsUndoOrRedoCommandAndUndoRecordingEnabled)
            {
                return;
            }

            foreach (Document document in GetIndustryModelDocuments())
            {
                // One transaction is opened per matching document's connection. CommitTransactions
                // or RollbackTransactions later takes it out of disposableItems.
                disposableItems.Add(document.Connection.BeginTransaction());
            }
        }

        private void InitBulkProgressInfos()
        {
            // Only Move gets progress information. For all other commands the property stays null.
            if (GlobalCommand == ICEModficationCommands.Move)
            {
                bulkOperationProgressInfo = new BulkOperationProgressInfo(Document);
            }
        }

        /// <summary>
        /// Finishes all pending work of the command session.
        /// </summary>
        /// <param name="cancel"><c>true</c> if the command has been cancelled.</param>
        public void Finalize(bool cancel)
        {
            // After-rules for the bulk modifications run first, while transactions are still open.
            // If one throws, RollbackTransactions removes the transactions, and CommitTransactions
            // then has nothing left to commit.
            FinalizeBulkModification();
            // Reports deletion errors collected by the erase handler and then clears the erase
            // bookkeeping, whether or not the command was cancelled.
            FinalizeEraseCommand(cancel);
            // Topology bursts and then map draw bursts are disposed before CommitTransactions
            // commits the remaining transactions.
            FinalizeTopologyBurst();
            FinalizeGlobalDrawBurst();
            CommitTransactions();
            // AutoCAD undo recording is restored last, and only if InitUndoForCloning switched it
            // off.
            FinalizeUndoForCloningCommands();
        }

        private void RegisterEventHandlers()
        {
            // The two AcMap events drive the erase path and the end of the session. Both are
            // detached in UnRegisterEventHandlers.
            acMapEditingService.BulkFeaturesToBeErased += BulkFeaturesToBeErased;
            acMapEditingService.BulkCommandEndedOrCancelled += AcMapEditingServiceOnBulkCommandEndedOrCancelled;
            foreach (Document document in GetIndustryModelDocuments())
            {
                document.Map.RegeneratingFeatures += MapOnRegeneratingFeatures;
                document.Connection.FeatureCloning += Connection_FeatureCloning;
            }
        }

        /// <summary>
        /// Only the five grip commands react to a clone. Other commands ignore this event.
        /// </summary>
        private void Connection_FeatureCloning(object sender, FeatureCloneCancelHandledEventArgs e)
        {
            if (GlobalCommand == ICEModficationCommands.GripStretch || GlobalCommand == ICEModficationCommands.GripMove || GlobalCommand == ICEModficationCommands.GripRotate || GlobalCommand == ICEModficationCommands.GripScale || GlobalCommand == ICEModficationCommands.GripMirror)
            {
                // A clone during a grip command ends the draw bursts held now. Pinning
                // GlobalDrawBurstEnabled to false then keeps InitGlobalDrawBurst from opening new
                // ones unless it is forced.
                FinalizeGlobalDrawBurst();
                globalDrawBurstEnabled = false;
            }
        }

        /// <summary>
        /// Mirrors RegisterEventHandlers, but against a document list computed again now.
        /// </summary>
        private void UnRegisterEventHandlers()
        {
            acMapEditingService.BulkFeaturesToBeErased -= BulkFeaturesToBeErased;
            acMapEditingService.BulkCommandEndedOrCancelled -= AcMapEditingServiceOnBulkCommandEndedOrCancelled;
            foreach (Document document in GetIndustryModelDocuments())
            {
                document.Map.RegeneratingFeatures -= MapOnRegeneratingFeatures;
                document.Connection.FeatureCloning -= Connection_FeatureCloning;
            }
        }

        /// <summary>
        /// Gets all features, which are modified by concerned and bulk edit command.
        /// </summary>
        /// <remarks>
        /// <para>
        /// List of modified features can be got several times within one command session. But one feature per one command
        /// modification is reported just once.
        /// </para>
        /// </remarks>
        /// <param name="connection">
        /// <para>
        /// The connection related with an <c>ObjectCollection</c>.
        /// </para>
        /// <para>
        /// MUST NOT be <c>null</c>.
        /// </para>
        /// </param>
        /// <returns>
        /// List of modified/to be modified features.
        /// </returns>
        /// <exception>
        /// <see cref="ArgumentNullException"></see><paramref name="connection"/>;
        /// </exception>
        [NotNull]
        public IList<BulkFeatureModificationInfo> GetBulkModificationInfos([NotNull] TBConnection connection)
        {
            // A null connection is rejected before the dictionary lookup, which would also fail on
            // a null key.
            if (ReferenceEquals(null, connection))
            {
                throw new ArgumentNullException("connection");
            }

            List<BulkFeatureModificationInfo> result;
            // Returns the list instance stored for the connection, so changes made by the caller
            // affect the session's records.
            if (bulkModification.TryGetValue(connection, out result))
            {
                return result;
            }
            // When nothing was recorded for this connection, the result is an empty fixed-size
            // array.
            return new BulkFeatureModificationInfo[0];
        }

        /// <summary />
        public void AddTopologyBurst(FeatureClass featureClass)
        {
            // A burst is started only when Put reports the class as newly added, so repeated calls
            // for the same class start a single burst. The burst is kept in disposableItems until
            // FinalizeTopologyBurst.
            if (topologyDrawBurst.Put(featureClass))
            {
                disposableItems.Add(featureClass.Connection.StartTopologyBurst(featureClass));
            }
        }

        /// <summary />
        private void FinalizeTopologyBurst()
        {
            lock (disposableItemsLock)
            {
                // Walks from the end and disposes and removes only topology bursts, leaving
                // transactions and draw bursts in place.
                for (int i = disposableItems.Count - 1; i >= 0; i--)
                {
                    if (disposableItems[i] is ITopologyBurst)
                    {
                        ITopologyBurst item = (ITopologyBurst)disposableItems[i];
                        item.Dispose();
                        disposableItems.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary />
        private void CommitTransactions()
        {
            lock (disposableItemsLock)
            {
                // Commits and then disposes each transaction, removing it so Dispose does not see
                // it again. If a Commit throws, the transactions not yet visited stay in the list
                // and are only disposed by Dispose, without a commit.
                for (int i = disposableItems.Count - 1; i >= 0; i--)
                {
                    if (disposableItems[i] is IDbTransaction)
                    {
                        IDbTransaction item = (IDbTransaction)disposableItems[i];
                        item.Commit();
                        item.Dispose();
                        disposableItems.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Set by RollbackTransactions and never reset. Once set, MapOnRegeneratingFeatures adds
        /// every bulk-modified feature to regeneration instead of pruning.
        /// </summary>
        private bool transactionWasRolledBack;

        /// <summary>
        /// Rolls back all transactions of all losted documents' connections.
        /// </summary>
        private void RollbackTransactions()
        {
            lock (disposableItemsLock)
            {
                // The flag is set before the loop, so it is set even when there was no transaction
                // to roll back.
                transactionWasRolledBack = true;
                for (int i = disposableItems.Count - 1; i >= 0; i--)
                {
                    if (disposableItems[i] is IDbTransaction)
                    {
                        IDbTransaction item = (IDbTransaction)disposableItems[i];
                        // Each transaction is rolled back, disposed and removed, so the
                        // CommitTransactions call later in Finalize finds nothing to commit.
                        item.Rollback();
                        item.Dispose();
                        disposableItems.RemoveAt(i);
                    }
                }
            }
        }

        private void InitGlobalDrawBurst()
        {
            // Passing the property as force means the parameterless call opens bursts exactly when
            // GlobalDrawBurstEnabled is true.
            InitGlobalDrawBurst(GlobalDrawBurstEnabled);
        }

        private void InitGlobalDrawBurst(bool force)
        {
            // The force flag lets FinalizeBulkModification open bursts for Pedit even though
            // GlobalDrawBurstEnabled is false for it.
            if (force || GlobalDrawBurstEnabled)
            {
                var documents = GetIndustryModelDocuments();
                foreach (var document in documents)
                {
                    // One MapDrawBurst is opened per matching document. It stays in
                    // disposableItems until FinalizeGlobalDrawBurst or Dispose.
                    disposableItems.Add(document.Map.InitiateDrawBurst());
                }
            }
        }

        /// <summary>
        /// Called from Finalize and from Connection_FeatureCloning. It disposes and removes only
        /// MapDrawBurst items, walking from the end.
        /// </summary>
        private void FinalizeGlobalDrawBurst()
        {
            for (int i = disposableItems.Count - 1; i >= 0; i--)
            {
                if (disposableItems[i] is MapDrawBurst)
                {
                    MapDrawBurst item = (MapDrawBurst)disposableItems[i];
                    item.Dispose();
                    disposableItems.RemoveAt(i);
                }
            }
        }

        /// <summary />
        private void BulkFeaturesToBeErased(object sender, AcMapBulkFeaturesToBeErasedEventArgs args)
        {
            // Declared outside the try so the outer catch can pass it to HandleException. It holds
            // the document resolved for the most recently processed layer, or null if none was
            // resolved.
            Document foundDocument = null;
            try
            {
                // Ensures ValidateFeatureClass runs once per feature class during this event,
                // across all connections.
                Autodesk.Map.IM.Collections.Generic.HashSet<FeatureClass> alreadyManipulatedFeatureClasses = new Autodesk.Map.IM.Collections.Generic.HashSet<FeatureClass>();
                AcMapSelection selection = args.FeaturesToBeErased;
                // First phase: for each Topobase layer of the selection, resolve its document and
                // feature class and collect the selected FIDs per connection.
                foreach (MgLayerBase layer in selection.GetLayers())
                {
                    MgResourceIdentifier resourceIdentifier = new MgResourceIdentifier(layer.FeatureSourceId);
                    // Layers from other feature sources are skipped without a message.
                    if (!resourceIdentifier.IsTopobaseFeatureSource())
                    {
                        continue;
                    }

                    // If the layer's document is not among the registered documents, a prompt is
                    // written to the active AutoCAD document's command line and the layer is
                    // skipped.
                    if (!resourceIdentifier.TryGetTopobaseDocument(FeatureServiceListener.registeredDocuments, out foundDocument))
                    {
                        Autodesk.AutoCAD.ApplicationServices.Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        if (!ReferenceEquals(null, activeDocument))
                        {
                            activeDocument.Editor.WriteMessage(Resources.CLI_Prompt_DocumentIsNotOpenedFeatureCannotBeDeleted);
                        }

                        continue;
                    }

                    TBConnection connection = foundDocument.Connection;

                    FeatureClass featureClass = null;
                    try
                    {
                        // If the layer's class cannot be matched to a feature class, its message
                        // is pushed to the error stack and the layer is skipped. Other layers
                        // continue.
                        featureClass = layer.GetClassDefinition().GetMatchingFeatureClass(connection);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorStackWrapper.ErrorStack.Push(ex.Message);
                        continue;
                    }

                    if (ReferenceEquals(null, featureClass))
                    {
                        continue;
                    }

                    MgFeatureReader featureReader = selection.GetSelectedFeatures(layer, layer.GetFeatureClassName(), false);
                    // A layer without an FID property cannot be mapped to rows, so its reader is
                    // disposed and the layer is skipped.
                    int fidIndex = featureReader.GetPropertyIndex("FID");
                    if (fidIndex == -1)
                    {
                        featureReader.Dispose();
                        continue;
                    }

                    // The wrapper disposes the reader when the block exits, including when reading
                    // throws.
                    using (new CustomDisposable<MgFeatureReader>(featureReader, x => x.Dispose()))
                    {
                        // The selected-feature count is used only as the initial capacity when the
                        // first dictionary for a connection is created.
                        int capacity = selection.GetSelectedFeaturesCount(layer, layer.GetFeatureClassName());
                        while (featureReader.ReadNext())
                        {
                            long fid = featureReader.GetInt64(fidIndex);
                            BulkFeatureModificationInfo info = new BulkFeatureModificationInfo(fid, featureClass);
                            Dictionary<long, BulkFeatureModificationInfo> fidCache;
                            if (!bulkFeatureToErase.TryGetValue(connection, out fidCache))
                            {
                                fidCache = new Dictionary<long, BulkFeatureModificationInfo>(capacity);
                                bulkFeatureToErase.Add(connection, fidCache);
                            }

                            // When Put returns false because the FID is already cached for this
                            // connection, the existing entry is kept unless the new feature class
                            // is a table. For example, if FID 42 arrives first from a feature
                            // layer and then from a table layer, the table's info replaces it. In
                            // the reverse order, the table's info is kept.
                            if (!fidCache.Put(info.FeatureID, info))
                            {
                                if (info.FeatureClass.IsTable)
                                {
                                    fidCache[info.FeatureID] = info;
                                }
                            }
                        }
                    }
                }

                // Second phase: for each connection, find the feature classes that own the
                // collected FIDs, optionally confirm, and delete. The flag makes the Cutclip error
                // appear only once per event.
                bool deleteImplementationNotFoundHasBeenAlreadyReported = false;
                // bulkFeatureToErase is not cleared here, so entries collected by earlier events
                // or by cancellations in the same session are visited again.
                foreach (KeyValuePair<TBConnection, Dictionary<long, BulkFeatureModificationInfo>> mapping in bulkFeatureToErase)
                {

                    TBConnection connection = mapping.Key;
                    ICollection<long> values = mapping.Value.Keys;
                    if (values.Count == 0)
                    {
                        continue;
                    }

                    // The connection resolves which feature classes own the collected FIDs. If
                    // none match, the connection is skipped.
                    IDictionary<FeatureClass, ICollection<long>> fcsToBeUpdatedOrDeleted = connection.FeatureClasses.GetFeatureClassesWithFIDs(values);
                    if (fcsToBeUpdatedOrDeleted.Count == 0)
                    {
                        continue;
                    }
                    // The confirmation dialog appears only when AcMap asks for it and Industry
                    // Model undo recording is off. It lists one class/FID pair per FID found.
                    if (args.DisplayConfirmationDialog && !ServiceRegistry.Active.UndoRecordingEnabled())
                    {
                        try
                        {
                            List<FcFidPair> fcFidPairList = new List<FcFidPair>(values.Count);
                            foreach (var item in fcsToBeUpdatedOrDeleted)
                            {
                                foreach (var fid in item.Value)
                                {
                                    fcFidPairList.Add(new FcFidPair(item.Key, fid));
                                }
                            }
                            DeleteConfirmDialog form = new DeleteConfirmDialog(connection.GetDocument(), fcFidPairList);
                            // When several connections are involved, the dialog title gets the
                            // document name so the user can tell the dialogs apart.
                            if (bulkFeatureToErase.Count > 1)
                            {
                                form.Text = String.Format(Resources.DialogTitle_FeaturesToBeDeletedWithConnectionName, form.Text, connection.DocumentName);
                            }

                            // Any answer other than Yes marks every entry of this connection as
                            // cancelled and skips its deletion. Other connections are still
                            // processed.
                            if (DialogResult.Yes != form.ShowDialog())
                            {
                                foreach (KeyValuePair<long, BulkFeatureModificationInfo> featureMapping in mapping.Value)
                                {
                                    featureMapping.Value.OperationCanceled = true;
                                }
                                continue;
                            }
                        }
                        catch (Autodesk.Map.IM.Exception.DbException.TableViewNotExistsException tvex)
                        {
                            // A missing table or view while the dialog is built cancels the whole
                            // connection. Each entry records the exception, and the prompt is
                            // written through foundDocument's map.
                            foreach (KeyValuePair<long, BulkFeatureModificationInfo> featureMapping in mapping.Value)
                            {
                                featureMapping.Value.OperationCanceled = true;
                                featureMapping.Value.Exception = tvex;
                            }

                            foundDocument.Map.WriteMessage(Resources.CLI_Prompt_Feature_cannot_be_deleted);
                            continue;
                        }
                    }

                    // Cutclip deletion is not carried out. The error is pushed once per event, and
                    // every entry of the connection is marked cancelled.
                    if (GlobalCommand == ICEModficationCommands.Cutclip)
                    {
                        if (!deleteImplementationNotFoundHasBeenAlreadyReported)
                        {
                            deleteImplementationNotFoundHasBeenAlreadyReported = true;
                            ErrorStackWrapper.ErrorStack.Push(Resources.ErrorMessage_CUTCLIPIsNotSupported);
                        }

                        foreach (KeyValuePair<long, BulkFeatureModificationInfo> featureMapping in mapping.Value)
                        {
                            featureMapping.Value.OperationCanceled = true;
                        }
                        continue;
                    }
                    // Deletes each owning class's FIDs in one DeleteFeatures call. Failures are
                    // handled per class, so one failing class does not stop the others.
                    foreach (KeyValuePair<FeatureClass, ICollection<long>> item in fcsToBeUpdatedOrDeleted)
                    {
                        FeatureClass featureClass = item.Key;
                        try
                        {
                            if (alreadyManipulatedFeatureClasses.Put(featureClass))
                            {
                                this.FeatureServiceListener.ValidateFeatureClass(featureClass, null);
                            }

                            // While DeleteFeatures runs, cancellations raised by this class are
                            // recorded through BulkFeatureModificationCancelled. The finally block
                            // unsubscribes even when the deletion throws.
                            featureClass.DeletingCanceled += BulkFeatureModificationCancelled;
                            featureClass.DeleteFeatures(item.Value);
                        }
                        catch (System.Exception ex)
                        {
                            // For CanContinue or Ignore, every FID of the failing class is marked
                            // cancelled and keeps the exception, for FinalizeEraseCommand to
                            // report. Stop or Abort hands the exception to HandleException. Any
                            // other response throws ArgumentOutOfRangeException, which reaches the
                            // outer catch.
                            CanHandleExceptionResult result = ex.CanHandleException(foundDocument.Connection);
                            switch (result.Response)
                            {
                                case Response.CanContinue:
                                case Response.Ignore:
                                    foreach (long fid in item.Value)
                                    {
                                        BulkFeatureModificationInfo info;
                                        if (mapping.Value.TryGetValue(fid, out info))
                                        {
                                            info.OperationCanceled = true;
                                            info.Exception = ex;
                                        }
                                    }
                                    break;
                                case Response.Stop:
                                case Response.Abort:
                                    ex.HandleException(foundDocument, null);
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            continue;
                        }
                        finally
                        {
                            featureClass.DeletingCanceled -= BulkFeatureModificationCancelled;
                        }
                    }
                }
            }
            catch (NotImplementedException)
            {
                // A NotImplementedException anywhere in the handler ends it silently.
                return;
            }
            catch (System.Exception ex)
            {
                //Handle non-FDO exceptions e.g. NullReferenceException.
                if (ReferenceEquals(null, foundDocument)
                    || !ex.HandleException(
                            foundDocument, null,
                            CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
            }
        }

        /// <summary />
        private void BulkFeatureModificationCancelled(object sender, FidEventArgs e)
        {
            try
            {
                // Records the FID reported by a class during DeleteFeatures as cancelled. An entry
                // is created if the erase phase had none.
                SetBulkModifyFeatureOperationState(e.FeatureClass, e.FID, true);
            }
            catch (NotImplementedException)
            {
                return;
            }
            catch (System.Exception ex)
            {
                //Handle non-FDO exceptions e.g. NullReferenceException.
                Document document = e.FeatureClass.Connection.GetDocument();
                // The document comes from the cancelling class's own connection. If it is null, or
                // handling fails, the generic dialog is shown.
                if (ReferenceEquals(null, document)
                    || !ex.HandleException(
                            document, null,
                            CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
            }
        }

        /// <summary />
        private void SetBulkModifyFeatureOperationState(FeatureClass featureClass, long fid, bool cancelled)
        {
            Dictionary<long, BulkFeatureModificationInfo> byFid;
            // Creates the connection's dictionary and the FID entry when they are missing, then
            // overwrites OperationCanceled with the given value.
            if (!bulkFeatureToErase.TryGetValue(featureClass.Connection, out byFid))
            {
                byFid = new Dictionary<long, BulkFeatureModificationInfo>();
                bulkFeatureToErase.Add(featureClass.Connection, byFid);
            }
            BulkFeatureModificationInfo info;
            if (!byFid.TryGetValue(fid, out info))
            {
                info = new BulkFeatureModificationInfo(fid, featureClass);
                byFid.Add(fid, info);
            }

            info.OperationCanceled = cancelled;
        }

        /// <summary />
        public bool GetBulkModifyFeatureOperationState(FeatureClass featureClass, long fid)
        {
            // Returns true only when the class's connection has an entry for this FID with
            // OperationCanceled set. The lookup ignores the class itself beyond its Connection,
            // and it returns false before any erase event has recorded anything.
            if (ReferenceEquals(null, bulkFeatureToErase))
            {
                return false;
            }

            Dictionary<long, BulkFeatureModificationInfo> byFid;
            if (!bulkFeatureToErase.TryGetValue(featureClass.Connection, out byFid))
            {
                return false;
            }

            BulkFeatureModificationInfo foundFeatureInformation;
            return byFid.TryGetValue(fid, out foundFeatureInformation) && foundFeatureInformation.OperationCanceled;
        }

        private void FinalizeEraseCommand(bool cancelled)
        {
            // Errors are reported only for an Erase or Cutclip command that was not cancelled.
            if (!cancelled && BulkEraseEnabled)
            {
                // First collects the distinct exception objects, so an exception shared by many
                // FIDs counts once.
                HashSet<System.Exception> exceptions = new HashSet<System.Exception>();
                foreach (var byFid in bulkFeatureToErase.Values)
                {
                    foreach (var info in byFid.Values)
                    {
                        if (!ReferenceEquals(null, info.Exception))
                        {
                            exceptions.Put(info.Exception);
                        }
                    }
                }

                if (exceptions.Count > 0)
                {
                    // Then pushes each message once, comparing case-insensitively. For example,
                    // three FIDs that share one exception, plus a second exception whose message
                    // differs only in letter case, give a single pushed message.
                    HashSet<string> messages = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (System.Exception exception in exceptions)
                    {
                        if (messages.Put(exception.Message))
                        {
                            ErrorStackWrapper.ErrorStack.Push(exception.Message);
                        }
                    }
                }
            }

            if (!ReferenceEquals(null, bulkFeatureToErase))
            {
                // The erase bookkeeping is cleared in every case, including after a cancel.
                bulkFeatureToErase.Clear();
            }
        }

        /// <summary>
        /// Maps each connection to the list filled by AddToSession, holding at most one info per
        /// FID. It is created for every command in Init.
        /// </summary>
        private Dictionary<TBConnection, List<BulkFeatureModificationInfo>> bulkModification;

        private void InitBulkModification()
        {
            bulkModification = new Dictionary<TBConnection, List<BulkFeatureModificationInfo>>();
        }

        private void FinalizeBulkModification()
        {
            // Only Pedit gets here. Its draw bursts are forced open, and after-rules run for one
            // info at a time.
            if (BulkModificationEnabled)
            {
                InitGlobalDrawBurst(IsInteractiveCommand);
                foreach (KeyValuePair<TBConnection, List<BulkFeatureModificationInfo>> mapping in bulkModification)
                {
                    foreach (BulkFeatureModificationInfo info in mapping.Value)
                    {
                        try
                        {
                            FireAfterRules(info.FeatureClass, info.ModificationType, new[] { info });
                        }
                        catch (System.Exception exception)
                        {
                            // A failing after-rule rolls back and removes every transaction. The
                            // loop then goes on with the remaining infos, which no longer have a
                            // session transaction. The error is handled with the first document
                            // when there is one, otherwise the generic dialog is shown.
                            RollbackTransactions();
                            IList<Document> documents = GetIndustryModelDocuments();
                            if (documents.Count == 0 || !exception.HandleException(documents[0], null, CustomExceptionHandler))
                            {
                                Dialog.ShowExceptionDialog(exception, true, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DataContainer must be a FeatureEventArgs for Insert and Update and a FidEventArgs for
        /// Delete, or the cast throws InvalidCastException. Any other update type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void FireAfterRules(FeatureClass featureClass, FeatureServiceListener.UpdateType updateType, ICollection<BulkFeatureModificationInfo> bulkFeatureModificationInfos)
        {
            List<IDisposable> disposables;
            switch (updateType)
            {
                case FeatureServiceListener.UpdateType.Insert:
                case FeatureServiceListener.UpdateType.Update:
                    // Raises OnInserted or OnUpdated for each feature first. The after-rule then
                    // runs once with all of the event arguments together.
                    List<FeatureEventArgs> eventArgs = new List<FeatureEventArgs>();
                    foreach (BulkFeatureModificationInfo featureModificationInfo in bulkFeatureModificationInfos)
                    {
                        FeatureEventArgs eventArg = ((FeatureEventArgs)featureModificationInfo.DataContainer);
                        eventArgs.Add(eventArg);
                        if (updateType == FeatureServiceListener.UpdateType.Insert)
                        {
                            featureClass.OnInserted(eventArg);
                        }
                        else
                        {
                            featureClass.OnUpdated(eventArg);
                        }
                    }

                    // One modification listener is registered per feature before the after-rule
                    // runs, and all of them are disposed when the using block exits. Each
                    // registration adds another subscription of the same handlers to the
                    // connection and each disposal removes one, so extra calls only set Modified
                    // again.
                    disposables = eventArgs.Select(eventArg => RegisterModificationListener(eventArg.Feature, false)).ToList();
                    using (new CustomDisposable<IList<IDisposable>>(disposables, disposable => disposables.ForEach(x => x.Dispose())))
                    {
                        if (updateType == FeatureServiceListener.UpdateType.Insert)
                        {
                            featureClass.OnFRuleAfterInsert(eventArgs.ToArray());
                        }
                        else
                        {
                            featureClass.OnFRuleAfterUpdate(eventArgs.ToArray());
                        }
                    }

                    break;
                case FeatureServiceListener.UpdateType.Delete:
                    // The delete path works the same way: OnDeleted runs per FID, listeners are
                    // registered by class and FID, and the after-rule runs once with all FIDs.
                    List<FidEventArgs> fidEventArgs = new List<FidEventArgs>();
                    foreach (BulkFeatureModificationInfo featureModificationInfo in bulkFeatureModificationInfos)
                    {
                        FidEventArgs eventArg = ((FidEventArgs)featureModificationInfo.DataContainer);
                        featureClass.OnDeleted(eventArg);
                        fidEventArgs.Add(eventArg);
                    }

                    disposables = fidEventArgs.Select(arg => RegisterModificationListener(arg.FeatureClass, arg.FID, false)).ToList();
                    using (new CustomDisposable<IList<IDisposable>>(disposables, disposable => disposables.ForEach(x => x.Dispose())))
                    {
                        featureClass.OnFRuleAfterDelete(fidEventArgs.ToArray());
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("updateType");
            }
        }

        /// <summary>
        /// Records a modification for later after-rule processing. The last call for a given FID
        /// wins: any earlier info for that FID in its connection's list is removed and a new one is
        /// added at the end. For example, two Update calls for FID 7 leave one info holding the
        /// second container. The Modified flag of the replaced info is lost. The method returns
        /// false with a default info only if bulkModification is null.
        /// </summary>
        public bool AddToSession(Feature feature, IDataContainer dataContainer, FeatureServiceListener.UpdateType updateType, out BulkFeatureModificationInfo info)
        {
            if (bulkModification != null)
            {
                List<BulkFeatureModificationInfo> infos;
                if (!bulkModification.TryGetValue(feature.FeatureClass.Connection, out infos))
                {
                    infos = new List<BulkFeatureModificationInfo>();
                    bulkModification.Add(feature.FeatureClass.Connection, infos);
                }
                // TryGet gives the index of the info with this FID, or a negative value when there
                // is none. The out value is overwritten below.
                int existingIndex = infos.TryGet(feature.FID, out info);
                if (existingIndex >= 0)
                {
                    infos.RemoveAt(existingIndex);
                }

                info = new BulkFeatureModificationInfo(feature);
                infos.Add(info);

                info.DataContainer = dataContainer;
                info.ModificationType = updateType;
                return true;
            }

            info = default(BulkFeatureModificationInfo);
            return false;
        }

        private void InitUndoForCloningCommands()
        {
            // The helper reads GlobalCommand and Document, which the constructor has already set.
            disableUndoForCloningCommands = new DisableUndoForCloningCommands(this);
            disableUndoForCloningCommands.InitUndoForCloning();
        }

        private void FinalizeUndoForCloningCommands()
        {
            if (disableUndoForCloningCommands != null)
            {
                disableUndoForCloningCommands.FinalizeUndoForCloning();
            }
        }

        /// <summary>
        /// Remembers whether AutoCAD undo recording was switched off at command start, so
        /// FinalizeUndoForCloning can switch it back on.
        /// </summary>
        private class DisableUndoForCloningCommands
        {
            private readonly CommandSession commandSession;

            private bool restoreUndoRecording;

            public DisableUndoForCloningCommands(CommandSession commandSession)
            {
                this.commandSession = commandSession;
            }

            public void InitUndoForCloning()
            {
                // Only Copy, Pasteclip, Trim, Extend, Array, Offset and Break are considered.
                // Nothing changes when Industry Model undo recording is on or when the document
                // has no database.
                switch (commandSession.GlobalCommand)
                {
                    case ICEModficationCommands.Copy:
                    case ICEModficationCommands.Pasteclip:
                    case ICEModficationCommands.Trim:
                    case ICEModficationCommands.Extend:
                    case ICEModficationCommands.Array:
                    case ICEModficationCommands.Offset:
                    case ICEModficationCommands.Break:
                        bool undoRecordingByIndustryModel = ServiceRegistry.Active.UndoRecordingEnabled();
                        if (!undoRecordingByIndustryModel)
                        {
                            Database database = commandSession.Document.TryGetDatabase();
                            if (null != database)
                            {
                                // topologyFS counts every feature source and webServiceFS counts
                                // the Topobase ones.
                                int topologyFS = 0, webServiceFS = 0;
                                foreach (FeatureSourceEntry featureSourceEntry in new FeatureSourceResourceEnumerator())
                                {
                                    topologyFS++;
                                    MgResourceIdentifier resourceIdentifier = featureSourceEntry.ResourceIdentifier;
                                    if (resourceIdentifier.IsTopobaseFeatureSource())
                                    {
                                        webServiceFS++;
                                    }
                                }
                                // Undo is switched off only when at least one source exists, all
                                // sources are Topobase and the database is recording undo. For
                                // example, 3 sources that are all Topobase switch it off, while 3
                                // sources with 2 Topobase leave it on.
                                if (topologyFS > 0 && topologyFS == webServiceFS && database.UndoRecording)
                                {
                                    database.DisableUndoRecording(true);
                                    restoreUndoRecording = true;
                                }
                            }
                        }

                        break;
                    default:
                        break;

                }

            }

            public void FinalizeUndoForCloning()
            {
                // Restores only what InitUndoForCloning switched off, and only while Industry
                // Model undo recording is still off and a database is available.
                if (restoreUndoRecording)
                {
                    bool undoRecordingByIndustryModel = ServiceRegistry.Active.UndoRecordingEnabled();
                    if (!undoRecordingByIndustryModel)
                    {
                        Database database = commandSession.Document.TryGetDatabase();
                        if (null != database)
                        {
                            database.DisableUndoRecording(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Contains a row modification status between editing commands.
        /// </summary>
        /// <remarks>
        /// <para>Undo command, when running, must know fids have been modified by concerned command.
        /// </para>
        /// <para>
        /// Limitation: Inserted fids cannot be detected by this implementation.
        /// </para>
        /// </remarks>
        private Autodesk.Map.IM.Collections.Generic.MultiHashMap<TBConnection, long, Autodesk.Map.IM.Collections.Generic.HashSet<long>> undoState;

        private void InitUndoState()
        {
            // Only undo/redo commands get an undo state. For every other command it stays null and
            // ValidateUndoState throws.
            if (GlobalCommand == ICEModficationCommands.MRedo || GlobalCommand == ICEModficationCommands.Redo
                || GlobalCommand == ICEModficationCommands.U || GlobalCommand == ICEModficationCommands.Undo)
            {
                undoState = new Autodesk.Map.IM.Collections.Generic.MultiHashMap<TBConnection, long, Autodesk.Map.IM.Collections.Generic.HashSet<long>>(Autodesk.Map.IM.Collections.Generic.ContainerManipulators.HashSetManipulator<long>.Instance);
            }
        }

        /// <summary>
        /// Records modified fids.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Appropriate setter of this method for various commands is listed in the following table.
        /// </para>
        /// <para><b>Setter</b>
        /// <list type="table">
        /// <item><term>CUTCLIP</term><description>Modified: Erased/Orphaned; Inserted: -</description></item>
        /// <item><term>ERASE</term><description>Modified: Erased/Orphaned; Inserted: -</description></item>
        /// <item><term>PASTECLIP</term><description>Modified: -; Inserted</description></item>
        /// <item><term>COPY</term><description>Modified: -; Inserted</description></item>
        /// </list>
        /// </para>
        /// </remarks>
        /// <param name="connection">
        /// <para>
        /// MUST NOT be <c>null</c>.
        /// </para>
        /// <para>
        /// Connection owning <paramref name="fid"/>.
        /// </para>
        /// </param>
        /// <param name="fid">Data row identifier of target database.</param>
        /// <returns>
        /// <c>true</c> indicates that fid has been put. Otherwise it has already been available.
        /// </returns>
        public bool ValidateUndoState(TBConnection connection, long fid)
        {
            // Throws InvalidOperationException naming the command when the session is not an
            // undo/redo session.
            if (ReferenceEquals(null, undoState))
            {
                throw new InvalidOperationException(string.Format("Current command session ({0}) is not related with an undo command", GlobalCommand));
            }
            // Records the FID under its connection and returns the inverse of what PutValue
            // reports.
            return !undoState.PutValue(connection, fid);
        }

        private void MapOnRegeneratingFeatures(object sender, RegeneratingFeaturesEventArgs args)
        {
            // After a rollback, every bulk-modified FID is added to the additional regeneration
            // map, keyed by its class ID, so the map redraws those features.
            if (transactionWasRolledBack)
            {
                foreach (List<BulkFeatureModificationInfo> infos in bulkModification.Values)
                {
                    foreach (BulkFeatureModificationInfo info in infos)
                    {
                        args.AdditionalFeatureMapForRegeneration.PutValue(info.FeatureClass.ID, info.FeatureID);
                    }
                }
            }
            else
            {
                // With nothing queued for regeneration, there is nothing to prune.
                if (args.FeatureMapForRegeneration.Count == 0 && args.AdditionalFeatureMapForRegeneration.Count == 0)
                {
                    return;
                }

                // Collects, by class ID, the FIDs registered during after-rules on this event's
                // connection that never changed. Those are removed from FeatureMapForRegeneration.
                // For example, if FIDs 10 and 11 of class 5 were registered and only 11 changed,
                // 10 is removed from class 5's set and 11 stays.
                Autodesk.Map.IM.Collections.Generic.MultiHashMap<long, long, Autodesk.Map.IM.Collections.Generic.HashSet<long>> notModifiedByFRuleRows = new Autodesk.Map.IM.Collections.Generic.MultiHashMap<long, long, Autodesk.Map.IM.Collections.Generic.HashSet<long>>(Autodesk.Map.IM.Collections.Generic.ContainerManipulators.HashSetManipulator<long>.Instance);

                // registered during after-feature-rule
                Dictionary<long, FeatureInfo> alreadyRegistered;
                if (modifiedDuringAfterFeatureRule.TryGetValue(args.Connection, out alreadyRegistered))
                {
                    foreach (KeyValuePair<long, FeatureInfo> item in alreadyRegistered)
                    {
                        if (!item.Value.Modified)
                        {
                            notModifiedByFRuleRows.PutValue(item.Value.FeatureClass.ID, item.Value.FeatureID);
                        }
                    }
                }

                foreach (KeyValuePair<long, ICollection<long>> notModified in notModifiedByFRuleRows)
                {
                    args.FeatureMapForRegeneration.RemoveValues(notModified.Key, notModified.Value);
                }
            }
        }

        /// <summary>
        /// Collects data which is modified during after-feature-rule.
        /// </summary>
        /// <remarks>
        /// <para>
        /// To paint modified features, a collection of modified features is built. After current edit command has finished,
        /// these features are checked. Those, which or whose related features are modified by after-feature-rule, are calculated
        /// out. To be able to calulate out theses features, modifictions of all features have to be listanet to.
        /// </para>
        /// </remarks>
        /// <param name="feature">Modified feature.</param>
        /// <param name="setFIDModified">
        /// <c>true</c> indicates that given <paramref name="feature"/> has modified.
        /// </param>
        [NotNull]
        public IDisposable RegisterModificationListener(Feature feature, bool setFIDModified)
        {
            // Uses the feature's own class and FID.
            return RegisterModificationListener(feature.FeatureClass, feature.FID, setFIDModified);
        }

        /// <summary />
        public IDisposable RegisterModificationListener(FeatureClass featureClass, long fid, bool setFIDModified)
        {
            TBConnection connection = featureClass.Connection;
            Dictionary<long, FeatureInfo> mod;
            // Gets or creates the FeatureInfo for this connection and FID. Entries stay for the
            // rest of the session.
            if (!modifiedDuringAfterFeatureRule.TryGetValue(featureClass.Connection, out mod))
            {
                mod = new Dictionary<long, FeatureInfo>();
                modifiedDuringAfterFeatureRule.Add(featureClass.Connection, mod);
            }
            FeatureInfo info;
            if (!mod.TryGetValue(fid, out info))
            {
                info = new FeatureInfo(fid, featureClass);
                mod.Add(fid, info);
            }
            // setFIDModified can only set Modified. A later call with false does not clear it.
            if (setFIDModified)
            {
                info.Modified = true;
            }
            // The returned disposable removes these three subscriptions again. FireAfterRules
            // disposes it once the after-rule returns.
            connection.FeatureInserted += ModificationFeatureInsertedUpdated;
            connection.FeatureUpdated += ModificationFeatureInsertedUpdated;
            connection.FeatureDeleted += ModificationFeatureDeleted;
            return new CustomDisposable<TBConnection>(connection, UnRegisterModificationListener);
        }

        private void UnRegisterModificationListener(TBConnection connection)
        {
            connection.FeatureInserted -= ModificationFeatureInsertedUpdated;
            connection.FeatureUpdated -= ModificationFeatureInsertedUpdated;
            connection.FeatureDeleted -= ModificationFeatureDeleted;
        }

        /// <summary />
        private void ModificationFeatureInsertedUpdated(object sender, FeatureEventArgs args)
        {
            var connection = args.FeatureClass.Connection;
            Dictionary<long, FeatureInfo> cache;
            FeatureInfo info;

            // Marks the matching bulk-modification info as Modified. The lookup is by connection
            // and FID only.
            if (!ReferenceEquals(null, bulkModification))
            {
                List<BulkFeatureModificationInfo> items;
                BulkFeatureModificationInfo foundInfo;
                if (bulkModification.TryGetValue(connection, out items))
                {
                    int existingIndex = items.TryGet(args.FID, out foundInfo);
                    if (existingIndex >= 0)
                    {
                        foundInfo.Modified = true;
                    }
                }
            }

            // Then marks the after-rule FeatureInfo for the same FID. If the connection or FID was
            // not registered, there is nothing more to mark.
            if (!modifiedDuringAfterFeatureRule.TryGetValue(connection, out cache))
            {
                return;
            }

            if (!cache.TryGetValue(args.FID, out info))
            {
                return;
            }

            info.Modified = true;
        }

        /// <summary />
        private void ModificationFeatureDeleted(object sender, FidEventArgs args)
        {
            // The delete counterpart sets the same two Modified flags as
            // ModificationFeatureInsertedUpdated.
            var connection = args.FeatureClass.Connection;
            Dictionary<long, FeatureInfo> cache;
            FeatureInfo info;
            if (modifiedDuringAfterFeatureRule.TryGetValue(connection, out cache) && cache.TryGetValue(args.FID, out info))
            {
                info.Modified = true;
            }
            if (!ReferenceEquals(null, bulkModification))
            {
                List<BulkFeatureModificationInfo> items;
                BulkFeatureModificationInfo foundInfo;
                if (bulkModification.TryGetValue(connection, out items))
                {
                    int existingIndex = items.TryGet(args.FID, out foundInfo);
                    if (existingIndex >= 0)
                    {
                        foundInfo.Modified = true;
                    }
                }
            }
        }

        private bool TryGetDocuments(IEnumerable<Document> registeredDocuments, out IList<Document> documents)
        {
            // A null or empty registered list gives an empty array and false.
            if (ReferenceEquals(null, registeredDocuments) || !registeredDocuments.Any())
            {
                documents = new Document[0];
                return false;
            }

            documents = new List<Document>();
            // A document is selected when some feature source entry has a non-null Parameter list
            // and all of that list's parameters, except one named password (checked
            // case-insensitively), are found among the document's FDO connection parameters with
            // equal values, also compared case-insensitively. A non-null list with no parameters
            // matches any document. Entries whose Parameter is null never select a document.
            foreach (Document document in registeredDocuments)
            {
                foreach (FeatureSourceEntry featureSourceEntry in new FeatureSourceResourceEnumerator())
                {
                    FeatureSourceType featureSourceType = featureSourceEntry.FeatureSourceType;
                    bool featureSourceNameValuesMatch = true;
                    if (!ReferenceEquals(null, featureSourceType.Parameter))
                    {
                        foreach (NameValuePairType parameter in featureSourceType.Parameter)
                        {
                            if (!parameter.Name.ToLower().Equals("password"))
                            {
                                string s;
                                // For example, source parameters Service=X, Username=U and
                                // Password=P match a document whose parameters hold Service=x and
                                // Username=U: the value case differs and the password is not
                                // compared.
                                if (!document.Connection.FdoConnectionParameters.TryGetValue(parameter.Name, out s) || !string.Equals(parameter.Value, s, StringComparison.OrdinalIgnoreCase))
                                {
                                    featureSourceNameValuesMatch = false;
                                    break;
                                }
                            }
                        }

                        if (featureSourceNameValuesMatch)
                        {
                            // Put is used instead of Add, so a document matched by several sources
                            // is meant to be added once.
                            documents.Put(document);
                        }
                    }
                }
            }

            return documents.Count > 0;
        }

        private IList<Document> GetIndustryModelDocuments()
        {
            // Every failure path returns an empty array, so callers loop over no documents instead
            // of handling null.
            Database database = Document.TryGetDatabase();
            if (ReferenceEquals(null, database))
            {
                return new Document[0];
            }

            AcMapMapManagementService mapManagementService = null;
            try
            {
                // The service instance only serves as a check here. If getting it throws, the
                // message is pushed to the error stack and the result is an empty array.
                mapManagementService = AcMapMapManagementService.GetInstance(database);
            }
            catch (System.Exception ex)
            {
                ErrorStackWrapper.ErrorStack.Push(ex.Message);
            }

            if (ReferenceEquals(null, mapManagementService))
            {
                return new Document[0];
            }

            IList<Document> selectedDocuments;
            // Matching is redone on every call, so the set of documents can differ between
            // construction, Finalize and Dispose.
            if (!TryGetDocuments(FeatureServiceListener.registeredDocuments, out selectedDocuments))
            {
                return new Document[0];
            }
            return selectedDocuments;
        }

        /// <summary />
        private static bool CustomExceptionHandler(System.Exception ex, CanHandleExceptionResult result, Response action, string title)
        {
            bool retval = false;
            // Returns true only for MgUnclassifiedException, after showing it in the exception
            // dialog. Any other exception is left to HandleException's own handling.
            if (ex is MgUnclassifiedException)
            {
                Dialog.ShowExceptionDialog(null, ex, false, true);
                retval = true;
            }

            return retval;
        }

        private void OnDisposing(EventArgs e)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot turn it null.
            EventHandler handler = Disposing;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Dispose()
        {
            // Handlers are detached first, so no further events reach a session that is being torn
            // down.
            UnRegisterEventHandlers();

            // Disposing is raised before the remaining items are disposed. The performance log's
            // end entry is written here.
            OnDisposing(EventArgs.Empty);
            // Disposes whatever Finalize did not remove, in reverse order of addition. This
            // includes transactions that were neither committed nor rolled back when Finalize
            // failed or was not called.
            for (int i = disposableItems.Count - 1; i >= 0; i--)
            {
                IDisposable disposableItem = disposableItems[i];
                if (!ReferenceEquals(null, disposableItem))
                {
                    disposableItem.Dispose();
                }
                // Null entries are removed too, so the list ends empty.
                disposableItems.RemoveAt(i);
            }

            // The progress info exists only for Move. It is disposed and set to null so a later
            // Dispose call skips it.
            if (!ReferenceEquals(null, bulkOperationProgressInfo))
            {
                bulkOperationProgressInfo.Dispose();
                bulkOperationProgressInfo = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
