/*
 * Bridges the map feature service's insert, update and delete events to the feature classes of
 * registered documents, firing their before, after and cancel events and rules around each map
 * edit. The constructor gets the feature and editing services, builds the command session tracker
 * and subscribes nine handlers. These feed one before, one after and one cancel routine, chosen by
 * update type. The before routine validates, may stop early for views, bulk erase, offset or move,
 * and stores cancel args in fields that the after or cancel routine reads and clears. A
 * per-drawing draw burst opened there closes when the edit ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.FeatureServiceListener.Properties;
using Autodesk.Map.IM.Forms.UserControls.FeatureExplorer;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Tools;
using JetBrains.Annotations;
using log4net;
using ManagedInternal.ErrorStackWrapper;
using OSGeo.MapGuide;
using Document = Autodesk.Map.IM.Forms.Document;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// One instance serves all registered documents and keeps the state of the current edit in
    /// fields. The before, after and cancel notifications of one feature edit therefore share that
    /// state, and each event's feature source is matched against the registered documents to find
    /// the connection and feature class.
    /// </summary>
    public class FeatureServiceListener
    {
        /// <summary>
        /// Chooses which events, rule calls and geometry checks run; the same value flows from the
        /// event handler through validation, the command-specific checks and the event dispatch.
        /// </summary>
        internal enum UpdateType
        {
            Insert,
            Update,
            Delete,
        }

        #region Class Variables
        /// <summary>
        /// Set by the before routine for inserts and updates, and read by the after and cancel
        /// routines for the data dictionary and cloning flag. Those routines clear it in their
        /// finally blocks, while the before routine clears it only after an error, so a normal
        /// before leaves it for the matching after or cancel.
        /// </summary>
        private Autodesk.Map.IM.Events.FeatureCancelEventArgs beforeCancelEventArgs;
        /// <summary>
        /// Delete counterpart of beforeCancelEventArgs, keyed by class and FID instead of a
        /// feature; it is set, read and cleared at the same points.
        /// </summary>
        private Autodesk.Map.IM.Events.FidCancelEventArgs beforeFidCancelEventArgs;
        private readonly AcMapFeatureService featureService;
        private readonly CommandSessions commandSessions;

        /// <summary>
        /// ORIENTATION and Z are the non-geometry attributes copied from the edited feature to its
        /// view row in UpdateViews.
        /// </summary>
        private const string AttributeName_Orientation = "ORIENTATION";
        private const string AttributeName_Geom = "GEOM";
        internal const string TBDictionary = "TB_DICTIONARY";
        /// <summary>
        /// Documents the events can resolve to. An event whose feature source matches none of them
        /// is cancelled in the before routine and ignored by the after and cancel routines. The
        /// list is not deduplicated.
        /// </summary>
        internal readonly IList<Document> registeredDocuments = new List<Document>();
        private readonly AcMapEditingService acMapEditingService;
        /// <summary>
        /// Starts true. Each handler routine tests it first and returns at once when it reads
        /// false, so clearing it mutes all nine subscriptions without unsubscribing them.
        /// </summary>
        private readonly BoolFlag firingEnabled = new BoolFlag(true);
        /// <summary>
        /// At most one open draw burst per drawing document. It is created in the before routine
        /// and disposed when that routine ends cancelled or handled, or when the after or cancel
        /// routine finishes for the drawing active at that moment.
        /// </summary>
        private readonly Dictionary<Autodesk.AutoCAD.ApplicationServices.Document, MapDrawBurst> itemDrawBurst = new Dictionary<Autodesk.AutoCAD.ApplicationServices.Document, MapDrawBurst>();

        internal BoolFlag FiringEnabled
        {
            get { return firingEnabled; }
        }

        internal AcMapFeatureService FeatureService
        {
            get { return featureService; }
        }

        internal CommandSessions CommandSessions
        {
            get { return commandSessions; }
        }

        internal AcMapEditingService AcMapEditingService
        {
            get { return acMapEditingService; }
        }

        /// <summary>
        /// Feature count above which a move runs with a progress report. With 6 selected features
        /// the report is created; with 5 or fewer the move goes on without it.
        /// </summary>
        private const int MOVE_THRESHOLD = 5;
        private const string AttributeName_Z = "Z";

        private const string DATA_MODEL_CODE_EL_CE = "2.7.0";
        private const string DATA_MODEL_CODE_EL_NA = "2.11.0";

        #endregion Class Variables

        #region Constructor
        internal FeatureServiceListener()
        {
            try
            {
                // Order matters: the command session tracker takes the editing service, and
                // RegisterEvents subscribes through FeatureService, so both services must exist
                // first. If any step throws, the later steps do not run and no handler is
                // attached.
                featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
                acMapEditingService = AcMapEditingService.GetInstance();
                commandSessions = new CommandSessions(this, acMapEditingService);
                RegisterEvents();
            }
            catch (TypeInitializationException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        #endregion Constructor

        #region Publics

        /// <summary>
        /// Makes a document's connection available for matching. It has to be registered before
        /// edits on its feature sources arrive, otherwise their before events are cancelled as
        /// unmatched.
        /// </summary>
        public void RegisterDocument(Document document)
        {
            registeredDocuments.Add(document);
        }

        /// <summary>
        /// Removes only the first matching entry. Events for that document's feature sources that
        /// arrive afterwards are treated as unmatched.
        /// </summary>
        public void UnRegisterDocument(Document document)
        { 
            registeredDocuments.Remove(document);
        }

        #endregion Publics

        #region Privates
        /// <summary>
        /// Each phase of insert, update and delete (to be, done, cancelled) gets its own handler.
        /// The handlers only forward to the shared routine with the matching UpdateType.
        /// </summary>
        private void RegisterEvents()
        {
            FeatureService.FeatureToBeInserted += FeatureService_FeatureToBeInserted;
            FeatureService.FeatureInserted += FeatureService_FeatureInserted;
            FeatureService.FeatureInsertCancelled += FeatureService_FeatureInsertCancelled;

            FeatureService.FeatureToBeUpdated += FeatureService_FeatureToBeUpdated;
            FeatureService.FeatureUpdated += FeatureService_FeatureUpdated;
            FeatureService.FeatureUpdateCancelled += FeatureService_FeatureUpdateCancelled;

            FeatureService.FeatureToBeDeleted += FeatureService_FeatureToBeDeleted;
            FeatureService.FeatureDeleted += FeatureService_FeatureDeleted;
            FeatureService.FeatureDeleteCancelled += FeatureService_FeatureDeleteCancelled;
        }

        private void FeatureService_FeatureToBeInserted(object sender, AcMapFeatureToBeEventArgs args)
        {
            ExecuteBeforeEvents(args, UpdateType.Insert);
        }

        [AcMapEvent]
        private void FeatureService_FeatureInserted(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteAfterEvents(args, UpdateType.Insert);
        }

        private void FeatureService_FeatureInsertCancelled(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteCancelEvents(args, UpdateType.Insert);
        }

        private void FeatureService_FeatureToBeUpdated(object sender, AcMapFeatureToBeEventArgs args)
        {
            ExecuteBeforeEvents(args, UpdateType.Update);
        }

        [AcMapEvent]
        private void FeatureService_FeatureUpdated(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteAfterEvents(args, UpdateType.Update);
        }

        private void FeatureService_FeatureUpdateCancelled(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteCancelEvents(args, UpdateType.Update);
        }

        [AcMapEvent]
        private void FeatureService_FeatureToBeDeleted(object sender, AcMapFeatureToBeEventArgs args)
        {
            ExecuteBeforeEvents(args, UpdateType.Delete);
        }

        private void FeatureService_FeatureDeleted(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteAfterEvents(args, UpdateType.Delete);
        }

        private void FeatureService_FeatureDeleteCancelled(object sender, AcMapFeatureEventArgs args)
        {
            ExecuteCancelEvents(args, UpdateType.Delete);
        }

        /// <summary>
        /// This method is called before a feature is changed. The handling is determined by the update type that is used.
        /// </summary>
        /// <param name="args">The args that the event got.</param>
        /// <param name="updateType">The update type that is used on a topobase feature.</param>
        private void ExecuteBeforeEvents(AcMapFeatureToBeEventArgs args, UpdateType updateType)
        {
            // A disabled flag, or a feature source that IsTopobaseFeatureSource rejects, leaves
            // the map edit untouched: it is neither cancelled nor handled.
            if (!FiringEnabled)
            {
                return;
            }
            if (!args.GetResourceIdentifier().IsTopobaseFeatureSource())
            {
                return;
            }

            Document document = null;
            bool showErrorDialog = false;

            Autodesk.AutoCAD.ApplicationServices.Document activeAcadDoc = Application.DocumentManager.MdiActiveDocument;

            // Stays empty unless debug logging is on, so the finally block writes an end entry
            // only for operations that also logged a begin entry.
            var operationID = Guid.Empty;
            // PERF: (Performance Data) Set up performance logger
            ILog performanceLogger = LogManager.GetLogger(PerformanceStrings.PerformanceLoggerName);
            // : Get a list of all matching feature definitions of a Gws service definition.
            try
            {
                // An unmatched feature source cancels the map edit. The finally block then sees
                // the cancel and disposes any draw burst still open for the active drawing.
                if (!Extensions.TryGetTopobaseDocumentFromFeatureSourceDefinition(registeredDocuments, args, out document))
                {
                    args.SetCancelled();

                    return;
                }

                AcMapFeature mapFeature = args.GetFeature();
                FeatureClass matchingFeatureClass = mapFeature.GetMatchingFeatureClass(document.Connection);

                if (performanceLogger.IsDebugEnabled)
                {
                    // PERF: (Performance Data) Take a snapshot of the timer
                    operationID = Guid.NewGuid();
                    performanceLogger.DebugFormat(PerformanceStrings.BeginOperation, operationID, string.Format(CultureInfo.InvariantCulture, "FeatureService before {0} {1}", updateType, matchingFeatureClass.Name));
                    if (PerformanceStrings.LogStackTrace)
                    {
                        performanceLogger.DebugFormat(PerformanceStrings.StackTraceOutput, new StackTrace());
                    }
                }
                
                // The first pass runs before any validation and without a fetched feature, so only
                // the bulk erase check for deletes acts here. A true result means the args were
                // already cancelled or handled.
                bool topobaseFeatureApproved = HandleBeforeEventsSpecifics(updateType, activeAcadDoc, document, matchingFeatureClass, null, mapFeature, args, false);
                if (topobaseFeatureApproved)
                {
                    return;
                }

                // Throws for classes outside the selected job, for read-only classes and, except
                // on insert, for compound classes. The throw lands in the generic catch, which
                // reports the error and cancels the edit.
                ValidateFeatureClass(matchingFeatureClass, updateType);

                // : Get topobase feature
                Feature topobaseFeature = mapFeature.GetTopobaseFeature(matchingFeatureClass, document);

                // REGION: Performance Logging
                // PERF: (Performance Data) write the update definition to the log
                performanceLogger.DebugFormat(PerformanceStrings.IDArray, topobaseFeature.FID);
                // ENDREGION: Performance Logging

                bool undoRecordingEnabled = Autodesk.Map.IM.Data.Services.ExtensionMethod.UndoRecordingEnabled(Autodesk.Map.IM.Services.ServiceRegistry.Active);

                // : If undoing with undo recording enabled, views, removed tables and undone inserts are handled here
                CommandSession commandSession = null;
                // During undo with recording on, classes without a table and view-backed tables
                // are marked handled with no further work. An undone insert is marked handled when
                // the command session's undo state check passes for the FID, and an undone insert
                // without a command session throws and ends as a cancelled edit.
                if (args.IsUndoing())
                {
                    if (undoRecordingEnabled)
                    {
                        ISchemaInfo schemaInfo = document.Connection.GetSchemaInfo();
                        bool cancelledOrHandled = false;
                        ITable table;

                        if ((matchingFeatureClass.TableDoesNotExist) || (schemaInfo.TryGetTable(matchingFeatureClass.Name, out table) && table.IsView))
                        {
                            cancelledOrHandled = true;
                        }
                        else if (updateType == UpdateType.Insert)
                        {
                            if (commandSessions.TryGetCommandSession(activeAcadDoc, out commandSession))
                            {
                                if (commandSession.ValidateUndoState(document.Connection, topobaseFeature.FID))
                                {
                                    cancelledOrHandled = true;
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException("Command session not available in this state");
                            }
                        }

                        if (cancelledOrHandled)
                        {
                            args.SetHandled();
                            return;
                        }
                    }
                }

                // Only updates compare against the original feature, so each attribute's Modified
                // flag shows the real change before validation and the rules see it.
                if (updateType == UpdateType.Update)
                {
                    // : set modified flag for topobase feature
                    SetModifiedFlag(args, document, topobaseFeature);
                }

                // : Validate feature
                ValidateFeature(topobaseFeature, false, updateType);

                // The second pass gets the validated feature: an offset delete may ask for
                // confirmation, and a large move reports progress or is stopped by an abort. The
                // ValidateFeature call above passed false for the class check because the matching
                // class was validated earlier.
                topobaseFeatureApproved = HandleBeforeEventsSpecifics(updateType, activeAcadDoc, document, matchingFeatureClass, topobaseFeature, mapFeature, args, true);
                if (topobaseFeatureApproved)
                {
                    return;
                }

                // Without undo recording, undoing an insert or delete is refused. The
                // NotImplementedException is caught below, which sets the error flag and cancels
                // the edit; undone updates carry on.
                if (args.IsUndoing() && !undoRecordingEnabled)
                {
                    // 4. If "undo for edit actions" setting is "unchecked"
                    // 4.1. Handle inserts and deletes and display an error message. Handle modification: Do 5.
                    if (updateType == UpdateType.Insert || updateType == UpdateType.Delete)
                    {
                        ErrorStack.Push(Resources.Exception_UndoForInsertAndDeleteIsNotSupported);
                        throw new NotImplementedException(Resources.Exception_UndoForInsertAndDeleteIsNotSupported);
                    }
                }
                
                // : If the Undo function is activated and in the IM the removed table does not exist, leave the metod, because the gws also removed the table
                if (args.IsUndoing())
                {
                    if (undoRecordingEnabled && matchingFeatureClass.TableDoesNotExist)
                    {
                        args.SetHandled();
                        return;
                    }
                }

                // When true, UpdateViews is skipped and the edit goes straight on to the class
                // events.
                bool undoingWithRecording = args.IsUndoing() && undoRecordingEnabled;
                // Opened before any further early return. Later returns that cancel or handle the
                // edit let the finally block dispose it, while an edit that goes ahead leaves it
                // open for the after or cancel routine.
                CreateItemDrawBurst(activeAcadDoc, document);

                // commandSession may already be set by the undo insert branch; otherwise it is
                // looked up for the active drawing.
                if (commandSession != null || commandSessions.TryGetCommandSession(activeAcadDoc, out commandSession))
                {
                    if (commandSession.IsInteractiveCommand)
                    {
                        // ERROR HANDLING: Validate modification of multiple features in one command. (i.e. update vs. move)
                        var bulkModificationInfo = commandSession.GetBulkModificationInfos(topobaseFeature.FeatureClass.Connection);
                        // In an interactive command with bulk modification on, only the first
                        // feature recorded in the session may change. For example, if the recorded
                        // list starts with FID 10 and this event is for FID 11, the edit is
                        // cancelled and the prompt is written to the command line.
                        if (commandSession.BulkModificationEnabled && (bulkModificationInfo.Count > 0 && bulkModificationInfo[0].FeatureID != topobaseFeature.FID))
                        {
                            args.SetCancelled();
                            activeAcadDoc.Editor.WriteMessage("\n" + Resources.CLI_Prompt_ModifyingMultipleIndustryModelBasedFeaturesIsNotSupportedWithThisCommand + "\n");
                            ErrorStack.Push(Resources.CLI_Prompt_ModifyingMultipleIndustryModelBasedFeaturesIsNotSupportedWithThisCommand);
                            return;
                        }
                    }
                }

                // : Execute synchronous topby handling of the current "OEM" command session
                commandSessions.TryGetCommandSession(activeAcadDoc, out commandSession);
                // For a feature that appears in views, UpdateViews writes the change through the
                // views' own classes and fires their events. The map edit is then marked handled,
                // and it is also recorded for undo when undo recording is off.
                if (commandSession != null && !undoingWithRecording && UpdateViews(
                        activeAcadDoc, 
                        mapFeature,
                        matchingFeatureClass, 
                        topobaseFeature, 
                        updateType,
                        args.IsUndoing(),
                        commandSession.IsCloning)) 
                {
                    args.SetHandled();
                    if (!undoRecordingEnabled)
                    {
                        args.SetRecordForUndo();
                    }

                    return;
                }

                // Reached when the feature is in no view, when no command session exists, or when
                // undoing with recording. The class joins the active drawing's topology burst
                // before its events fire.
                commandSessions.AddTopologyBurst(activeAcadDoc, matchingFeatureClass);

                // : Topobase Integration
                // Fires the update events of Topobase and the D&E ("AreaRule" and the like)
                switch (updateType)
                {
                    case UpdateType.Insert:
                        // The stored args carry the command session's cloning flag. After
                        // Inserting and the before-insert rule, the map feature is refreshed from
                        // the feature the rules may have changed.
                        this.beforeCancelEventArgs = new Autodesk.Map.IM.Events.FeatureCancelEventArgs(topobaseFeature, false, args.IsUndoing(), commandSession != null && commandSession.IsCloning);
                        matchingFeatureClass.OnInserting(beforeCancelEventArgs);
                        if (!beforeCancelEventArgs.Cancel)
                        {
                            matchingFeatureClass.OnFRuleBeforeInsert(new Autodesk.Map.IM.Events.FeatureCancelEventArgs[] { this.beforeCancelEventArgs });
                        }

                        if (!beforeCancelEventArgs.Cancel)
                        {
                            mapFeature.ResetValuesFromTopobaseFeature(this.beforeCancelEventArgs.Feature);
                        }
                        else
                        {
                            // A cancelled insert does not throw, unlike a cancelled update or
                            // delete. The cancel event fires and the map insert is cancelled
                            // here.
                            matchingFeatureClass.OnInsertingCanceled(new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, beforeCancelEventArgs.DataDictionary, false, false));
                            args.SetCancelled();
                        }

                        break;
                    case UpdateType.Update:
                        // Update and delete cancellations fire the class's canceled event and then
                        // throw. The generic catch reports the error, cancels the map edit and
                        // clears the stored args.
                        this.beforeCancelEventArgs = new Autodesk.Map.IM.Events.FeatureCancelEventArgs(topobaseFeature, false, args.IsUndoing(), false);
                        matchingFeatureClass.OnUpdating(beforeCancelEventArgs);
                        if (!beforeCancelEventArgs.Cancel)
                        { 
                            matchingFeatureClass.OnFRuleBeforeUpdate(new Autodesk.Map.IM.Events.FeatureCancelEventArgs[] { this.beforeCancelEventArgs });
                        }

                        if (beforeCancelEventArgs.Cancel)
                        { 
                            matchingFeatureClass.OnUpdatingCanceled(new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, beforeCancelEventArgs.DataDictionary, false, false));
                            throw new FeatureServiceException(Resources.ErrorMessage_The_update_was_cancelled);
                        }
                        else
                        {
                            mapFeature.ResetValuesFromTopobaseFeature(beforeCancelEventArgs.Feature);
                        }

                        break;
                    case UpdateType.Delete:
                        // Deletes work by FID, so the args carry the class and FID instead of the
                        // feature, and the map feature is not refreshed.
                        this.beforeFidCancelEventArgs = new Autodesk.Map.IM.Events.FidCancelEventArgs(matchingFeatureClass, topobaseFeature.FID, args.IsUndoing());
                        matchingFeatureClass.OnDeleting(this.beforeFidCancelEventArgs);
                        if (!beforeFidCancelEventArgs.Cancel)
                        {
                            matchingFeatureClass.OnFRuleBeforeDelete(new Autodesk.Map.IM.Events.FidCancelEventArgs[] { this.beforeFidCancelEventArgs });
                        }

                        if (beforeFidCancelEventArgs.Cancel)
                        {
                            matchingFeatureClass.OnDeletingCanceled(new Autodesk.Map.IM.Events.FidEventArgs(matchingFeatureClass, topobaseFeature.FID, beforeFidCancelEventArgs.DataDictionary));
                            throw new FeatureServiceException(Resources.ErrorMessage_The_update_was_cancelled);
                        }

                        break;
                }
            }
            catch (NotImplementedException notImplementedEx)
            {
                // Raised when undo of an insert or delete is refused and when an insert targets a
                // view. Its message goes on the error stack and the edit is cancelled without an
                // exception dialog.
                showErrorDialog = true;
                ErrorStack.Push(notImplementedEx.Message);
                args.SetCancelled();
            }
            catch (System.Exception ex)
            {
                // Other failures go to the forms exception handler together with
                // CustomExceptionHandler. When no document was resolved, or that handler does not
                // deal with the exception, the generic dialog is shown; the edit is then
                // cancelled.
                showErrorDialog = true;

                // [SRD] Handle the exception occured while processing the event handler delegate.
                if (document == null || !Autodesk.Map.IM.Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
                args.SetCancelled();
            }
            finally
            {
                // Clearing the stored args after an error makes a later after or cancel routine
                // return early, because both return when the two fields are null.
                if (showErrorDialog)
                {
                    // Reset the stored event args after an error.
                    beforeFidCancelEventArgs = null;
                    beforeCancelEventArgs = null;
                }
                
                Autodesk.AutoCAD.ApplicationServices.Document activeDocument = Application.DocumentManager.MdiActiveDocument;
                // The draw burst stays open only for edits that go ahead. It is closed here for
                // cancelled or handled ones, using the drawing that is active at this point.
                if (args.GetCancelled() || args.GetHandled())
                {
                    DisposeItemDrawBurst(activeDocument);
                }

                // PERF: (Performance Data) Write to log
                if (operationID != Guid.Empty)
                {
                    performanceLogger.DebugFormat(PerformanceStrings.EndOperation, operationID);
                }
            }
        }

        /// <summary>
        /// Marks each attribute of the new feature as Modified by comparing it with the same-named
        /// attribute of the original map feature, converted through the same class. Attributes that
        /// are missing from the original keep their flag.
        /// </summary>
        private void SetModifiedFlag([NotNull] AcMapFeatureToBeEventArgs args, [NotNull] Document document, [NotNull] Feature topobaseFeature)
        {
            AcMapFeature originalFeature = args.GetOriginalFeature();
            Feature originalTopobaseFeature = originalFeature.GetTopobaseFeature(topobaseFeature.FeatureClass, document);

            foreach (Autodesk.Map.IM.Data.Attribute attr in topobaseFeature.Attributes)
            {
                Autodesk.Map.IM.Data.Attribute originalAttr;

                if (originalTopobaseFeature.Attributes.TryGet(attr.Name, out originalAttr))
                {
                    // Geometry attributes compare the features' geometries. Both null gives
                    // Modified false, exactly one null gives true, and otherwise the negated
                    // result of Equals is used.
                    if (attr.Type == DataType.Geometry)
                    {
                        Geometry geom1 = topobaseFeature.Geometry;
                        Geometry geom2 = originalTopobaseFeature.Geometry;
                        if (geom1 != null && geom2 != null)
                        {
                            attr.Modified = !geom1.Equals(geom2);
                        }
                        else if (geom1 == null && geom2 != null || geom1 != null && geom2 == null)
                        {
                            attr.Modified = true;
                        }
                        else
                        {
                            attr.Modified = false;
                        }
                    }
                    else
                    {
                        // Other attributes count as equal when both are DBNull or when Equals
                        // holds from either side. For example, both DBNull gives Modified false,
                        // and an original of 3 with a new value of 4 gives Modified true.
                        bool equals = (attr.IsDBNull && originalAttr.IsDBNull) || (!attr.IsDBNull && attr.Value.Equals(originalAttr.Value)) || (!originalAttr.IsDBNull && originalAttr.Value.Equals(attr.Value));
                        attr.Modified = !equals;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when command-specific handling has already cancelled or handled the edit
        /// and the caller must stop. classAndFeatureValidated chooses which checks run, so the
        /// caller calls this once before validation and once after it. Inserts never take a branch.
        /// </summary>
        private bool HandleBeforeEventsSpecifics(UpdateType updateType,
                                                 [NotNull] Autodesk.AutoCAD.ApplicationServices.Document activeAcadDoc,
                                                 [NotNull] Document activeTbDocument,
                                                 [NotNull] FeatureClass targetFeatureClass,
                                                 [CanBeNull] Feature targetTbFeature,
                                                 [NotNull] AcMapFeature mapFeature,
                                                 [NotNull] AcMapFeatureToBeEventArgs toBeEventArgs,
                                                 bool classAndFeatureValidated)
        {
            switch (updateType)
            {
                case UpdateType.Delete:
                    if (!classAndFeatureValidated)
                    {
                        // Handle bulk erase operations
                        if (HandleBulkDelete(activeAcadDoc, targetFeatureClass, mapFeature, toBeEventArgs))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Decide if we should ask for delete attached feature option when Offset command is active
                        if (HandleOffsetCommand(activeAcadDoc, activeTbDocument, targetFeatureClass, targetTbFeature, toBeEventArgs))
                        {
                            return true;
                        }
                    }

                    break;
                case UpdateType.Update:
                    if (classAndFeatureValidated)
                    {
                        // Handle long running move operation
                        if (HandleMoveCommand(activeAcadDoc, activeTbDocument, targetFeatureClass, targetTbFeature, toBeEventArgs))
                        {
                            return true;
                        }
                    }

                    break;
            }

            return false;
        }

        private bool HandleOffsetCommand([NotNull] Autodesk.AutoCAD.ApplicationServices.Document activeAcadDoc, 
                                         [NotNull] Document activeTbDocument, 
                                         [NotNull] FeatureClass targetFeatureClass,
                                         [NotNull] Feature targetTbFeature, 
                                         [NotNull] AcMapFeatureToBeEventArgs toBeEventArgs)
        {
            // Acts only during the Offset command, whose deletes ask the user about each feature.
            if (commandSessions.GetActiveCommand(activeAcadDoc) != ICEModficationCommands.Offset)
            {
                return false;
            }

            var list = new List<FcFidPair>();
            list.Add(new FcFidPair(targetFeatureClass, targetTbFeature.FID));

            // Any answer other than Yes cancels the map delete and stops processing. Yes returns
            // false, so the delete continues through the class events.
            var deleteConfirmDialog = new DeleteConfirmDialog(activeTbDocument, list);
            if (DialogResult.Yes != deleteConfirmDialog.ShowDialog())
            {
                toBeEventArgs.SetCancelled();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when an abort was requested for a running move, which cancels this
        /// feature's update. Otherwise it returns false so the update goes on, after reporting
        /// progress when more than MOVE_THRESHOLD features are selected.
        /// </summary>
        private bool HandleMoveCommand([NotNull] Autodesk.AutoCAD.ApplicationServices.Document activeAcadDoc,
                                       [NotNull] Document activeTbDocument,
                                       [NotNull] FeatureClass targetFeatureClass,
                                       [NotNull] Feature targetTbFeature,
                                       [NotNull] AcMapFeatureToBeEventArgs toBeEventArgs)
        {
            if (commandSessions.GetActiveCommand(activeAcadDoc) != ICEModficationCommands.Move)
            {
                return false;
            }

            // Handle long running operation for move, count, abort active operation, user feedback
            var bulkOprationProgressInfo = commandSessions.GetBulkOperationProgressInfo(activeAcadDoc);
            // No progress info means no bulk move is being tracked for this drawing.
            if (bulkOprationProgressInfo == null)
            {
                return false;
            }

            if (bulkOprationProgressInfo.AbortRequested)
            {
                toBeEventArgs.SetCancelled();
                return true;
            }

            if (bulkOprationProgressInfo.SelectedTopobaseFeatures <= MOVE_THRESHOLD)
            {
                return false;
            }

            // Each update of a large move advances the report by one feature.
            bulkOprationProgressInfo.CreateGwsReport(Resources.ProgressTextMove);
            bulkOprationProgressInfo.UpdateSingleFeatureProgress();
            
            return false;
        }

        /// <summary>
        /// During bulk erase, every delete stops here before validation. If the bulk operation
        /// state for the feature's FID is true the delete is cancelled, otherwise it is marked
        /// handled, and true is returned in both cases.
        /// </summary>
        private bool HandleBulkDelete(Autodesk.AutoCAD.ApplicationServices.Document activeDocument, FeatureClass targetFeatureClass, AcMapFeature mapFeature, AcMapFeatureToBeEventArgs args)
        {
            if (!commandSessions.IsBulkEraseEnabled(activeDocument))
            {
                return false;
            }

            if (commandSessions.GetBulkModifyFeatureOperationState(activeDocument, targetFeatureClass, mapFeature.GetTopobaseFeatureFID()))
            {
                args.SetCancelled();
            }
            else
            {
                args.SetHandled();
            }
            
            return true;
        }

        private void CreateItemDrawBurst([NotNull] Autodesk.AutoCAD.ApplicationServices.Document acadDocument, [NotNull] Document document)
        {
            if (ReferenceEquals(null, document))
            {
                throw new ArgumentNullException("document");
            }
            if (ReferenceEquals(null, acadDocument))
            {
                throw new ArgumentNullException("acadDocument");
            }

            // Filter for registered documents only - do not create a DrawBurst when the bulk edit commands are active, because we already have a drawBurst global for the current command session
            if (commandSessions.IsGlobalDrawBurstEnabled(acadDocument))
            {
                return;
            }

            MapDrawBurst drawBurst;
            // An existing burst for the drawing is disposed before a new one replaces it. This
            // keeps at most one burst per drawing and keeps the Add below from meeting a duplicate
            // key.
            if (itemDrawBurst.TryGetValue(acadDocument, out drawBurst))
            {
                drawBurst.Dispose();
                itemDrawBurst.Remove(acadDocument);
            }

            drawBurst = document.Map.InitiateDrawBurst();
            itemDrawBurst.Add(acadDocument, drawBurst);
        }

        /// <summary>
        /// Does nothing when the drawing has no burst, as when a global burst was used or the
        /// before routine returned before creating one.
        /// </summary>
        private void DisposeItemDrawBurst(Autodesk.AutoCAD.ApplicationServices.Document acadDocument)
        {
            MapDrawBurst drawBurst;
            if (itemDrawBurst.TryGetValue(acadDocument, out drawBurst))
            {
                drawBurst.Dispose();
                itemDrawBurst.Remove(acadDocument);
            }
        }

        /// <summary>
        /// Returns true when the feature's FID belongs to any view, even if no view row is found,
        /// and false otherwise; true makes the caller mark the map edit handled. For each
        /// non-attribute-table class from the views, its first row takes the new geometry,
        /// ORIENTATION and Z and is then updated or deleted with that class's events.
        /// </summary>
        private bool UpdateViews(Autodesk.AutoCAD.ApplicationServices.Document activeDocument, AcMapFeature mgFeature, FeatureClass matchingFeatureClass, Feature topobaseFeature, UpdateType updateType, bool isUndoing, bool isCloning)
        {
            // Update the views that include the fid of the updated feature class.
            FeatureClass fc = matchingFeatureClass;
            IDictionary<FeatureClass, ICollection<long>> d;
            long[] fid = new long[] { topobaseFeature.FID };
            if (fc.TryGetFeatureClassesFromView(fid, out d))
            {
                foreach (var kvp in d)
                {
                    // Get the feature object returned by given fid
                    if (!kvp.Key.IsAttributeTable)
                    {
                        // Only the first row of each class is used, and a class with no row for
                        // the FID is skipped.
                        FeatureList tbViewRows = kvp.Key.GetFeatures(false, kvp.Value);
                        if (tbViewRows.Count != 0)
                        {
                            Feature tbFeature = tbViewRows[0];
                            long featureID = tbFeature.FID;

                            // Update relevant properties
                            tbFeature.Geometry = topobaseFeature.Geometry;
                            topobaseFeature.TryCopyValueTo(AttributeName_Orientation, tbFeature, true); 
                            topobaseFeature.TryCopyValueTo(AttributeName_Z, tbFeature, true); 

                            switch (updateType)
                            {
                                case UpdateType.Insert:
                                    // Inserting through a view is refused. The exception reaches
                                    // the before routine's NotImplementedException catch and the
                                    // edit is cancelled.
                                    throw new NotImplementedException(Resources.ExceptionMessage_InsertIsNotSupportedUseEnterpriseIndustryModelExplorerToCreateNewFeatures);
                                case UpdateType.Update:
                                    {
                                        // Fire Updating
                                        var eventArgs = new Autodesk.Map.IM.Events.FeatureCancelEventArgs(tbFeature, false, isUndoing, isCloning);
                                        tbFeature.FeatureClass.OnUpdating(eventArgs);

                                        // Fire FRuleBeforeUpdate
                                        if (!eventArgs.Cancel)
                                        {
                                            tbFeature.FeatureClass.OnFRuleBeforeUpdate(new Autodesk.Map.IM.Events.FeatureCancelEventArgs[] { eventArgs });
                                        }

                                        // Fire Rule cancel events
                                        if (eventArgs.Cancel)
                                        {
                                            var args = new Autodesk.Map.IM.Events.FeatureEventArgs(eventArgs.Feature, eventArgs.DataDictionary, false, false);
                                            tbFeature.FeatureClass.OnUpdatingCanceled(args);
                                            throw new FeatureServiceException(Resources.ErrorMessage_The_update_was_cancelled);
                                        }

                                        // The suppression covers only the ids its predicate
                                        // accepts, which here is this row's FID alone.
                                        using (kvp.Key.SuppressEvents.GetController(id => id == featureID))
                                        {
                                            kvp.Key.UpdateFeature(ref tbFeature, true, true);
                                        }

                                        var updateArguments = new Autodesk.Map.IM.Events.FeatureEventArgs(tbFeature, eventArgs.DataDictionary, false, false);
                                        // Outside bulk modification the after events fire at once,
                                        // with the after rule inside a modification listener
                                        // scope. In bulk mode the row is recorded in the command
                                        // session and flagged as modified instead.
                                        if (!commandSessions.IsBulkModificationEnabled(activeDocument))
                                        { // This will cause a sub call because of a feature update.
                                            tbFeature.FeatureClass.OnUpdated(updateArguments);
                                            using (commandSessions.RegisterModificationListener(activeDocument, tbFeature, true))
                                            {
                                                // Fire Rule AfterUpdate Events
                                                tbFeature.FeatureClass.OnFRuleAfterUpdate(new Autodesk.Map.IM.Events.FeatureEventArgs[] { updateArguments });
                                            }
                                        }
                                        else
                                        {
                                            BulkFeatureModificationInfo bulkModificationInfo;
                                            commandSessions.AddToCommandSession(activeDocument, tbFeature, updateArguments, updateType, out bulkModificationInfo);
                                            bulkModificationInfo.Modified = true;
                                        }
                                    }

                                    MgGeometryProperty geomProp;
                                    // A class with SDODimensions 2 writes back 2D geometry and any
                                    // other value writes 3D. The map feature then takes the view
                                    // row's geometry and values.
                                    var dimensionality = tbFeature.FeatureClass.SDODimensions == 2 ? GeometryConverter.API.Dimensionality.Dim2D : GeometryConverter.API.Dimensionality.Dim3D;
                                    // HINT: Replaces the changes in the flow above to AcMapFeature
                                    Extensions.TrySetGeometry(mgFeature, tbViewRows[0].Geometry, dimensionality, out geomProp);
                                    mgFeature.ResetValuesFromTopobaseFeature(tbFeature);
                                    break;
                                case UpdateType.Delete:
                                    // Fire Deleting
                                    var feVar = new Autodesk.Map.IM.Events.FidCancelEventArgs(tbFeature.FeatureClass, tbFeature.FID, isUndoing);
                                    tbFeature.FeatureClass.OnDeleting(feVar);

                                    // Fire FRuleBeforeDelete
                                    if (!feVar.Cancel)
                                    {
                                        tbFeature.FeatureClass.OnFRuleBeforeDelete(new Autodesk.Map.IM.Events.FidCancelEventArgs[] { feVar });
                                    }

                                    // Fire Rule cancel events
                                    if (feVar.Cancel)
                                    {
                                        var cancelArgs = new Autodesk.Map.IM.Events.FidEventArgs(tbFeature.FeatureClass, tbFeature.FID, feVar.DataDictionary);
                                        tbFeature.FeatureClass.OnDeletingCanceled(cancelArgs);
                                        throw new FeatureServiceException(Resources.ErrorMessage_The_update_was_cancelled);
                                    }

                                    using (kvp.Key.SuppressEvents.GetController(id => id == featureID))
                                    {
                                        kvp.Key.DeleteFeature(tbFeature.FID);
                                    }

                                    var deleteArguments = new Autodesk.Map.IM.Events.FidEventArgs(tbFeature.FeatureClass, tbFeature.FID, feVar.DataDictionary);
                                    if (!commandSessions.IsBulkModificationEnabled(activeDocument))
                                    {// This will cause a sub call because of a feature update
                                        tbFeature.FeatureClass.OnDeleted(deleteArguments);
                                        using (commandSessions.RegisterModificationListener(activeDocument, tbFeature, true))
                                        {
                                            // Fire Rule AfterDeleted events
                                            tbFeature.FeatureClass.OnFRuleAfterDelete(new Autodesk.Map.IM.Events.FidEventArgs[] { deleteArguments });
                                        }
                                    }
                                    else
                                    {
                                        BulkFeatureModificationInfo bulkModificationInfo;
                                        commandSessions.AddToCommandSession(tbFeature, deleteArguments, updateType, out bulkModificationInfo);
                                        bulkModificationInfo.Modified = true;
                                    }

                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException("updateType");
                            }
                        }
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// This method is called after a feature is changed. The handling is determined by the update type that is used.
        /// </summary>
        /// <param name="args">The args that the event got.</param>
        /// <param name="updateType">The update type that is used on a topobase feature.</param>
        private void ExecuteAfterEvents(AcMapFeatureEventArgs args, UpdateType updateType)
        {
            // Same filters as the before routine, but an unmatched document just returns without
            // touching the edit.
            if (!FiringEnabled)
            {
                return;
            }
            if (!args.GetResourceIdentifier().IsTopobaseFeatureSource())
            {
                return;
            }

            Document document = null;
            var operationID = Guid.Empty;

            // PERF: (Performance Data) Set up performance logger
            ILog performanceLogger = LogManager.GetLogger(PerformanceStrings.PerformanceLoggerName);

            try
            {
                if (!Extensions.TryGetTopobaseDocumentFromFeatureSourceDefinition(registeredDocuments, args, out document))
                {
                    return;
                }

                var activeAcadDocument = Application.DocumentManager.MdiActiveDocument;

                // The before routine sets these fields only when it reaches its event dispatch,
                // and an error clears them, so no after events fire otherwise. The finally block
                // still clears state and closes the burst.
                if (this.beforeCancelEventArgs == null && this.beforeFidCancelEventArgs == null)
                {
                    return;
                }
                AcMapFeature mapFeature = args.GetFeature();
                FeatureClass matchingFeatureClass = mapFeature.GetMatchingFeatureClass(document.Connection);

                if (performanceLogger.IsDebugEnabled)
                {
                    // PERF: (Performance Data) Take a snapshot of the timer
                    operationID = Guid.NewGuid();
                    performanceLogger.DebugFormat(PerformanceStrings.BeginOperation, operationID, string.Format(CultureInfo.InvariantCulture, "FeatureService after {0} {1}", updateType, matchingFeatureClass.Name));
                    if (PerformanceStrings.LogStackTrace)
                    {
                        performanceLogger.DebugFormat(PerformanceStrings.StackTraceOutput, new StackTrace());
                    }
                }

                ValidateFeatureClass(matchingFeatureClass, updateType);

                // Compound features are not handled here.
                if (matchingFeatureClass.Type == FeatureClassType.CompoundLine || matchingFeatureClass.Type == FeatureClassType.CompoundPolygon)
                {
                    // Compound classes pass ValidateFeatureClass only for inserts, so this return
                    // skips the after-insert events for compound lines and polygons.
                    return;
                }

                // Get topobase feature
                Feature topobaseFeature = mapFeature.GetTopobaseFeature(matchingFeatureClass, document);

                // PERF: (Performance Data) Write ID's to log
                performanceLogger.DebugFormat(PerformanceStrings.IDArray, topobaseFeature.FID);

                ValidateFeature(topobaseFeature, false, updateType);

                if (args.IsUndoing())
                {
                    Autodesk.Map.IM.Data.Services.ExtensionMethod.UndoRecordingEnabled(Autodesk.Map.IM.Services.ServiceRegistry.Active);
                }

                switch (updateType)
                {
                    case UpdateType.Insert:
                        {
                            // The data dictionary and cloning flag come from the stored insert
                            // args. When only delete args are stored, the events get no dictionary
                            // and cloning false.
                            if (this.beforeCancelEventArgs != null)
                            {
                                var eventArgs = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, beforeCancelEventArgs.DataDictionary, args.IsUndoing(), beforeCancelEventArgs.Cloning);
                                matchingFeatureClass.OnInserted(eventArgs);
                                matchingFeatureClass.OnFRuleAfterInsert(new Autodesk.Map.IM.Events.FeatureEventArgs[] { eventArgs });
                            }
                            else
                            {
                                var eventArgs = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, null, args.IsUndoing(), false);
                                matchingFeatureClass.OnInserted(eventArgs);
                                matchingFeatureClass.OnFRuleAfterInsert(new Autodesk.Map.IM.Events.FeatureEventArgs[] { eventArgs });
                            }
                        }

                        break;
                    case UpdateType.Update:
                        {
                            Autodesk.Map.IM.Events.FeatureEventArgs map;
                            if (this.beforeCancelEventArgs != null)
                            {
                                var old = beforeCancelEventArgs.DataDictionary;
                                map = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, old, args.IsUndoing(), false);
                            }
                            else
                            { 
                                map = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, null, args.IsUndoing(), false);
                            }
                            
                            // Outside bulk modification, Updated and the after-update rule fire
                            // now, and the map feature is refreshed from what the rules left. In
                            // bulk mode the update is only queued in the command session.
                            if (!commandSessions.IsBulkModificationEnabled(activeAcadDocument))
                            {
                                matchingFeatureClass.OnUpdated(map);
                                using (commandSessions.RegisterModificationListener(activeAcadDocument, topobaseFeature, false))
                                {
                                    matchingFeatureClass.OnFRuleAfterUpdate(new Autodesk.Map.IM.Events.FeatureEventArgs[] { map });
                                }

                                mapFeature.ResetValuesFromTopobaseFeature(topobaseFeature);
                            }
                            else
                            {
                                BulkFeatureModificationInfo bulkModificationInfo;
                                commandSessions.AddToCommandSession(activeAcadDocument, topobaseFeature, map, updateType, out bulkModificationInfo);
                            }
                        }

                        break;
                    case UpdateType.Delete:
                        {
                            Autodesk.Map.IM.Events.FidEventArgs map;
                            // The stored delete args pass on their data dictionary when present,
                            // and bulk mode queues the delete instead of firing it.
                            if (this.beforeFidCancelEventArgs != null)
                            {
                                map = new Autodesk.Map.IM.Events.FidEventArgs(matchingFeatureClass, topobaseFeature.FID, this.beforeFidCancelEventArgs.DataDictionary, args.IsUndoing());
                            }
                            else
                            { 
                                map = new Autodesk.Map.IM.Events.FidEventArgs(matchingFeatureClass, topobaseFeature.FID, null, args.IsUndoing());
                            }

                            if (!commandSessions.IsBulkModificationEnabled(activeAcadDocument))
                            {
                                matchingFeatureClass.OnDeleted(map);
                                
                                using (commandSessions.RegisterModificationListener(activeAcadDocument, topobaseFeature, false))
                                {
                                    matchingFeatureClass.OnFRuleAfterDelete(new Autodesk.Map.IM.Events.FidEventArgs[] { map });
                                }
                            }
                            else
                            {
                                BulkFeatureModificationInfo bulkModificationInfo;
                                commandSessions.AddToCommandSession(activeAcadDocument, topobaseFeature, map, updateType, out bulkModificationInfo);
                            }
                        }

                        break;
                }

            }
            catch (NotImplementedException)  // HINT: See command ExportCommand
            {
            }
            catch (System.Exception ex)
            {
                // [SRD] Handle the exception occured while processing the event handler delegate.
                if (document == null || !Autodesk.Map.IM.Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }

                // Unlike the before routine, failures are not turned into a cancel: after the
                // dialog the exception is handed to GwsInterface.ThrowEventHandlerException.
                GwsInterface.GwsInterface.ThrowEventHandlerException(ex);
            }
            finally
            {
                beforeFidCancelEventArgs = null;
                beforeCancelEventArgs = null;
                // Reset event args (needed otherwise the event Delete after Insert will not be called)

                Autodesk.AutoCAD.ApplicationServices.Document topDocument = Application.DocumentManager.MdiActiveDocument;
                // Closes the burst of whichever drawing is active now, while the before routine
                // keyed it on the drawing that was active then.
                DisposeItemDrawBurst(topDocument);

                // PERF: (Performance Data) Write to log
                if (operationID != Guid.Empty)
                {
                    performanceLogger.DebugFormat(PerformanceStrings.EndOperation, operationID);
                }
            }
        }

        private void ExecuteCancelEvents(AcMapFeatureEventArgs args, UpdateType updateType)
        {
            if (!FiringEnabled)
            {
                return;
            }
            if (!args.GetResourceIdentifier().IsTopobaseFeatureSource())
            {
                return;
            }

            // Bulk erase edits get no cancel events here; HandleBulkDelete in the before routine
            // already cancelled or handled their deletes.
            if (commandSessions.IsBulkEraseEnabled(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument))
            {
                return;
            }

            Document document = null;
            var operationID = Guid.Empty;

            // PERF: (Performance Data) Set up performance logger
            ILog performanceLogger = LogManager.GetLogger(PerformanceStrings.PerformanceLoggerName);
            // Get a list of all matching feature definitions of a Gws service definition.
            try
            {
                if (!Extensions.TryGetTopobaseDocumentFromFeatureSourceDefinition(registeredDocuments, args, out document))
                {
                    return;
                }

                // As in the after routine, cancel events fire only when the before routine reached
                // its event dispatch for this edit.
                if (this.beforeCancelEventArgs == null && this.beforeFidCancelEventArgs == null)
                {
                    return;
                }

                AcMapFeature mapFeature = args.GetFeature();
                FeatureClass matchingFeatureClass = mapFeature.GetMatchingFeatureClass(document.Connection);

                if (performanceLogger.IsDebugEnabled)
                {
                    // PERF: (Performance Data) Take a snapshot of the timer
                    operationID = Guid.NewGuid();
                    performanceLogger.DebugFormat(PerformanceStrings.BeginOperation, operationID, string.Format(CultureInfo.InvariantCulture, "FeatureService cancel {0} {1}", updateType, matchingFeatureClass.Name));
                    if (PerformanceStrings.LogStackTrace)
                    {
                        performanceLogger.DebugFormat(PerformanceStrings.StackTraceOutput, new StackTrace());
                    }
                }

                // Get topobase feature
                Feature topobaseFeature = mapFeature.GetTopobaseFeature(matchingFeatureClass, document);

                // PERF: (Performance Data) Write ID's to log
                performanceLogger.DebugFormat(PerformanceStrings.IDArray, topobaseFeature.FID);
                Autodesk.Map.IM.Events.FeatureEventArgs featureEventArgs;
                switch (updateType)
                {
                    // Insert cancels fire nothing here. The before routine fires
                    // OnInsertingCanceled itself when a rule cancels an insert.
                    case UpdateType.Insert:
                        return;
                    case UpdateType.Update:
                        if (this.beforeCancelEventArgs != null)
                        {
                            featureEventArgs = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature, beforeCancelEventArgs.DataDictionary, args.IsUndoing(), false);
                        }
                        else
                        { 
                            // Without stored update args, the canceled event gets args that hold
                            // only the feature.
                            featureEventArgs = new Autodesk.Map.IM.Events.FeatureEventArgs(topobaseFeature);
                        }

                        matchingFeatureClass.OnUpdatingCanceled(featureEventArgs);
                        break;
                    case UpdateType.Delete:
                        Autodesk.Map.IM.Events.FidEventArgs events;
                        if (this.beforeFidCancelEventArgs != null)
                        {
                            events = new Autodesk.Map.IM.Events.FidEventArgs(matchingFeatureClass, topobaseFeature.FID, beforeFidCancelEventArgs.DataDictionary, args.IsUndoing());
                        }
                        else
                        {
                            events = new Autodesk.Map.IM.Events.FidEventArgs(matchingFeatureClass, topobaseFeature.FID, null, args.IsUndoing());
                        }

                        matchingFeatureClass.OnDeletingCanceled(events);
                        break;
                }
            }
            catch (NotImplementedException)  // HINT: See command ExportCommand
            {
            }
            catch (System.Exception ex)
            {
                // [SRD] Handle the exception occured while processing the event handler delegate.
                if (document == null || !Autodesk.Map.IM.Forms.Extensions.HandleException(ex, document, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
            }
            finally
            {
                beforeFidCancelEventArgs = null;
                beforeCancelEventArgs = null;
                // Reset event args (needed otherwise the event Delete after Insert will not be called)
                Autodesk.AutoCAD.ApplicationServices.Document topDocument = Application.DocumentManager.MdiActiveDocument;
                DisposeItemDrawBurst(topDocument);

                // PERF: (Performance Data) Write to log
                if (operationID != Guid.Empty)
                {
                    performanceLogger.DebugFormat(PerformanceStrings.EndOperation, operationID);
                }
            }
        }

        #endregion Privates

        /// <summary>
        /// Both routines call this before fetching a feature. A null updateType counts as
        /// non-insert, so compound classes are rejected for it. Classes whose table does not exist
        /// skip the job and read-only checks; for example, a read-only class without a table
        /// passes.
        /// </summary>
        internal void ValidateFeatureClass([NotNull] FeatureClass featureClass, [CanBeNull] UpdateType? updateType = null)
        {
            if (featureClass == null)
            {
                throw new ArgumentNullException("featureClass");
            }
            // Throw exception if FeatureClass is not part of active job
            if (!featureClass.TableDoesNotExist && !featureClass.ModifiableInSelectedJob)
            {
                throw new FeatureClassNotPartOfSelectedJobException(featureClass);
            }

            // Throw exception if FeatureClass is read only
            if (featureClass.ReadOnly && !featureClass.TableDoesNotExist)
            {
                throw new FeatureClassIsReadOnlyException(featureClass);
            }

            // Compound features are never inserted via AutoCAD and should also not be modified.
            if (!updateType.HasValue || updateType.Value != UpdateType.Insert)
            {
                if (featureClass.Type == FeatureClassType.CompoundLine || featureClass.Type == FeatureClassType.CompoundPolygon)
                {
                    throw new CompoundFeatureException(featureClass);
                }
            }
        }

        /// <summary>
        /// Both call sites here pass false for validateFeatureClass, because the caller already
        /// validated the matching class. The lock check runs against the selected job, and each
        /// view class containing the FID is validated too, so an edit through a read-only or
        /// out-of-job view is rejected.
        /// </summary>
        private void ValidateFeature([NotNull] Feature feature, bool validateFeatureClass, UpdateType updateType)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (validateFeatureClass)
            {
                this.ValidateFeatureClass(feature.FeatureClass, updateType);
            }

            var defaultJobId = feature.FeatureClass.Connection.Jobs.Selected.ID;
            IDictionary<long, long> jobIdFidMapping;

            // Throw exception if feature is locked
            if (feature.FeatureClass.CheckFeaturesLocked(defaultJobId, new[] { feature.FID }, out jobIdFidMapping))
            {
                throw new FeatureLockedException(feature.FID);
            }

            // Validate the feature classes of the views that contain the feature
            IDictionary<FeatureClass, ICollection<long>> viewsAndFids;
            if (feature.FeatureClass.TryGetFeatureClassesFromView(new[] { feature.FID }, out viewsAndFids))
            {
                foreach (var featureClass in viewsAndFids.Keys)
                {
                    this.ValidateFeatureClass(featureClass, updateType);
                }
            }

            // Inserts and updates run the geometry check; deletes skip it.
            switch (updateType)
            {
                case UpdateType.Insert:
                case UpdateType.Update:
                    this.ValidateFeatureGeometry(feature, updateType);
                    break;
                case UpdateType.Delete:

                    break;
                default:
                    this.ValidateFeatureGeometry(feature, updateType);
                    break;
            }
        }

        /// <summary>
        /// A feature without geometry passes. Validation uses the class's SDO tolerance, and a
        /// false result or any exception from the check becomes a FeatureServiceException with a
        /// message for the update type; the exception thrown inside the try is itself caught and
        /// replaced by an equal one.
        /// </summary>
        private void ValidateFeatureGeometry([NotNull]Feature feature, UpdateType updateType)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }
            Geometry geom = feature.Geometry;
            if (geom == null)
            {
                return;
            }
            var featureClass = feature.FeatureClass;

            double sdoTolerance = featureClass.SDOTolerance;

            try
            {
                if (!geom.ValidateGeometry(sdoTolerance))
                {
                    this.ThrowAsInvalidGeometryException(updateType);
                }
            }
            catch
            {
                this.ThrowAsInvalidGeometryException(updateType);
            }
        }

        /// <summary>
        /// Insert maps to the insert message, update to the update message, and delete or any other
        /// value to the generic modify message.
        /// </summary>
        private void ThrowAsInvalidGeometryException(UpdateType updateType)
        {
            string message;
            switch (updateType)
            {
                case UpdateType.Insert:
                    message = Resources.Error_InvalidGeometryOnInsert;
                    break;
                case UpdateType.Update:
                    message = Resources.Error_InvalidGeometryOnUpdate;
                    break;
                default:
                    message = Resources.Error_InvalidGeometryOnModify;
                    break;
            }

            throw new FeatureServiceException(message);
        }

        /// <summary>
        /// Passed to the forms exception handler. An MgUnclassifiedException gets its own dialog
        /// and counts as handled; for any other exception it returns false, and the caller shows
        /// the generic dialog.
        /// </summary>
        private static bool CustomExceptionHandler(System.Exception ex, Autodesk.Map.IM.Exception.CanHandleExceptionResult result, Autodesk.Map.IM.Exception.Response action, string title)
        {
            bool handled = false;
            if (ex is OSGeo.MapGuide.MgUnclassifiedException)
            {
                Dialog.ShowExceptionDialog((IWin32Window)null, ex, false, true);
                handled = true;
            }

            return handled;
        }
    }
}
