/*
 * Hosts the plot library and the plot editor in one document fly-in, switching between the two
 * panes and routing button, menu and typed TB commands to plot commands. A static map links each
 * Document to its fly-in; PreLoad adds the entry and CleanUp removes it. Availability is worked
 * out once from the data model, the permissions and the library root. Only if it passes does
 * init-complete hook the workspace events and register the commands, after which a workspace open
 * builds the plot connection in InitializePlot. The initialized flag gates every handler, and
 * CleanUp runs on unload, dispose or connection invalidation and undoes the hooks only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.Forms.UserControls.SplitButton;
using Autodesk.Map.IM.Plot.Components;
using Autodesk.Map.IM.Plot.Components.PlotLibrary;
using Autodesk.Map.IM.Plot.Components.PlotLibrary.Command;
using Autodesk.Map.IM.Plot.Components.Runtime;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Plot.Forms;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data.Model;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Collections.Generic;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.Map.IM.ImportExport.Exceptions;
using log4net;

using Document = Autodesk.Map.IM.Forms.Document;
using ToolBarButton = Autodesk.Map.IM.Forms.ToolBarButton;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;
using Properties = Autodesk.Map.IM.Plot.Application.Properties;

namespace Autodesk.Map.IM.Plot.Application
{
  /// <summary>
  /// The user interface element for creating and controlling plots.
  ///
  /// It consists of PltPlotLibrary for selecting sheets and folders, and PltEditPlot for visualizing
  /// the currently selected sheet. Together, these two control the way that the plot is initialized and modified.
  ///
  /// See also PltPlotLibrary and PltEditPlot for more details.
  ///
  /// To plot a sheet from command line, type 
  ///
  /// TBPLOT
  /// The currently selected sheet will be plotted.
  ///
  /// TBBATCHPLOT
  /// You will be asked to select a folder, after which all sheets within this folder will be plotted.
  ///
  /// TBPLOTNEW
  /// You will be asked to select a plot template and folder, after which a new sheet will be created.
  /// </summary>
  public partial class PlotFlyIn : DocumentFlyIn
  {
    /// <summary>
    /// Keys are compared by reference, so two Document objects that compare equal in some other way
    /// still get separate entries; GetCurrent reads this map and HandlePreload and CleanUp write
    /// it.
    /// </summary>
    private static readonly HashMap<Document, PlotFlyIn> currentFlyIns = new HashMap<Document, PlotFlyIn>(EqualityComparers.ReferenceEqualityComparer<Document>.Instance);

    public ToolBarButton BtnPlotTreeView = new ToolBarButton();

    #region Member Variables
    /// <summary>
    /// Set by AutoCAD's BeginQuit handler so that OnWorkspaceClosing does not block shutdown while
    /// plot operations are still running.
    /// </summary>
    private bool autoCadIsQuitting;
    /// <summary>
    /// The connection that InitializePlot hooked to OnPlotInvalidated; it is null before
    /// initialization, after a failed initialization and after CleanUp.
    /// </summary>
    private IPlotConnection activePlotConnection;
    /// <summary>
    /// Volatile because it is read from the ExecuteInApplicationContext callback and from
    /// invalidation paths that may run off the GUI thread; every handler returns early while it is
    /// false.
    /// </summary>
    private volatile bool initialized;
    /// <summary>
    /// Makes CleanUp run only once even though unload, Disposed and connection invalidation can all
    /// call it.
    /// </summary>
    private volatile bool cleanedUp;
    private readonly object availabilityLockCheck = new object();
    /// <summary>
    /// Null until the first IsAvailable check completes; after that it caches the result, so the
    /// prerequisite checks and the initializing event run only once per fly-in.
    /// </summary>
    private bool? available = null;
    /// <summary>
    /// Filled by IsAvailable when a prerequisite fails and shown, then cleared, on the next
    /// workspace open.
    /// </summary>
    private readonly List<string> flyinLoadingErrors = new List<string>();
    #endregion Member Variables

    #region Members

    #region Events

    ///<summary>
    /// Occurs when the plot extension has finished loading. Subscribe to this
    /// event if you want to perform custom tasks after the plot extension has loaded.
    ///
    /// See also PlotExtensionInitializing.
    ///</summary>
    public event EventHandler PlotExtensionInitialized;

    private void OnPlotExtensionInitialized(EventArgs eventArgs)
    {
      // The delegate is copied to a local first, so a subscriber removed between the null check
      // and the call cannot cause a null invocation; the other raisers below use the same pattern.
      var evt = PlotExtensionInitialized;
      if (evt != null) evt(this, eventArgs);
    }

    /// <summary>
    /// Occurs when the plot extension is initializing. Subscribe to this event if
    /// you want to cancel plot extension initialization.
    /// </summary>
    public static event EventHandler<CancelEventArgs> PlotExtensionInitializing;

    /// <summary>
    /// The event is static, so the fly-in is passed as sender to let subscribers tell which
    /// document's extension is starting; a subscriber sets Cancel to make IsAvailable return false.
    /// </summary>
    private static void OnPlotExtensionInitializing(PlotFlyIn plotFlyIn, CancelEventArgs eventArgs)
    {
      var evt = PlotExtensionInitializing;
      if (evt != null) evt(plotFlyIn, eventArgs);
    }

    /// <summary>
    /// Occurs when the plot library tab has been activated.
    /// </summary>
    public event EventHandler PlotLibraryActivated;

    private void OnPlotLibraryActivated(EventArgs eventArgs)
    {
      var evt = PlotLibraryActivated;
      if (evt != null) evt(this, eventArgs);
    }

    /// <summary>
    /// Occurs when the plot editor tab has been activated.
    /// </summary>
    public event EventHandler PlotEditorActivated;

    private void OnPlotEditorActivated(EventArgs eventArgs)
    {
      var evt = PlotEditorActivated;
      if (evt != null) evt(this, eventArgs);
    }

    #endregion

    #region Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    protected override bool InExclusiveMode
    {
      get { return true; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override bool IsAvailable
    {
      get
      {
        // A false base result returns before anything is cached, so the prerequisite checks are
        // tried again on a later call.
        if( !base.IsAvailable )
          return false;

        lock( availabilityLockCheck )
        {
          if( !available.HasValue )
          {
            // The three out flags are filled in order, and each one stays false once an earlier
            // check has failed. For example, with no data model all three are false, so only the
            // first error message below is queued.
            available = CheckDataModelPrerequisites( out var hasDataModel,
              out var selectPermissionsSet, out var rootGroupExists );
            if( !available.Value )
            {
              // show an error message on the next workspace open to not intervene loading of the flyin
              if( !hasDataModel )
              {
                flyinLoadingErrors.Add( Properties.Resources.error_ExtensionNotEnabledInitialized );
              }
              else if( !selectPermissionsSet )
              {
                flyinLoadingErrors.Add( Properties.Resources.error_PlotRequiresSelectPermissions );
              }
              else if( !rootGroupExists )
              {
                flyinLoadingErrors.Add( Properties.Resources.error_PlotLibraryIsCorrupt );
              }
              // Messages are not shown now, so loading the fly-in is not interrupted; the handler
              // detaches itself when it runs.
              base.Application.WorkspaceOpened += ShowFlyInLoadErrorOnWsOpen;
            }
            else
            {
              // The initializing event is raised only when the prerequisites pass. A cancel from a
              // subscriber sets available to false but queues no message and adds no
              // WorkspaceOpened handler.
              var cancelEventArgs = new CancelEventArgs( false );
              OnPlotExtensionInitializing( this, cancelEventArgs );
              if( cancelEventArgs.Cancel )
                available = false;
            }
          }
          return available.Value;
        }
      }
    }

    /// <summary>
    /// Runs once, because it unsubscribes first. IsAvailable only returns the cached value at this
    /// point.
    /// </summary>
    private void ShowFlyInLoadErrorOnWsOpen( object sender, EventArgs e )
    {
      base.Application.WorkspaceOpened -= ShowFlyInLoadErrorOnWsOpen;
      if( !IsAvailable )
      {
        var sb = new StringBuilder( Properties.Resources.
          error_PlotExtensionNotEnabled( base.Document.Name ) );
        // The dialog is shown only when at least one reason was queued. The document-specific
        // header comes first, then a blank line, then one reason per line.
        if( flyinLoadingErrors.Count > 0 )
        {
          sb.Append( "\n\n" );
          foreach( var str in flyinLoadingErrors )
            sb.AppendLine( str );

          PltTools.ShowError( sb.ToString() );
        }
      }
      // The list is emptied even when nothing was shown, so stale reasons are not carried into a
      // later message.
      flyinLoadingErrors.Clear();
    }

    /// <summary>
    /// Provides access to plot library control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public PltPlotLibrary PltPlotLibrary
    {
      get { return pltPlotLibrary; }
    }

    /// <summary>
    /// Provides access to edit control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public PltEditPlot PlotEditor
    {
      get { return editPlotPane; }
    }
    #endregion

    /// <summary>
    /// Returns null when no fly-in has registered for that document in PreLoad, or after CleanUp
    /// has removed it. A null document throws instead.
    /// </summary>
    public static PlotFlyIn GetCurrent( Document tbDocument )
    {
      if( null == tbDocument )
        throw new ArgumentNullException("tbDocument");

      PlotFlyIn result;
      return currentFlyIns.TryGetValue(tbDocument, out result) ? result : null;
    }

    #endregion Members

    public PlotFlyIn()
    {
      InitializeComponent();

      // Disposed and PreLoad are hooked in the constructor; every other event is hooked in
      // OnFlyInInitComplete or InitializePlot, and only when the plot extension is available.
      this.Disposed += PlotFlyInDisposed;
      PreLoad += HandlePreload;
      Text = Properties.Resources.FlyInText;
    }

    /// <summary>
    /// Both panes sit in the same area of the fly-in, so switching hides one pane, moves it back in
    /// the z-order and brings the other to the front, then raises the matching activation event.
    /// </summary>
    public void ShowEditPane()
    {
      pltPlotLibrary.IsVisible = false;
      plotContainer.SendToBack();
      editPlotPane.IsVisible = true;
      editPlotPane.BringToFront();
      OnPlotEditorActivated(new EventArgs());
    }

    public void ShowPlotPane()
    {
      editPlotPane.IsVisible = false;
      editPlotPane.SendToBack();
      pltPlotLibrary.IsVisible = true;
      plotContainer.BringToFront();
      OnPlotLibraryActivated(new EventArgs());
    }

    #region DocumentFlyIn
    /// <summary>
    /// When IsAvailable is false it returns right after setting the title, so no workspace events,
    /// dialog hooks, control types or TB commands exist for this document.
    /// </summary>
    public override void OnFlyInInitComplete(object sender, EventArgs e)
    {
      base.OnFlyInInitComplete(sender, e);
      this.Text = Properties.Resources.FlyInText;
      if (!IsAvailable)
      {
        return; // don't initialize if plot is not available
      }

      AllwaysOnTop   = true;
      Fill           = true;
      pltPlotLibrary.AllowDrop = true;
      base.Application.WorkspaceOpened   += OnWorkspaceOpened;
      base.Application.WorkspaceClosing += OnWorkspaceClosing;
      base.Application.WorkspaceClose    += OnWorkspaceClose;

      AcadApp.BeginQuit += AcadApplicationBeginQuit;

      // Hook events
      base.Document.Dialogs.DialogInitialized += OnDialogInitialized;

      // The control registry is a shared singleton, so each mapping is added only if no earlier
      // fly-in has already registered it.
      FrmControlRegistry registry = FrmControlRegistry.Instance;
      if (!registry.IsRegisteredControlType(typeof(FrmPlotSettingControl)))
      {
        FrmControlRegistry.Instance.RegisterControlType(typeof(FrmPlotSettingControl), typeof(PltSettingsControl));
      }
      if (!registry.IsRegisteredControlType(typeof(FrmPlotDisplayModelControl)))
      {
        FrmControlRegistry.Instance.RegisterControlType(typeof(FrmPlotDisplayModelControl), typeof(PltDisplayModelInfo));
      }
      if (!registry.IsRegisteredControlType(typeof(FrmPlotPositioningControl)))
      {
        FrmControlRegistry.Instance.RegisterControlType(typeof(FrmPlotPositioningControl), typeof(PltPositioningControl));
      }


      // A missing command registry throws here, after the workspace and AutoCAD events have
      // already been hooked.
      var commandRegistry = base.Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
      if (commandRegistry == null)
        throw new InvalidOperationException("No CommandRegistry service found");

      // Each command is registered under the document's name, so every document's fly-in owns its
      // own copy; CleanUp unregisters the same six names with the same key.
      commandRegistry.Register("TBBATCHPLOT", base.Document.Name,
        ExecuteBatchPlot);
      commandRegistry.Register("TBPLOT", base.Document.Name,
        ExecutePlot);
      commandRegistry.Register("TBPLOTNEW", base.Document.Name, 
        ExecutePlotNew);
      commandRegistry.Register("TBPLOTTEMPLATENEW", base.Document.Name, 
        ExecutePlotTemplateNew);
      commandRegistry.Register("TBPLOTIMPORT", base.Document.Name, ExecutePlotImport);
      commandRegistry.Register("TBPLOTEXPORT", base.Document.Name, ExecutePlotExport);
    }
    
    public override DocumentFlyInCategory Category()
    {
      return Autodesk.Map.IM.Forms.DocumentFlyInCategory.Documents;
    }

    public override string PictureFile()
    {
      return PltComponentsConstants.PlotExplorerIcon;
    }

    public override void OnUnload( object sender, EventArgs e )
    {
      CleanUp();
    }

    #endregion DocumentFlyIn

    #region Members

    /// <summary>
    /// Static and changed through Interlocked, so across all fly-in instances only the first
    /// PreLoad attaches the static HandleWorkspaceClosed handler.
    /// </summary>
    private static int workspaceClosedEventAdded = 0;

    /// <summary>
    /// Only dialogs bound to a plot feature class are changed: toolbar buttons whose key is in the
    /// disabled list are hidden, and a filter is applied to the context menu items.
    /// </summary>
    private void OnDialogInitialized( object sender, DialogInitializedEventArgs e )
    {
      Dialog dialog = e.Dialog;
      if( null != dialog && null != dialog.FeatureClass &&
          DMConst.IsPlotFeatureClass( dialog.FeatureClass.Name ) )
      {
        var disabledButtons = PltComponentsConstants.DisabledToolbarButtons;
        ToolBarButtons buttons = dialog.ToolBar.Buttons;
        foreach( ToolBarButton button in buttons )
        {
          if( disabledButtons.Contains( button.Key ) )
            button.SetInvisible();
        }
        dialog.ContextMenu.MenuItems.SetFilter( PltComponentsConstants.DisabledMenus );
      }
    }

    /// <summary>
    /// Clears the plot variables while, according to the note below, the connection is still
    /// usable. It then sets the quitting flag that OnWorkspaceClosing checks.
    /// </summary>
    private void AcadApplicationBeginQuit( object sender, EventArgs e )
    {
      // Clear the global variables of tb/plot
      // This should work because BeginQuitEvent is being fired before viewtoworld gets disconnected
      PlotTBVariableHelper.ClearTbVariable(activePlotConnection, null);

      autoCadIsQuitting = true;
    }

    private void HandlePreload( object sender, EventArgs eventArgs )
    {
      // CompareExchange sets the flag from 0 to 1 atomically, so the subscription happens at most
      // once per process even if two fly-ins preload at the same time.
      if( 0 == Interlocked.CompareExchange( ref workspaceClosedEventAdded, 1, 0 ) )
      {
        base.Application.WorkspaceClosed += HandleWorkspaceClosed;
      }

      // When Put reports false, the indexer is used instead, so either way the entry ends up
      // pointing at this fly-in.
      if( !currentFlyIns.Put( Document, this ) )
        currentFlyIns[Document] = this;
    }

    private static void HandleWorkspaceClosed( object sender, EventArgs e )
    {
    }

    private void OnWorkspaceClose( object sender, EventArgs e )
    {
      try
      {
        //remove the variables
        if (activePlotConnection != null)
        {
          PlotTBVariableHelper.ClearTbVariable(activePlotConnection, null);
        }

        // Runs even when no connection is active.
        PltQuickPlotHandler.DeleteTemporaryPlots();
      }
      catch( System.Exception ex )
      {
        // The handler is set not to output directly, so its collected messages can be merged into
        // one dialog below; an exception it does not handle is rethrown to the caller of the close
        // event.
        PltGlobalExceptionHandler errorHandler = new PltGlobalExceptionHandler( true, true );
        errorHandler.DirectOutput = false;
        if( !errorHandler.Handle( ex ) )
          throw;

        StringBuilder sb = new StringBuilder();
        sb.AppendLine( Properties.Resources.errorCouldntDeleteTempPlots );
        foreach( string errorMessage in errorHandler.Errors )
        {
          sb.AppendLine( errorMessage );
        }
        PltTools.ShowError( sb.ToString() );
      }
    }

    /// <summary>
    /// A close that is already cancelled, or one caused by AutoCAD quitting, passes through
    /// unchanged. Otherwise any running plot operation vetoes the close and a message is shown.
    /// </summary>
    private void OnWorkspaceClosing( object sender, Autodesk.Map.IM.Forms.Events.CancelEventArgs e )
    {
      if( e.Cancel )
        return;

      if( autoCadIsQuitting )
        return;

      PltOperationStack operationStack = PltOperationStack.Instance;
      if( operationStack.RunningOperationsCount == 0 )
        return;

      base.Application.MessageBox( Properties.Resources.MsgCannotCloseWorkspace );
      e.Cancel = true;
    }

    // Called after a workspace has been opened
    private void OnWorkspaceOpened(object sender, EventArgs e)
    {
      // The initialized check makes sure a later workspace open does not rebuild a connection that
      // already works; after a failed InitializePlot the flag stays false, so the next open tries
      // again.
      if (initialized) // Only call initialize once
        return;
      if (!IsAvailable)  // verify database prerequisites before initializing
        return;

      // Call Initialize on the flyin's gui thread
      if (this.InvokeRequired)
        this.Invoke( new MethodInvoker(InitializePlot) );
      else
        InitializePlot();
    }

    /// <summary>
    /// Returns true only if all three checks pass in order: plot data model present, feature class
    /// and domain permissions, and a usable library root. It opens a separate plot connection just
    /// for these checks.
    /// </summary>
    private bool CheckDataModelPrerequisites(out bool hasDataModel,
      out bool selectPermissionsSet, out bool rootGroupExists)
    {
      selectPermissionsSet = false;
      rootGroupExists = false;
      hasDataModel = PlotConnectionFactory.Instance.HasPlotDataModel( base.Document.Connection );
      if( !hasDataModel )
        return false;

      // Check permissions
      PlotConnectionFactory factory = PlotConnectionFactory.Instance;
      // This connection is used only for the permission and root checks; InitializePlot creates
      // its own connection later.
      IPlotConnection plotConnection = factory.CreateConnection( base.Application, base.Document.Connection );

      selectPermissionsSet = plotConnection.VerifyFeatureClassPermissions() && plotConnection.VerifyDomainPermissions();
      if( !selectPermissionsSet )
        return false;

      // Check library
      rootGroupExists = VerifyRootGroupExists( plotConnection );
      if( !rootGroupExists )
        return false;

      // Ok
      return true;
    }

    /// <summary>
    /// Returns true when the root can be read, or when a missing root was created again together
    /// with its template group. Several roots, or a failed rebuild that the exception handler
    /// accepts, give false; an exception the handler does not accept is rethrown.
    /// </summary>
    private bool VerifyRootGroupExists( IPlotConnection plotConnection )
    {
      if( null == plotConnection )
        return false;

      IPlotLibrary library = plotConnection.Library;
      IPlotGroup root;
      try
      {
        root = library.Root;
        return true;
      }
      catch( LibraryItemRootDuplicateException )
      {
        // Die Sammelklappe hat mehrere Wurzeln gefunden. 
        // Die Library kann nicht repariert werden.
        ILog logger = LogManager.GetLogger( GetType() );
        logger.Error( "The plot library contains more than one root group. The library cannot be repaired automatically." );
        return false;
      }
      catch( LibraryItemRootMissingException )
      {
        //Die Sammelklappe hat keine Wurzel gefunden, eine neue wird z. Zt. erzeugt!
        ILog logger = LogManager.GetLogger( GetType() );
        logger.Info( "The root group of the plot library could not be found. A new one will now be created." );

        // Missing root, try to recover
        try
        {
          // The rebuild creates the root group and then a template group under it, and both must
          // succeed before the library counts as usable.
          root = library.InitializeRootGroup();
          root.CreateTemplateGroup( null );
          return true;

        }
        catch( System.Exception ex )
        {
          PltGlobalExceptionHandler errorHandler = new PltGlobalExceptionHandler( true, false );
          if( !errorHandler.Handle( ex ) )
            throw;

          return false;
        }
      }
    }

    /// <summary>
    /// Clears the flag first, so every guarded handler stays inactive while the connection is
    /// swapped. If the new connection is null or invalid, both controls are detached and the flag
    /// stays false.
    /// </summary>
    private void InitializePlot()
    {
      initialized = false;
      editPlotPane.Initialize();
      PlotConnectionFactory factory = PlotConnectionFactory.Instance;
      IPlotConnection plotConnection = factory.CreateConnection( base.Application, base.Document.Connection );

      // Unhook current one
      if( null != activePlotConnection )
      {
        // The previous connection's handler is removed before a new one is hooked, so an old
        // connection being invalidated cannot clean up the fly-in.
        activePlotConnection.Invalidated -= OnPlotInvalidated;
        activePlotConnection = null;
      }

      // Connection invalid
      if( null == plotConnection || !plotConnection.Valid )
      {
        pltPlotLibrary.Connection = null;
        editPlotPane.Connection = null;
        return;
      }

      // Clean up temporary plot library items
      IEnumerable<IPlot> temporaryPlots = plotConnection.Library.GetTemporaryInstances();
      // MoveNext tells whether at least one temporary plot exists without enumerating all of them;
      // the user is asked only in that case, and only a Yes deletes them.
      if( temporaryPlots.GetEnumerator().MoveNext() )
      {
        DialogResult dlgResult = MessageBox.Show
        (
          Properties.Resources.MsgDoYouWantToDeleteTemporaryPlots( base.Document.Name ?? String.Empty ),
          ProductInfo.CurrentProductName,
          MessageBoxButtons.YesNo
        );

        if( dlgResult == DialogResult.Yes )
        {
          try
          {
            plotConnection.Library.DeleteTemporaryInstances();
          }
          catch( System.Exception ex )
          {
            PltGlobalExceptionHandler errorHandler = new PltGlobalExceptionHandler( true, false );
            if( !errorHandler.Handle( ex ) )
              throw;
          }
        }
      }

      // Hook connection
      activePlotConnection = plotConnection;
      // The connection is hooked and handed to both controls before initialized is set, so any
      // handler that runs afterwards finds a connection.
      plotConnection.Invalidated += OnPlotInvalidated;
      this.pltPlotLibrary.Connection = plotConnection;
      this.editPlotPane.Connection = plotConnection;

      // Plot extension successfully loaded

      initialized = true;

      editPlotPane.Close += OnEditClose;
      pltPlotLibrary.CommandExecuted += OnCommandExecuted;

			// initialized must already be true here, because the handler returns early otherwise.
			// A null argument takes the no-selection branch, which gives the buttons their
			// starting text and permissions.
			pltPlotLibrary.SelectionChanged += HandleLibrarySelectionChanged;
			HandleLibrarySelectionChanged( this, null );

			// Raised only after a successful initialization, on the thread that ran
			// InitializePlot.
			OnPlotExtensionInitialized( new EventArgs() );
		}

    private void PlotFlyInDisposed( object sender, EventArgs e )
    {
      CleanUp();
    }

    /// <summary>
    /// The Invoke moves CleanUp onto the fly-in's GUI thread, since invalidation can arrive from
    /// another thread.
    /// </summary>
    private void OnPlotInvalidated( object sender, EventArgs e )
    {
      // Method can be called from multiple threads if Disconnect is called on AutoCAD shutdown
      if( this.InvokeRequired )
        this.Invoke( new MethodInvoker( () => CleanUp() ) );
      else
        CleanUp();
    }

    #region Plot Library

    /// <summary>
    /// Only a successful edit command switches to the editor; other commands, or an edit that
    /// failed, leave the library pane showing.
    /// </summary>
    private void OnCommandExecuted( object sender, CommandExecutedEventArgs args )
    {
      if( !initialized )
        return;

      if( args.Command is PltEditCommand && args.Command.Succeeded )
      {
        ShowEditPane();
      }
    }


    #region PlotLibrary event handlers

    /// <summary>
    /// Three outcomes: a null argument means no selection; exactly one item sets up the buttons
    /// from its type and permissions; any other count, including zero items, falls through to
    /// batch-plot mode at the end. The text set on sbtnPlotNew here is later read by OnPlotClick to
    /// decide what it does.
    /// </summary>
    private void HandleLibrarySelectionChanged(
      object sender,
      PltSelectionChangedEventArgs<ICollection<IPlotLibraryItem>> e )
    {
      if( !initialized )
        return; // don't do anything if initialization has failed
      
      // Passed by ref to each VerifyPermissions call, so at every point it holds the result of the
      // most recent check.
      PltMinPermissionAttribute permissionInfo = null;

      bool hasSelection = ( e != null );

      if( hasSelection )
      {
        // Selection available

        // Enable all plot controls
        sbtnPlotNew.Enabled = true;
        sbtnPreview.Enabled = true;

        ICollection<IPlotLibraryItem> selection = e.SelectedItems;

        // Check if selection is plot
        if( 1 == selection.Count )
        {
          IPlotLibraryItem item = null;
          // Takes the single element of the collection, which has no index access.
          foreach( IPlotLibraryItem i in selection )
          {
            item = i;
            break;
          }

          // Check data model based permissions
          bool isPlot = item is IPlot;
          bool hasPlotNewPermissions = PltTools.VerifyPermissions( typeof( PltNewPlotFromTemplateCommand ), activePlotConnection, false, ref permissionInfo );

          // Update Batchplot permissions
          if( (item is IPlotLibraryGroup) && !hasPlotNewPermissions )
          {
            sbtnPlotNew.Text = Properties.Resources.ButtonBatchPlot;
            sbtnPlotNew.ShowSplit = false;
          }
          else
          {
            sbtnPlotNew.Text   = ( isPlot || !hasPlotNewPermissions ) ? Properties.Resources.ButtonPlot : Properties.Resources.ButtonPlotNew;
            sbtnPlotNew.ShowSplit = true;
          }

          // Check permissions of plot for preview/edit command
          bool hasEditPermissions = PltTools.VerifyPermissions( typeof( PltEditCommand ), activePlotConnection, false, ref permissionInfo );

          // In preview mode the editing is disabled
          sbtnPreview.ShowSplit = (item is IPlotBase) && ( hasEditPermissions || permissionInfo.SetVisible );

          miEdit.Enabled = hasEditPermissions;
          return;
        }
      }
      else
      {
        // No selection: only creating a new plot is offered
        sbtnPlotNew.Text      = Properties.Resources.ButtonPlotNew;
        sbtnPlotNew.ShowSplit = true;
        sbtnPreview.Enabled = false;
        // Without a selection the button state depends only on new-plot permission; a button
        // without permission stays visible only when the permission attribute says so.
        sbtnPlotNew.Enabled = PltTools.VerifyPermissions( typeof(PltNewPlotFromTemplateCommand), activePlotConnection, false, ref permissionInfo );
        sbtnPlotNew.Visible = sbtnPlotNew.Enabled || permissionInfo.SetVisible;
        return;
      }

      // Disable edit/preview button
      sbtnPlotNew.Text      = Properties.Resources.ButtonBatchPlot;
      sbtnPlotNew.ShowSplit = false;
      sbtnPreview.ShowSplit = false;
      sbtnPlotNew.Enabled = PltTools.VerifyPermissions( typeof(PltBatchPlotCommand), activePlotConnection, false, ref permissionInfo );
      sbtnPlotNew.Visible = sbtnPlotNew.Enabled || permissionInfo.SetVisible;
      sbtnPreview.Enabled = PltTools.VerifyPermissions( typeof(PltPreviewCommand), activePlotConnection, false, ref permissionInfo );
      sbtnPreview.Visible = sbtnPreview.Enabled || permissionInfo.SetVisible;
    }

    #endregion PlotLibrary event handlers

    #endregion Plot Library

    #region Edit Plot

    private void OnEditClose( object sender, EventArgs e )
    {
      ShowPlotPane();
    }

    /// <summary>
    /// Preview and edit both act on the library's current selection through a new command object;
    /// they do nothing until initialization has succeeded.
    /// </summary>
    private void OnPreviewClick( object sender, EventArgs e )
    {
      if( !initialized )
        return; // don't do anything if initialization has failed

      IPltCommand previewCommand = new PltPreviewCommand( pltPlotLibrary );
      previewCommand.Execute();
    }

    private void OnEditClick( object sender, EventArgs e )
    {
      if( !initialized )
        return; // don't do anything if initialization has failed

      IPltCommand editCommand = new PltEditCommand( pltPlotLibrary );
      editCommand.Execute();
    }

    #endregion Edit Plot

    #region Command Registry Entries

    /// <summary>
    /// Called from the plot button.
    /// </summary>
    private void OnPlotClick( object sender, EventArgs e )
    {
      if( !initialized )
        return; // don't do anything if initialization has failed

      // Chooses by comparing the button's current text, set in HandleLibrarySelectionChanged, with
      // the resource strings; any other text, such as Batch Plot, runs a batch plot.
      if( this.sbtnPlotNew.Text == Properties.Resources.ButtonPlotNew )
      {
        ExecutePlotNew();
      }
      else if( sbtnPlotNew.Text == Properties.Resources.ButtonPlot )
      {
        ExecutePlot();
      }
      else
      {
        ExecuteBatchPlot();
      }
    }

    private void OnBatchPlot( object sender, EventArgs e )
    {
      if( !initialized )
        return; // don't do anything if initialization has failed

      ExecuteBatchPlot();
    }

    /// <summary>
    /// Executes the plot operator on the active library entry synchronously.
    ///
    /// The active library entry can be set by calling the PerformSelection() method of the tb dialog.
    /// </summary>
    /// <param name="args"></param>
    public void ExecutePlot( params object[] args )
    {
      // Every TB command goes through ExecuteAsyncCommand, which does nothing before
      // initialization and may postpone the command while an AutoCAD command is running.
      ExecuteAsyncCommand( delegate
      {
        IPltCommand command = new PltPlotCommand( pltPlotLibrary );
        command.Execute();

      }, args );
    }

    /// <summary>
    /// Executes the batch plot operator on the active library entry synchronously.
    ///
    /// The active library entry can be set by calling the PerformSelection() method of the tb dialog.
    /// </summary>
    /// <param name="args"></param>
    public void ExecuteBatchPlot( params object[] args )
    {
      ExecuteAsyncCommand( delegate
      {
        IPltCommand command = new PltBatchPlotCommand( pltPlotLibrary );
        command.Execute();
      }, args );
    }

    /// <summary>
    /// Creates a new plot synchronously.
    ///
    /// The active library entry must be a plot template or a subgroup
    /// </summary>
    /// <param name="args"></param>
    public void ExecutePlotNew( params object[] args )
    {
      ExecuteAsyncCommand( delegate
      {
        // Only the first selected item matters, because every branch breaks. A template or folder
        // creates a plot, a plot is plotted again with no args, and any other type, or an empty
        // selection, does nothing.
        ICollection<IPlotLibraryItem> items = PltPlotLibrary.GetSelectedLibraryItems<IPlotLibraryItem>();
        foreach( IPlotLibraryItem item in items )
        {
          if( item is IPlotTemplate || item is IPlotLibraryGroup )
          {
            IPltCommand command = new PltNewPlotFromTemplateCommand( pltPlotLibrary );
            command.Execute();
            break;
          }
          else if( item is IPlot )
          {
            this.ExecutePlot();
            break;
          }
          break;
        }
      }, args );
    }

    /// <summary>
    /// Creates a new plot template synchronously.
    /// </summary>
    /// <param name="args"></param>
    public void ExecutePlotTemplateNew( params object[] args )
    {
      ExecuteAsyncCommand( delegate
      {
        IPltCommand command = new PltCreateNewPlotTemplateCommand( pltPlotLibrary );
        command.Execute();
      }, args );
    }

    /// <summary>
    /// Imports plot library contents synchronously
    /// </summary>
    /// <param name="args"></param>
    public void ExecutePlotImport( params object[] args )
    {
      ExecuteAsyncCommand( delegate
      {
        IPltCommand command = new PltImportCommand( pltPlotLibrary );
        command.Execute();
      }, args );
    }

    /// <summary>
    /// Exports plot library contents synchronously
    /// </summary>
    /// <param name="args"></param>
    public void ExecutePlotExport( params object[] args )
    {
      ExecuteAsyncCommand( delegate
      {
        IPltCommand command = new PltExportCommand( pltPlotLibrary );
        command.Execute();
      }, args );
    }

    /// <summary>
    /// Runs the command at once unless args is exactly one boolean true and AutoCAD reports a
    /// command in progress. In that case it is queued through the document manager's application
    /// context. For example, {true} during a running command is queued, while {} or {false} runs
    /// immediately.
    /// </summary>
    private void ExecuteAsyncCommand( MethodInvoker targetMethod, params object[] args )
    {
      if( !initialized ) return;

      // The fly-in is activated before the command runs or is queued, so its panes are the ones
      // showing.
      ActivateFlyIn();

      if( (null != args) && (1 == args.Length) && (args[0] is bool) && (bool)args[0] )
      {
        var autocadConnector = PltAutoCadConnector.GetCurrent( pltPlotLibrary.Connection );
        var acadDoc = autocadConnector.ActiveDocument;
        if( ( null != acadDoc ) && !string.IsNullOrEmpty( acadDoc.CommandInProgress ) )
        {
          var dm = AcadApp.DocumentManager;
          ExecuteInApplicationContextCallback executeInApplicationContextCallback = null;
          if( null == executeInApplicationContextCallback )
            executeInApplicationContextCallback = new ExecuteInApplicationContextCallback( param =>
              {
                // Checked again when the queued callback runs, since CleanUp may have happened in
                // the meantime; Invoke then runs the command on the fly-in's thread.
                if( initialized )
                  Invoke( targetMethod );
              } );
          dm.ExecuteInApplicationContext( executeInApplicationContextCallback, null );
          return;
        }
      }

      targetMethod();

      return;
    }

    private void ActivateFlyIn()
    {
      // Switches only when another fly-in is active, so calling it again has no effect.
      if( Application.Documents.Active.Desktop.ActiveSwitchFlyIn != this )
      {
        Application.Documents.Active.Desktop.ActivateSwitchFlyin(this);
      }
    }

    #endregion

    #region CleanUp
    /// <summary>
    /// Undoes what the constructor, OnFlyInInitComplete and InitializePlot set up. The finally
    /// block marks cleanup as done and clears initialized even if a step throws, for example when
    /// no command registry is found.
    /// </summary>
    private void CleanUp()
    {
      if( cleanedUp )
        return;
      try
      {
        Document doc = base.Document;

        if( null != doc )
        {
          currentFlyIns.Remove( doc );
        }
        else
        {
          // With no document to use as a key, the map is searched for entries whose value is this
          // fly-in. After each removal the search starts over with a new enumerator instead of
          // continuing one that was taken before the map changed.
          bool repeat;
          do
          {
            repeat = false;
            var entries = currentFlyIns.GetEnumerator();
            while( entries.MoveNext() )
            {
              var kvPair = entries.Current;
              if( object.ReferenceEquals( kvPair.Value, this ) )
              {
                repeat = true;
                currentFlyIns.Remove( kvPair.Key );
                break;
              }
            }
          } while( repeat );
        }
        bool hasPlotLibrary = ( null != pltPlotLibrary );
        bool hasPlotEdit = ( null != editPlotPane );

        // Check that all internal plot operations are stopped before sending notifications
        PltOperationStack operationStack = PltOperationStack.Instance;
        // Running plot operations are cleared before the events are unhooked and the controls are
        // detached.
        operationStack.ClearRunningOperations();

        if( null != doc )
          doc.Dialogs.DialogInitialized -= OnDialogInitialized;

        base.Application.WorkspaceOpened -= OnWorkspaceOpened;
        base.Application.WorkspaceClosing -= OnWorkspaceClosing;
        base.Application.WorkspaceClose -= OnWorkspaceClose;
        AcadApp.BeginQuit -= AcadApplicationBeginQuit;

        if( hasPlotEdit )
        {
          editPlotPane.Close -= OnEditClose;
        }

        #region Unregisters commands

        Document locDoc = base.Document;
        if( hasPlotLibrary )
        {
          pltPlotLibrary.CommandExecuted -= OnCommandExecuted;
          pltPlotLibrary.SelectionChanged -= HandleLibrarySelectionChanged;
        }
        if( null != locDoc )
        {
          ICommandRegistry commandRegistry = base.Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;

          if (commandRegistry == null)
            throw new InvalidOperationException("No CommandRegistry service found");

          // These names and the document-name key match the registrations in OnFlyInInitComplete;
          // commands are unregistered only when a document is present.
          commandRegistry.Unregister("TBBATCHPLOT", locDoc.Name );
          commandRegistry.Unregister("TBPLOT", locDoc.Name );
          commandRegistry.Unregister("TBPLOTNEW", locDoc.Name );
          commandRegistry.Unregister("TBPLOTTEMPLATENEW", locDoc.Name );
          commandRegistry.Unregister("TBPLOTIMPORT", locDoc.Name );
          commandRegistry.Unregister("TBPLOTEXPORT", locDoc.Name );
        }

        #endregion

        if( null != activePlotConnection )
        {
          activePlotConnection.Invalidated -= OnPlotInvalidated;
          activePlotConnection = null;
        }

        if( hasPlotEdit )
        {
          editPlotPane.Connection = null;
        }
        if( hasPlotLibrary )
        {
          pltPlotLibrary.Connection = null;
        }
        // Setting the instance event fields to null drops every subscriber; the static
        // PlotExtensionInitializing event is left as it is.
        PlotEditorActivated = null;
        PlotLibraryActivated = null;
      }
      finally
      {
        cleanedUp = true;
        initialized = false;
      }
    }
    #endregion

    #endregion Members
  }
}
