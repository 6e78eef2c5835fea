/*
 * Lets callers prompt the AutoCAD user for a number or a string, and check whether the drawing
 * holds layers for a given connection. Each prompt first looks up the map interface lazily through
 * the application's services. It then wraps its work in a delegate that MarshalCall runs on the
 * thread that created the hidden control, and it waits for the delegate so the captured result is
 * set on return. Inside the delegate the active document is locked and the map interface is
 * checked for access. The editor's answer is then converted into the map prompt result types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.MapEditorService;
using Autodesk.Map.IM.Map.MapServices.MapInterfaceService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.Properties;
using Autodesk.Map.IM.Services;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.MapConnector.MapEditorService {
  public class AutoCADEditorService : IMapEditorService {
    private readonly Autodesk.Map.IM.Forms.Application application;
    /// <summary>
    /// Cached after the first successful lookup in MapInterface; while it is null, each access
    /// repeats the service lookup.
    /// </summary>
    private MapGWSInterface mapInterface;
    /// <summary>
    /// Built in the constructor, so its thread is the one MarshalCall sends prompts to.
    /// </summary>
    private readonly System.Windows.Forms.Control control;

    public AutoCADEditorService([JetBrains.Annotations.NotNull] Autodesk.Map.IM.Forms.Application application) {
      if (null == application) {
        throw new ArgumentNullException("application");
      }

      this.application = application;

      control = new System.Windows.Forms.Control();
      // Forces the window handle to exist now, on this thread; InvokeRequired and Invoke depend on
      // that handle to route calls back here.
      control.CreateControl();
    }

    protected MapGWSInterface MapInterface {
      get {
        if (null == mapInterface) {
          // A missing service, or an interface that is not a MapGWSInterface, leaves the result
          // null. GetNumber and GetString then return Unknown, and HasTopobaseLayers returns
          // false.
          IMapInterfaceService mapInterfaceService = application.Services.GetService<IMapInterfaceService>();
          if (null != mapInterfaceService) {
            mapInterface = mapInterfaceService.MapInterface as MapGWSInterface;
          }
        }
        return mapInterface;
      }
    }

    public MapPromptDoubleResult GetNumber(MapPromptDoubleOptions doubleOptions) {
      if (null == MapInterface) {
        return new MapPromptDoubleResult(MapPromptStatus.Unknown);
      }

      // Captured by the delegate below and assigned on each of its return paths.
      MapPromptDoubleResult doubleResult = null;

      MethodInvoker delegateToCall = delegate {
        Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
        // Having no active drawing is reported the same way as a user cancel.
        if (doc == null) {
          doubleResult = new MapPromptDoubleResult(MapPromptStatus.Cancel);
          return;
        }

        // Set focus so that lock document also works in standloaded autocad
        MapInterface.SetFocus();

        // The lock is held only while prompting; the using block releases it on every exit,
        // including the early return for a blocked interface.
        using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false)) {
          Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

          if (!MapInterface.IsAccessible) {
            MapInterface.ShowIsBlockedMessage();
            doubleResult = new MapPromptDoubleResult(MapPromptStatus.BlockedInErrorStatus);
            return;
          }

          // The leading newline puts the prompt on a fresh command line.
          Autodesk.AutoCAD.EditorInput.PromptDoubleOptions promptOptions = new PromptDoubleOptions("\n" + doubleOptions.PromptMessage);
          // Only a supplied default is copied: null leaves the options untouched, while 2.5
          // becomes the prompt's default.
          if (doubleOptions.DefaultValue != null) {
            promptOptions.DefaultValue = (double)doubleOptions.DefaultValue;
          }

          PromptDoubleResult editorResult = ed.GetDouble(promptOptions);

          // The value is passed only on OK; for example, Cancel yields that status with a null
          // value, so callers must check Status first.
          doubleResult = new MapPromptDoubleResult(editorResult.Status, (editorResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK) ? (double?)editorResult.Value : null);
        }
      };

      // Marshalling waits for the delegate to finish, so the result is set at return.
      MarshalCall(delegateToCall);

      return doubleResult;
    }

    public MapPromptStringResult GetString(MapPromptStringOptions stringOptions) {
      if (null == MapInterface) {
        return new MapPromptStringResult(MapPromptStatus.Unknown);
      }

      MapPromptStringResult stringResult = null;

      MethodInvoker delegateToCall = delegate {
        Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) {
          stringResult = new MapPromptStringResult(MapPromptStatus.Cancel);
          return;
        }

        // Set focus so that lock document also works in standloaded autocad
        MapInterface.SetFocus();

        using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false)) {
          Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

          if (!MapInterface.IsAccessible) {
            MapInterface.ShowIsBlockedMessage();
            stringResult = new MapPromptStringResult(MapPromptStatus.BlockedInErrorStatus);
            return;
          }

          PromptStringOptions promptOptions = new PromptStringOptions("\n" + stringOptions.PromptMessage) {
            AllowSpaces = stringOptions.AllowSpaces
          };

          PromptResult editorResult = ed.GetString(promptOptions);

          // StringResult is passed whatever the status, unlike GetNumber, which drops the value
          // when the status is not OK.
          stringResult = new MapPromptStringResult(editorResult.Status, editorResult.StringResult);
        }
      };

      MarshalCall(delegateToCall);

      return stringResult;
    }


    public bool HasTopobaseLayers(TBConnection tbConnection) {
      // Without a working database there is no drawing to hold layers, so the answer is false.
      var workingDatabase = HostApplicationServices.WorkingDatabase;
      if (null == workingDatabase) {
        return false;
      }
      if (null == MapInterface) {
        return false;
      }
      var gwsInterface = MapInterface.NativeInterface;

      var display = MapInterface.GraphicsGenerator;
      var documentManager = display.DocumentManager;
      // The cheap check comes first: if the display model already has associated documents, the
      // native query is skipped.
      bool hasTopobaseLayers = display.DisplayModel != null && documentManager.GetAssociatedDocuments(display.DisplayModel).Count > 0;

      if (hasTopobaseLayers) {
        return true;
      }

      // The native interface is needed only for the fallback query below.
      if (null == gwsInterface) {
        return false;
      }

      var tbConnections = new List<GwsDataStoreConnection>();
      // The native call takes a list, so the single connection is wrapped in a one-element list.
      tbConnections.Add(new GwsDataStoreConnection(tbConnection));

      try {
        return gwsInterface.HasTopobaseLayers(tbConnections);
      }catch (GwsFeatureSourceNotFoundForLayerException ex) {
        // A layer with no feature source is reported on the command line and counted as no layers,
        // instead of letting the exception escape; a null message becomes empty.
        string message = String.IsNullOrEmpty(ex.Message) ? "" : ex.Message;
        string resMessage = String.Format(CultureInfo.InvariantCulture, Resources.msgNoFeatureSourceFoundForLayer, message);
        MapInterface.WriteMessage(resMessage, true);
        return false;
      }   
    }

    /// <summary>
    /// Method to execute certain commands on the correct thread.
    /// </summary>
    /// <param name="delegateToCall">Delegate to execute.</param>
    private void MarshalCall(MethodInvoker delegateToCall) {
      // Invoke is synchronous and waits for the delegate to finish.
      if (control.InvokeRequired) {
        // Invoke blocks until the delegate has run on the control's thread, so the caller's
        // captured result is ready afterwards.
        control.Invoke(delegateToCall);
      } else {
        // The call is already on the control's thread, so the delegate runs directly.
        delegateToCall.Invoke();
      }
    }

    /// <summary>
    ///   Checks whether the passed in service offers any invalid member conditions.
    /// </summary>
    /// <param name = "service">the service to evaluate</param>
    /// <returns>true if service can cooperate with mapconnector components</returns>
    /// <remarks>add intermediate interfaces as they might be present during native inits</remarks>
    public bool IsCompatible(IService service) {
      IMapInterfaceService mapInterfaceService = service as IMapInterfaceService;
      // Any other kind of service is compatible. A map interface service is compatible only when
      // its interface is a MapGWSInterface, the type the MapInterface property casts to; a null
      // interface therefore fails.
      return null == mapInterfaceService || mapInterfaceService.MapInterface is MapGWSInterface;
    }

    /// <summary>
    /// Left empty; the map interface service is fetched lazily on first use instead.
    /// </summary>
    public void RegisterRequiredServices() {
    }

    public void Dispose() {
    }
  }
}
