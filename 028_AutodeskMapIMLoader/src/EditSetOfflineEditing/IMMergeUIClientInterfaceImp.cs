/*
 * Implements the merge tool's client callbacks for an embedded drawing, linking the active
 * drawing's embedded application with an enterprise application supplied at construction. The
 * constructor subscribes to feature change events on the embedded connection. A change on the UI
 * thread restarts a one-second one-shot timer whose expiry raises RequiresUpdate through the WPF
 * dispatcher; a change on any other thread raises HideMergeUI instead. GetSyncService builds a
 * SyncService with the enterprise FDO connection as source and the embedded one as target.
 * CanMergeTheCurrentChangeList reads its modified features into FID sets by merge state and checks
 * that labels and related features are merged or left out together on each side. The remaining
 * methods map merge UI feature selections onto the active embedded document for highlighting,
 * zooming, attribute dialogs and display text, and Dispose detaches the handlers and releases the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Events;
using System.Timers;
using Autodesk.Map.IM.Data.MetaData;
using Autodesk.Map.IM.Data.Provider;
using System.Windows;
using Autodesk.Map.IM.Data.Util;
using System.Windows.Threading;
using AcDx = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.Forms;
using static Autodesk.Map.IM.Map.MapInterface;
using Autodesk.Map.GeoSpatialManager.MergeTool;
using Autodesk.Map.GeoSpatialManager.MergeTool.Model;
using Autodesk.Gis.Map.Platform.SyncService;
using Autodesk.Map.IM.Data.Diagram;
using Autodesk.IDM.AutoCADEmbedded;
using Autodesk.Map.IM.Map.MapLogic;
using Autodesk.Map.IM.Utilities;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.Loader.Properties;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Settings;
using Autodesk.Map.IM.Utilities.DisplayManager;
using Autodesk.Windows;
using log4net;
using ManagedInternal.ErrorStackWrapper;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;

namespace Autodesk.Map.IM.Loader.EditSetOfflineEditing
{
  using Exception = System.Exception;

  /// <summary>
  /// This is the IMMergeToolInterface implementation for IndustryModel.
  /// </summary>
  public class IMMergeUIClientInterfaceImp : IMergeUIClientInterface, IDisposable
  {
    /// <summary>
    /// Shared logger, written to when a FID cannot be turned into display text.
    /// </summary>
    private static readonly ILog log =
      LogManager.GetLogger(typeof(IMMergeUIClientInterfaceImp));

    #region events
 
    /// <summary>
    /// Raised on the UI thread by RefreshTimerElapsed once feature changes have stopped arriving
    /// for one timer interval.
    /// </summary>
    public event EventHandler RequiresUpdate;

    /// <summary>
    /// Raised through the dispatcher when a feature change event arrives on a thread other than the
    /// UI thread.
    /// </summary>
    public event EventHandler HideMergeUI;

    #endregion


    /// <summary>
    /// Created disabled with a 1000 ms interval and used as a debounce: each restart postpones the
    /// elapse, so a burst of changes produces one RequiresUpdate. Dispose sets it to null.
    /// </summary>
    private System.Timers.Timer refreshTimer = new System.Timers.Timer(1000);
    /// <summary>
    /// The constructor guarantees an EnterpriseApplication here; its active connection is the sync
    /// source and the connection for the second integrity check.
    /// </summary>
    private readonly Forms.Application enterpriseApplication;
    private bool disposed = false;
    /// <summary>
    /// Connection the change handlers were attached to, kept so Dispose detaches from that same
    /// connection even if the active drawing has changed since.
    /// </summary>
    private TBConnection subscribedConnection;

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException for any application that is not
    /// an EnterpriseApplication; event wiring depends on the drawing active at this moment.
    /// </summary>
    public IMMergeUIClientInterfaceImp([NotNull] Forms.Application enterpriseApplication)
    {
      if (enterpriseApplication == null)
      {
        throw new ArgumentNullException("enterpriseApplication");
      }
      if(!(enterpriseApplication is EnterpriseApplication))
      {
        throw new ArgumentException("An application of type EnterpriseApplication is expected!");
      }
      this.enterpriseApplication = enterpriseApplication;
      AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
      if(document != null)
      {
        Forms.Application application = TopobaseLoader.DocumentManager.GetApplication(document);
        if(application != null && application is EmbeddedApplication)
        {
          // Feature-change handlers are attached only when the active drawing has an embedded
          // application. Otherwise the timer stays unsubscribed and RequiresUpdate never fires.
          // Dispose detaches the handlers from the connection they were attached to here.
          TBConnection targetConnection = application.Documents.Active.Connection;
          targetConnection.FeatureDeleted += targetConnection_FeatureDeleted;
          targetConnection.FeatureInserted += targetConnection_FeatureUpdated;
          targetConnection.FeatureUpdated += targetConnection_FeatureUpdated;
          subscribedConnection = targetConnection;
          // AutoReset false makes the timer fire once per restart; the Enabled toggling in
          // ValidateFireRequiresUpdateEvent is what starts it.
          refreshTimer.Enabled = false;
          refreshTimer.AutoReset = false;
          refreshTimer.Elapsed += RefreshTimerElapsed;
        }
      }
    }

    #region - event handlers -

    /// <summary>
    /// Deletions carry only FID arguments, so they need their own handler signature; both paths end
    /// in the same debounce logic.
    /// </summary>
    void targetConnection_FeatureDeleted(object sender,FidEventArgs e)
    {
      ValidateFireRequiresUpdateEvent(e);
    }

    /// <summary>
    /// Shared by FeatureInserted and FeatureUpdated, so inserts and updates are treated
    /// identically.
    /// </summary>
    void targetConnection_FeatureUpdated(object sender,FeatureEventArgs e)
    {
      ValidateFireRequiresUpdateEvent(e);
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing object is
    /// set, so the event is marshalled to the WPF dispatcher before subscribers see it.
    /// </summary>
    void RefreshTimerElapsed(object sender, ElapsedEventArgs e)
    {
      GenericDelegate _DelegateInvoker = delegate()
      {
        if(this.RequiresUpdate != null)
        {
          this.RequiresUpdate(this,new EventArgs());
        }
      };
      if(System.Windows.Application.Current.Dispatcher.CheckAccess())
      {
        _DelegateInvoker();
      }
      else
      {
        // Dispatcher.Invoke is synchronous, so the timer thread waits until all RequiresUpdate
        // handlers have returned.
        System.Windows.Application.Current.Dispatcher.Invoke(_DelegateInvoker,
                                                             DispatcherPriority.Normal,
                                                             new object[0]);
      }
    }
    
    #endregion

    #region - Implementation Methods -
    /// <summary>
    /// Returns the feature class of the given FID in the active document.
    /// </summary>
    /// <param name="fID">The FID whose feature class is wanted</param>
    /// <returns>FeatureClass</returns>
    public FeatureClass GetFeatureClassFromFID(long fID)
    {
      // Returns null when no initialized embedded document is active, and otherwise whatever the
      // connection reports for the FID.
      Forms.Document activeDocument = GetActiveDocument();
      if (activeDocument != null && activeDocument.IsInitialized)
      {
        TBConnection targetConnection = activeDocument.Connection;
        return targetConnection.FeatureClasses.GetFeatureClassWithFID(fID);
      }
      return null;
    }


    /// <summary>
    /// Restarts the refresh timer on the UI thread; on any other thread
    /// the HideMergeUI event is raised through the dispatcher.
    /// </summary>
    private void ValidateFireRequiresUpdateEvent(EventArgs e)
    {
      // Setting Enabled to false and then true restarts the full interval. For example, changes at
      // 0 ms, 400 ms and 900 ms give a single RequiresUpdate at about 1900 ms.
      if (System.Windows.Application.Current.Dispatcher.CheckAccess())
      {
        refreshTimer.Enabled = false;
        refreshTimer.Enabled = true;
      }
      else
      {
        // Off the UI thread the timer is not touched; HideMergeUI is raised synchronously on the
        // dispatcher with the original change arguments.
        System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                         new Action(() =>
                                                                      {
                                                                        if (this.HideMergeUI != null)
                                                                          this.HideMergeUI(this, e);
                                                                      }));
      }
    }

    /// <summary>
    /// Returns null unless there is an active drawing whose application is an EmbeddedApplication;
    /// most UI helpers rely on this check before touching the document.
    /// </summary>
    private Forms.Document GetActiveDocument()
    {
      AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
      if(document == null)
      {
        return null;
      }
      Forms.Application application = TopobaseLoader.DocumentManager.GetApplication(document);
      if(application == null || !(application is EmbeddedApplication))
      {
        return null;
      }
      return application.Documents.Active;
    }

    /// <summary>
    /// Turns merge UI selections into FIDs the map can draw. With no utility model, the feature IDs
    /// pass through unchanged. With one, features are grouped by class, and attribute features of
    /// utility classes are replaced by their geometry features' FIDs. Returns an empty list for an
    /// uninitialized document.
    /// </summary>
    private IEnumerable<long> GetGeometryFids([NotNull] IEnumerable<FeatureModel> selectedFeatures,[NotNull] Forms.Document activeDocument)
    {
      if(selectedFeatures == null)
      {
        throw new ArgumentNullException("selectedFeatures");
      }
      if(activeDocument == null)
      {
        throw new ArgumentNullException("activeDocument");
      }
      List<long> fids = new List<long>();
      if(activeDocument.IsInitialized && activeDocument.Connection != null)
      {
        if(activeDocument.Connection.Utilities == null || activeDocument.Connection.Utilities.Count == 0)
        {
          fids.AddRange(from feature in selectedFeatures
                        select feature.FeatureID);
        }
        else
        {
          // Grouping by class name lets each class be resolved once and its features fetched in a
          // single GetFeatures call.
          IEnumerable<IGrouping<string, FeatureModel>> featureClassGroups = from o in selectedFeatures
                                                                            group o by o.FeatureClassName
                                                                            into featureClassName
                                                                            select featureClassName;
          FeatureClass featureClass;
          foreach(IGrouping<string,FeatureModel> featureClassGroup in featureClassGroups)
          {
            // Groups whose class name is unknown to the active connection are dropped entirely,
            // not passed through.
            if (activeDocument.Connection.FeatureClasses.TryGet(featureClassGroup.Key, out featureClass))
            {
              IEnumerable<long> utilityFids = from featureModel in featureClassGroup
                                            select featureModel.FeatureID;
              if(featureClass.Type == FeatureClassType.Attribute)
              {
                UtilityFeatureClass utilityFeatureClass = UtilityFeatureClassFactory.GetInstance(featureClass);
                if(utilityFeatureClass != null)
                {
                  FeatureList utilityFeatures = featureClass.GetFeatures(false, utilityFids);
                  // Attribute features with no geometry counterpart add nothing, so the result can
                  // be shorter than the selection.
                  foreach(UtilityFeature utilityFeature in UtilityFeatureClass.CreateUtilityFeaturesFromMixedAttrFeatures(utilityFeatures))
                  {
                    if(utilityFeature.GeomFeature != null)
                    {
                      fids.Add(utilityFeature.GeomFeature.FID);
                    }
                  }
                  // Skips the fallback below so the attribute FIDs themselves are not also added.
                  continue;
                }
              }
              // Reached for non-attribute classes and for attribute classes without a utility
              // class; their FIDs are used as they are.
              fids.AddRange(utilityFids);
            }
          }
        }
      }

      return fids;
    } 

    #endregion

    /// <summary>
    /// Integrity check for one side of the merge. All FID collections must use that side's
    /// identifiers, and embeddedConnection must be the connection those FIDs live in. The instance
    /// overload calls it once for the embedded side and optionally again for the enterprise side.
    /// Returns false after showing an error dialog.
    /// </summary>
    public static bool CanMergeTheCurrentChangeList([NotNull] TBConnection embeddedConnection,
                                                     ICollection<long> discardFids,
                                                     ICollection<long> overDelfids,
                                                     ICollection<long> syncfids,
                                                     ICollection<long> allfids,
                                                     bool showError)
    {
      // Fast path with no queries: everything changed is synced and nothing is discarded or
      // override-deleted. For example, all {1,2}, sync {1,2} and empty other sets return true.
      if(allfids.Count == syncfids.Count && discardFids.Count == 0 && overDelfids.Count == 0)
      {
        return true;
      }

      // Override-deleted features: the list is expanded with labels and direct relatives (without
      // relatives' labels), and the expansion includes the input FIDs themselves. Any member
      // missing from syncfids rejects the merge.
      if(overDelfids.Count != 0)
      {
        //there are conflict deleted already exists in the target connection
        bool isValidOverride = false;
        ICollection<long> overRequiredSyncDelFids = GetRequiredMergelist(embeddedConnection,
                                                                          false,
                                                                          overDelfids);
        foreach(long fid in overRequiredSyncDelFids)
        {
          if(!syncfids.Contains(fid))
          {
            isValidOverride = true;
            break;
          }
        }
        if(isValidOverride)
        {
          TaskDialog dlg = new TaskDialog
          {
            WindowTitle = Resources.EditSetAndOfflineEditingDataIntegrityTitle,
            MainInstruction = Resources.EditSetAndOfflineEditingOverrideDataIntegrity,
            MainIcon = TaskDialogIcon.Error,
            CommonButtons = TaskDialogCommonButtons.Close
          };
          dlg.Show(AcDx.Application.MainWindow.Handle);

          return false;
        }
      }

      //1. check sync
      bool isDataIntegrBroken = false;
      // Forward check: every label, related feature or related feature's label of a synced FID
      // must also be synced if it is part of the change list. For example, sync {10}, all {10,11},
      // where 11 labels 10, breaks integrity. Required FIDs outside allfids are unchanged and
      // ignored.
      ICollection<long> requiredSyncFids = GetRequiredMergelist(embeddedConnection,
                                                                true, 
                                                                syncfids);
      foreach(long fid in requiredSyncFids)
      {
        if(!syncfids.Contains(fid) && allfids.Contains(fid))
        {
          isDataIntegrBroken = true;
          break;
        }
      }

      //2. check reverse-sync 
      if(!isDataIntegrBroken)
      {
        // Cut FIDs are changed features that are neither synced nor in discardFids. In the
        // instance overload these are records whose merge state is plain Discard.
        ICollection<long> cutFids = new List<long>();
        foreach(long fid in allfids)
        {
          if(!syncfids.Contains(fid) && !discardFids.Contains(fid))
          {
            cutFids.Add(fid);
          }
        }
        // Reverse check: anything a cut feature needs must not be synced or discarded. The cut
        // FIDs reappear in the expansion but by construction match neither set, so only their
        // relatives can trigger this.
        requiredSyncFids = GetRequiredMergelist(embeddedConnection,
                                                true, 
                                                cutFids);
        foreach(long fid in requiredSyncFids)
        {
          if(syncfids.Contains(fid) || discardFids.Contains(fid))
          {
            isDataIntegrBroken = true;
            break;
          }
        }
      }

      if(isDataIntegrBroken)
      {
        TaskDialog dlg = new TaskDialog
        {
          WindowTitle = Resources.EditSetAndOfflineEditingDataIntegrityTitle,
          MainInstruction = Resources.EditSetAndOfflineEditingDataIntegrity,
          MainIcon = TaskDialogIcon.Error,
          CommonButtons = TaskDialogCommonButtons.Close
        };
        dlg.Show(AcDx.Application.MainWindow.Handle);

        return false;
      }
      return true;

    }

    /// <summary>
    /// Returns the input FIDs plus, for each feature found, its label children and its directly
    /// related features, and with followRel also the labels of those related features. This is one
    /// level only, not a recursive closure. Duplicates are removed through linear Contains checks,
    /// first occurrence order is kept, and FIDs whose class or feature cannot be found contribute
    /// only themselves.
    /// </summary>
    private static ICollection<long> GetRequiredMergelist([NotNull] TBConnection tbConnection,
                                                          bool followRel, 
                                                          ICollection<long> toMergeFids)
    {
      if(tbConnection == null)
      {
        throw new ArgumentNullException("tbConnection");
      }
      ICollection<long> requiredMergeFids = new List<long>();
      
      foreach(long fid in toMergeFids)
      {
        if(!requiredMergeFids.Contains(fid))
        {
          requiredMergeFids.Add(fid);
        }

        FeatureClass fc = tbConnection.FeatureClasses.GetFeatureClassWithFID(fid);
        if(!ReferenceEquals(null, fc))
        {
          Feature f = fc.GetFeature(fid, false,false);

          if(f != null)
          {
            foreach (Feature label in f.LabelChildFeatures)
            {
              if (!requiredMergeFids.Contains(label.FID))
                requiredMergeFids.Add(label.FID);
            }

            FeatureList pFids = fc.GetRelatedFeatures(f);
            if(pFids != null)
            {
              foreach ( Feature pFid in pFids )
              {
                if(!requiredMergeFids.Contains(pFid.FID))
                {
                  requiredMergeFids.Add(pFid.FID);
                }

                if(followRel)
                {
                  foreach (Feature label in pFid.LabelChildFeatures)
                  {
                    if (!requiredMergeFids.Contains(label.FID))
                      requiredMergeFids.Add(label.FID);
                  }
                }
              }
            }
          }
        }
      }

      return requiredMergeFids;
    }

    /// <summary>
    /// This method validates that the current change list can be merge, 
    /// if not, advises the use of what's wrong with the list and returns false.
    /// </summary>
    /// <returns>true or false</returns>
    public bool CanMergeTheCurrentChangeList(bool showError)
    {

      AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
      if(document == null)
      {
        return false;
      }
      Forms.Application application = TopobaseLoader.DocumentManager.GetApplication(document);
      if(application == null || !(application is EmbeddedApplication))
      {
        return false;
      }
      TBConnection embeddedConnection = application.Documents.Active.Connection;

      // Installs a fresh instance on the same enterprise application as the merge dialog's client
      // service and disposes the one it replaces, detaching that instance's change handlers; the
      // sync service is then taken from the new instance.
      IDisposable previousClientService = MergeToolDialog.ClientService as IDisposable;
      MergeToolDialog.ClientService = new IMMergeUIClientInterfaceImp(enterpriseApplication);
      if(previousClientService != null)
      {
        previousClientService.Dispose();
      }
      // The using block disposes the sync service when the check ends, including on the early
      // returns.
      using(SyncService syncService = MergeToolDialog.ClientService.GetSyncService())
      {
        if(syncService == null)
        {
          return false;
        }
        ISyncFeatureReader reader = syncService.ModifiedFeatures;

        //select all
        ICollection<long> syncFids = new List<long>();
        ICollection<long> reverseSyncFids = new List<long>();
        ICollection<long> discardEmbeddedFids = new List<long>();
        ICollection<long> discardEnterpriseFids = new List<long>();
        ICollection<long> overDelEmbeddedFids = new List<long>();
        ICollection<long> overDelEnterpriseFids = new List<long>();
        ICollection<long> allEmbeddedFids = new List<long>();
        ICollection<long> allEnterpriseFids = new List<long>();
 
        bool isConflicted = false;
        // Each record is one modified feature. Embedded-side sets use featureId; enterprise-side
        // sets use originalFeatureId and skip features whose edit state is New, because they have
        // no enterprise counterpart.
        while (reader.ReadNext())
        {
          long featureId = 0;
          long originalFeatureId = 0;
          bool isNewAdded = reader.EditState == EditStateType.New;
          if(!isConflicted && (reader.EditState == EditStateType.Conflict))
          {
            isConflicted = true;
          }
          // A single-property identity is read as an Int64 value; otherwise the FID column is read
          // and used as both the embedded and original id.
          PropertyValueCollection identity = reader.Identity;
          if(identity.Count == 1)
          {
            PropertyValue p0 = identity.GetItem(0);
            featureId = ((Int64Value)p0.Value).Int64;
          }
          else
          {
            originalFeatureId = featureId = reader.GetInt64("FID");
          }
          // When the record has a single-property original identity, it supplies the
          // enterprise-side FID.
          identity = reader.OriginalIdentity;
          if(!ReferenceEquals(null, identity) && identity.Count == 1)
          {
            PropertyValue p0 = identity.GetItem(0);
            originalFeatureId = ((Int64Value) p0.Value).Int64;
          }
          allEmbeddedFids.Add(featureId);
          if(!isNewAdded)
          {
            allEnterpriseFids.Add(originalFeatureId);
          }

          //add all
          if(reader.MergeState != MergeStateType.Discard &&
             reader.MergeState != MergeStateType.OverrideDiscard)
          {
            syncFids.Add(featureId);
            if(!isNewAdded)
            {
              reverseSyncFids.Add(originalFeatureId);
            }
          }

          //override cols
          if(reader.MergeState == MergeStateType.OverrideDiscard)
          {
            discardEmbeddedFids.Add(featureId);
            if(!isNewAdded)
            {
              discardEnterpriseFids.Add(originalFeatureId);
            }
          }

          // Deleted conflicts resolved with OverridePlaceHolder go into the override-deleted sets,
          // which the static check validates against the synced set.
          if(reader.IsConflicted)
          {
            if(reader.Conflict == ConflictType.Deleted)
            {
              if(reader.MergeState == MergeStateType.OverridePlaceHolder)
              {
                overDelEmbeddedFids.Add(featureId);
                if(!isNewAdded)
                {
                  overDelEnterpriseFids.Add(originalFeatureId);
                }
              }
            }
          }
        }

        // The embedded side is always checked first; the enterprise side is checked only when at
        // least one record's EditState was Conflict.
        if(!CanMergeTheCurrentChangeList(application.Documents.Active.Connection,
                                         discardEmbeddedFids, overDelEmbeddedFids,
                                         syncFids, allEmbeddedFids,
                                         showError))
        {
          return false; 
        }

        if(!isConflicted)
        {
          return true;
        }

        return CanMergeTheCurrentChangeList(enterpriseApplication.Documents.Active.Connection,
                                            discardEnterpriseFids, overDelEnterpriseFids,
                                            reverseSyncFids, allEnterpriseFids,
                                            showError);
      }
    }

    /// <summary>
    /// Return a Gis.Map.Platform.SyncService.SyncService for EM MergeToolDialog
    /// Note: when EM uses MergeToolDialog.ClientService = this to set client service,
    ///       the SyncService variable in MergeTool will share same instance of SyncService 
    ///       as this.
    /// </summary>
    public SyncService GetSyncService()
    {
      // Returns null when the embedded or enterprise connection is missing or closed, after
      // pushing a message on ErrorStack. It also returns null, without a message, when either FDO
      // connection is not open. Exceptions go to HandleException, fall back to the exception
      // dialog if unhandled, and also yield null. The caller disposes the returned service.
      try
      {
        AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
        
        if(document == null)
        {
          return null;
        }
        Forms.Application application = TopobaseLoader.DocumentManager.GetApplication(document);

        if(application == null || !(application is EmbeddedApplication) || application.Documents == null || application.Documents.Active == null || application.Documents.Active.Connection == null || !application.Documents.Active.Connection.IsOpen)
        {
          ErrorStack.Push(Resources.EditSetAndOfflineEditingDisconnectedFromIndustryModel);
          return null;
        }

        if(enterpriseApplication == null || enterpriseApplication.Documents == null || enterpriseApplication.Documents.Active == null || enterpriseApplication.Documents.Active.Connection == null || !enterpriseApplication.Documents.Active.Connection.IsOpen)
        {
          ErrorStack.Push(Resources.EditSetAndOfflineEditingDisconnectedFromEnterpriseIndustryModel);
          return null;
        }

        TBConnection enterpriseConnection = enterpriseApplication.Documents.Active.Connection;
        TBConnection embeddedConnection = application.Documents.Active.Connection;

        IConnection enterpriseFdoConnection = EditSetOfflineEditingHelper.GetFdoConnection(enterpriseConnection);
        IConnection embeddedFdoConnection = EditSetOfflineEditingHelper.GetFdoConnection(embeddedConnection);

        if(enterpriseFdoConnection == null || enterpriseFdoConnection.ConnectionState != ConnectionState.Open)
        {
          return null;
        }
        if(embeddedFdoConnection == null || embeddedFdoConnection.ConnectionState != ConnectionState.Open)
        {
          return null;
        }

        // Get dataprviders here
        SyncService syncService = new SyncService
          {
            SourceProvider = SyncIMSourceProvider.CreateSyncProvider(enterpriseFdoConnection),
            TargetProvider = SyncIMTargetProvider.CreateSyncProvider(embeddedFdoConnection),
          };

        return syncService;
      }
      catch (Exception e)
      {
        if (!e.HandleException(enterpriseApplication))
        {
          ExceptionDialog.Dialog.ShowExceptionDialog(e, true);
        }
        return null;
      }
    }

    /// <summary>
    /// This method checks whether the supplied Industry model supports the selection of 
    ///  features which have been deleted.
    /// If this method returns false then, the merge UI will not display the options are
    /// provided for fixing conflict problem with delted features.
    /// </summary>
    /// <returns></returns>
    public bool CanSelectDeleted()
    {
      return false;
    }

    /// <summary>
    /// Show Attribute of FeatureModels.
    /// Attribute information should live with features. Let EM mergetool know this UI level information 
    /// by this interface.
    /// </summary>
    public void ShowAttributes([CanBeNull] IList<FeatureModel> selectedFeatures)
    {
      // Pairs each selected FID with its class ID, then opens one attribute dialog per class that
      // has a dialog in the document, passing all the selected FIDs of that class.
      if ( selectedFeatures == null || selectedFeatures.Count==0 )
        return;

      FidTidArray fidTids = new FidTidArray();
      Forms.Document doc = GetActiveDocument();
      if ( doc != null && doc.IsInitialized )
      {
        TBConnection connection = doc.Connection;
        foreach ( FeatureModel fm in selectedFeatures )
        {
          long fid = Convert.ToInt64(fm.FeatureID);
          FeatureClass fc = connection.FeatureClasses.GetFeatureClassWithFID(fid);
          long tid = fc.ID;
          fidTids.Add(new FidTidPair(fid, tid));
        }

        long [] tids;
        // The FidTidArray supplies the class IDs it holds and, per class, the FIDs paired with it,
        // so each class's dialog opens once.
        fidTids.GetTids(out tids);
        if ( tids != null )
        {
          foreach ( long tid in tids )
          {
            FeatureClass fc = doc.Connection.FeatureClasses[tid];
            if ( fc != null )
            {
              Forms.Dialog dlg = doc.Dialogs.Item(fc);
              if ( dlg != null )
              {
                long [] fids = null;
                fidTids.GetFidsOfTid(tid, ref fids);
                if ( fids != null )
                {
                  doc.OpenDialog(fc.Name, fids, false);
                }
              }
            }

          }
        }

      }
    }

    /// <summary>
    /// Highlight selected features
    /// Allow GoToMergeConflict tool to work.
    /// </summary>
    public void HighlightFeatures([CanBeNull] IList<FeatureModel> selectedFeatures)
    {
      // Selections pass through GetGeometryFids, so utility attribute features highlight their
      // geometry. The map gets focus first when its interface supports it.
      if ( selectedFeatures == null || selectedFeatures.Count == 0 )
        return;

      Forms.Document doc = GetActiveDocument();
      if(doc != null && doc.IsInitialized && doc.Connection != null)
      {
        IEnumerable<long> fids = GetGeometryFids(selectedFeatures, doc);
        if(fids == null || fids.Count() == 0)
        {
          return;
        }
        if(doc.Application != null && doc.Application.MapInterface != null && doc.Application.MapInterface.IsImplemented(ImplementedMask.SetFocus))
        {
          doc.Application.MapInterface.SetFocus();
        }
        doc.Map.HighlightFeatures(fids.ToArray(), HighlightModes.Primary, false);
      }
    }

    /// <summary>
    /// Unhighlight all highlighted features
    /// </summary>
    public void UnhighlightAllFeatures()
    {
      // Clears every highlight on the active map, not just the ones set by HighlightFeatures,
      // after giving the map focus when supported.
      Forms.Document doc = GetActiveDocument();
      if ( doc != null && doc.IsInitialized )
      {
        if(doc.Application != null && doc.Application.MapInterface != null && doc.Application.MapInterface.IsImplemented(ImplementedMask.SetFocus))
        {
          doc.Application.MapInterface.SetFocus();
        }
        doc.Map.UnhighlightFeatures();
      }
    }
    
    /// <summary>
    /// Zoom to selected features
    /// Allow GoToMergeConflict tool to work.
    /// </summary>
    public void ZoomGoTo([CanBeNull] IList<FeatureModel> selectedFeatures)
    {
      // Zooms to the geometry FIDs from GetGeometryFids, each paired with its feature class as
      // ZoomGoTo expects.
      if ( selectedFeatures == null || selectedFeatures.Count==0 )
        return;

      Forms.Document doc = GetActiveDocument();
      if ( doc != null && doc.IsInitialized && doc.Connection != null )
      {
        IEnumerable<long> fids = GetGeometryFids(selectedFeatures, doc);
        if(fids == null || fids.Count() == 0)
        {
          return;
        }
        MapFeatureClassFIDs mapFcFids = new MapFeatureClassFIDs();
        foreach (long fid in fids)
        {
          FeatureClass featureClass = doc.Connection.FeatureClasses.GetFeatureClassWithFID(fid);
          mapFcFids.Add(new FcFidPair(featureClass, fid));
        }
        doc.Map.ZoomGoTo(mapFcFids);
      }
    }

    /// <summary>
    /// This method is used by the Merge UI to determine whether a feature
    /// source is a model-based data store from Industry model.
    /// </summary>
    public bool IsIndustryFeatureSource(string featureSourceName)
    {
      // Returns false for an empty name or no active drawing; otherwise it asks a GwsInterface
      // bound to the drawing's database and disposes that interface afterwards.
      if ( string.IsNullOrEmpty(featureSourceName) )
      {
        return false;
      }
      AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
      if ( document == null )
      {
        return false;
      }

      using ( GwsInterface.GwsInterface GwsInt = new GwsInterface.GwsInterface(document.Database) )
      {
        return GwsInt.IsModelBasedDataStore(featureSourceName);
      }
    }

    /// <summary>
    /// Synchronize to target data source.
    /// This method is used by the Merge UI when Ok button is pressed.
    /// </summary>
    public void Synchronize(out bool handled)
    {
      // Always reports the call as not handled, so synchronization is left to the caller.
      handled = false;
    }

    /// <summary>
    /// Let EM refresh dbs
    /// </summary>
    public void RefreshMap()
    {
      // Queues the refresh command string on the active drawing; the trailing newline submits it,
      // and the last argument keeps it from being echoed on the command line.
      AcDx.Document document = AcDx.Application.DocumentManager.MdiActiveDocument;
      document.SendStringToExecute("InternalIMRefreshEDB\n", false, true, false);
    }

    /// <summary>
    /// Get text ui representation of feature.
    /// (For instance: The text representation of FID 3456 may be "T09 P1 (67)")
    /// This representation should be used by the Merge UI dialog.
    /// </summary>
    public string GetUiRepresentationOfFeature(long fid)
    {
      // Falls back to the plain number, for example 3456 becoming "3456", when no document is
      // ready, the class returns an empty string, or the FID is invalid (logged).
      Forms.Document doc = GetActiveDocument();
      string returnValue = fid.ToString();

      if ( doc != null && doc.IsInitialized && doc.Connection != null )
      {
        try
        {
          FeatureClass fc = doc.Connection.FeatureClasses.GetFeatureClassWithFID(fid);
          string fidString = fc.GetStringForUser(fid);
          if ( !string.IsNullOrEmpty(fidString) )
          {
            return fidString;
          }
        }
        catch ( InvalidFIDException e )
        {
          log.Error("The fid is invalid, i.e. therefore we cannot get the corresponding string representation for the Merge UI!",e);
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Gets the names of all utility attribute feature classes which are
    /// related to the given FID in the utility geometry feature class.
    /// Names are used as keys for the dictionary, while attr fids are the values.
    /// </summary>
    /// <param name="featureClassName">The name of the utility geometry feature class.</param>
    /// <param name="fid">The fid in the utility geometry feature class.</param>
    /// <returns>The names of all utility attribute feature classes which are related to
    /// the given FID if featureClassName is an utility geom. feature class and fid does
    /// exist, null otherwise.</returns>
    [CanBeNull]
    public IDictionary<string, string> GetUtilityAttributeEntities([NotNull] string featureClassName,
                                                                   [NotNull] string fid)
    {
      // Empty strings are rejected with ArgumentNullException too, not only nulls.
      if(string.IsNullOrEmpty(featureClassName))
      {
        throw new ArgumentNullException("featureClassName");
      }
      if(string.IsNullOrEmpty(fid))
      {
        throw new ArgumentNullException("fid");
      }


      IDictionary<string,string> returnValue = null;

      AcDx.Document acDocument = AcDx.Application.DocumentManager.MdiActiveDocument;
      if(acDocument == null)
      {
        return null;
      }
      IDMDocument document = TopobaseLoader.DocumentManager.GetIDMDocument(acDocument);
      if(document == null || document.Application == null || document.Application.Documents == null || document.Application.Documents.Active == null || document.Application.Documents.Active.Connection == null)
      {
        return null;
      }
      Forms.Document activeDocument = GetActiveDocument();
      if(activeDocument != null && activeDocument.IsInitialized && activeDocument.Connection != null)
      {
        // Returns null without a utility model, when the class is missing from the active
        // document, or when the class is not a point or line class.
        if(activeDocument.Connection.Utilities.Count == 0)
        {
          return null;
        }

        FeatureClass featureClass;
        if(!activeDocument.Connection.FeatureClasses.TryGet(featureClassName, out featureClass))
        {
          return null; // not in active document
        }

        if (featureClass.Type != FeatureClassType.Point && featureClass.Type != FeatureClassType.Line)
        {
          return null;
        }

        UtilityFeatureClass[] utilityFeatureClasses = UtilityFeatureClassFactory.GetInstances(featureClass);
        if(utilityFeatureClasses != null && utilityFeatureClasses.Length > 0)
        {
          // The FID string is parsed with Convert.ToInt64, which throws on non-numeric text; a FID
          // with no feature yields null.
          Feature inputFeat = featureClass.GetFeature(Convert.ToInt64(fid),false,false);
          if(inputFeat == null)
          {
            return null;
          }

          FeatureList fList = new FeatureList();
          fList.Add(inputFeat);
          IList<UtilityFeature> utilityFeatList =
            UtilityFeatureClass.CreateUtilityFeaturesFromMixedGeomFeatures(fList);
          if(utilityFeatList.Count == 0)
          {
            return null;
          }
          // Keys are attribute class names and values are attribute FIDs as text. If no utility
          // feature has an attribute feature, an empty dictionary is returned rather than null.
          returnValue = new Dictionary<string, string>();

          foreach(UtilityFeature utilityFeature in utilityFeatList)
          {
            if(utilityFeature.AttrFeature != null)
            {
              returnValue.Add(utilityFeature.UtilityFeatureClass.AttrFeatureClass.Name,
                              utilityFeature.AttrFeature.FID.ToString());  
            }  
          }
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Returns if the Industry connection supports a utility model. This means that 
    /// there is at least one utility feature class for this connection
    /// </summary>
    /// <returns>true, if utility model is existing for the Industry connection, false otherwise</returns>
    public bool HasUtilityModel()
    {
      // True only when an initialized embedded document is active and its connection has at least
      // one utility entry.
      Forms.Document activeDocument = GetActiveDocument();
      if(activeDocument != null && activeDocument.IsInitialized && activeDocument.Connection != null)
      {
        if(activeDocument.Connection.Utilities.Count==0)
          return false;
        return true;
      }

      return false;
    }
    
    /// <summary>
    /// Always true, matching the OverrideDiscard handling in CanMergeTheCurrentChangeList.
    /// </summary>
    public bool SupportsDiscardFeatures()
    {
      return true;
    }

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // A second call does nothing. With disposing false, nothing is released, but the instance is
      // still marked disposed.
      if (!disposed)
      {
        if (disposing)
        {
          // Handlers come off the connection stored at construction, which stops further timer
          // restarts and HideMergeUI raises.
          if(subscribedConnection != null)
          {
            TBConnection targetConnection = subscribedConnection;
            targetConnection.FeatureDeleted -= targetConnection_FeatureDeleted;
            targetConnection.FeatureInserted -= targetConnection_FeatureUpdated;
            targetConnection.FeatureUpdated -= targetConnection_FeatureUpdated;
            subscribedConnection = null;
          }

          // The Elapsed handler is removed before closing, and the field is nulled so a later call
          // finds nothing to release.
          if (refreshTimer != null)
          {
            refreshTimer.Elapsed -= RefreshTimerElapsed;
            refreshTimer.Close();
            refreshTimer.Dispose();
            refreshTimer = null;
          }
        }
      }

      disposed = true;

    }

    #endregion
  }
}
