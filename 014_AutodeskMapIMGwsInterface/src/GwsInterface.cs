/*
 * Wraps one AutoCAD drawing database and serves as the hub for feature highlighting, selection,
 * regeneration and data-store settings. Layer source, coordinate system and regeneration events
 * each keep their subscribers in a public delegate field; internal Fire* helpers build the event
 * args and pass them to the matching raise_ method. Highlight, unhighlight, bounding-cube and
 * feature-info requests all go through AccessFeature with a HighlightMode, and GetBounds merges
 * the bounds from any GwsFeatureInfo list that AccessFeature filled. Interactive selection holds a
 * GwsSelectionLock on the MDI active document and records the cursor point with a point-monitor
 * handler while the prompt is open. The historical-view and show-deleted settings run a PL/SQL
 * block on every FDO connection from GetFdoConnections and dispose those connections in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.GwsInterface {

  /// <summary>
  /// The main object of the interface.
  /// </summary>
  [GwsGuidClass("D8DA6351-0A74-43d2-9FC5-7959E052E332")]
  public partial class GwsInterface : IDisposable {
    /// <summary>
    /// Lets internal callers choose whether CtorInit attaches the reactor. The U1 attribute
    /// marshals the flag as a single byte.
    /// </summary>
    internal GwsInterface(Autodesk.AutoCAD.DatabaseServices.Database database, [MarshalAs(UnmanagedType.U1)] bool attachReactor) {
      CtorInit(database, attachReactor);
    }

    /// <summary>
    /// The public constructor always passes true, so every instance created from outside gets the
    /// reactor attached.
    /// </summary>
    public GwsInterface(Autodesk.AutoCAD.DatabaseServices.Database database) {
      CtorInit(database, true);
    }

    /// <summary>
    /// Generates an event notifying about the addition of a layer source.
    /// </summary>
    public event GwsLayerSourceEventHandler LayerSourceAdded {
      add {
        // Delegate.Combine appends the handler to the invocation list, so a handler added twice
        // also runs twice per raise.
        layerSourceAddedHandler = (GwsLayerSourceEventHandler)Delegate.Combine(layerSourceAddedHandler, value);
      }
      remove {
        // Delegate.Remove takes out only the last matching occurrence. Removing a handler that was
        // never added leaves the list as it was.
        layerSourceAddedHandler = (GwsLayerSourceEventHandler)Delegate.Remove(layerSourceAddedHandler, value);
      }
    }

    /// <summary>
    /// The delegate to raise a LayerSourceAdded event.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void raise_LayerSourceAdded(object sender, GwsLayerSourceEventArgs e) {
      // The field is null when no handler is subscribed. Handlers run synchronously on the
      // caller's thread in subscription order, and an exception from one handler stops the
      // handlers after it.
      if (layerSourceAddedHandler != (GwsLayerSourceEventHandler) null)
        layerSourceAddedHandler(sender, e);
    }

    /// <summary>
    /// Generates an event notifying about the modification of a layer source.
    /// </summary>
    public event GwsLayerSourceEventHandler LayerSourceModified {
      add {
        layerSourceModifiedHandler = (GwsLayerSourceEventHandler)Delegate.Combine(layerSourceModifiedHandler, value);
      }
      remove {
        layerSourceModifiedHandler = (GwsLayerSourceEventHandler)Delegate.Remove(layerSourceModifiedHandler, value);
      }
    }

    /// <summary>
    /// The delegate to raise a LayerSourceModified event.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void raise_LayerSourceModified(object sender, GwsLayerSourceEventArgs e) {
      if (layerSourceModifiedHandler != (GwsLayerSourceEventHandler) null)
        layerSourceModifiedHandler(sender, e);
    }

    /// <summary>
    /// Generates an event notifying about the change of the destination cs.
    /// </summary>
    public event GwsDestinationCsChangedEventHandler DestinationCsChanged {
      add {
        destinationCsChangedHandler = (GwsDestinationCsChangedEventHandler)Delegate.Combine(destinationCsChangedHandler, value);
      }
      remove {
        destinationCsChangedHandler = (GwsDestinationCsChangedEventHandler)Delegate.Remove(destinationCsChangedHandler, value);
      }
    }

    /// <summary>
    /// The delegate to raise a DestinationCsChanged event.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void raise_DestinationCsChanged(object sender, GwsDestinationCsChangedEventArgs e) {
      if (destinationCsChangedHandler != (GwsDestinationCsChangedEventHandler) null)
        destinationCsChangedHandler(sender, e);
    }

    /// <summary>
    /// Generates an event notifying that features need to be regenerated.
    /// </summary>
    public event GwsReneratingFeaturesEventHandler GwsRegeneratingFeatures {
      add {
        regeneratingFeaturesEventHandler = (GwsReneratingFeaturesEventHandler)Delegate.Combine(regeneratingFeaturesEventHandler, value);
      }
      remove {
        regeneratingFeaturesEventHandler = (GwsReneratingFeaturesEventHandler)Delegate.Remove(regeneratingFeaturesEventHandler, value);
      }
    }

    /// <summary>
    /// The delegate to raise a GwsRegeneratingFeatures event.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void raise_GwsRegeneratingFeatures(object sender, GwsRegeneratingFeaturesEventArgs e) {
      if (regeneratingFeaturesEventHandler != (GwsReneratingFeaturesEventHandler) null)
        regeneratingFeaturesEventHandler(sender, e);
    }

    /// <summary>
    /// Generates an event notifying about the refresh of a layer source.
    /// </summary>
    public event GwsLayerSourceEventHandler LayerSourceRefresh {
      add {
        layerSourceRefreshHandler = (GwsLayerSourceEventHandler)Delegate.Combine(layerSourceRefreshHandler, value);
      }
      remove {
        layerSourceRefreshHandler = (GwsLayerSourceEventHandler)Delegate.Remove(layerSourceRefreshHandler, value);
      }
    }

    /// <summary>
    /// The delegate to raise a LayerSourceRefresh event.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void raise_LayerSourceRefresh(object sender, GwsLayerSourceEventArgs e) {
      if (layerSourceRefreshHandler != (GwsLayerSourceEventHandler) null)
        layerSourceRefreshHandler(sender, e);
    }

    /// <summary>
    /// Enables or disables the selection highlight of GwsInterface.
    /// </summary>
    [Autodesk.AutoCAD.Runtime.CommandMethodAttribute("ToggleSelectionHighlight")]
    public static void ToggleSelectionHighlight() {
      // Flips the process-wide static flag. Because the flag is static, the change affects every
      // GwsInterface instance, not only the one for the current drawing.
      if (EnableSelectionHighlight) {
        EnableSelectionHighlight = false;
      } else {
        EnableSelectionHighlight = true;
      }
    }

    /// <summary>
    /// If equals true, the Write(string message) method performs the write output to the command prompt.
    /// </summary>
    public bool Verbose {
      get {
        return verbose;
      }
      set {
        verbose = value;
      }
    }

    /// <summary>
    /// Defines when the GWS highlight function should be enabled or disabled.
    /// </summary>
    public static bool EnableSelectionHighlight {
      get {
        return enableSelectionHighlight;
      }
      set {
        enableSelectionHighlight = value;
      }
    }
    

    /// <summary>
    /// AccessFeature receives one of these modes. HighlightFeatures passes Highlight,
    /// UnHighlightFeatures passes UnHighlight, and GetBoundingCube and FeatureInfo pass None so
    /// that feature info is only read.
    /// </summary>
    private enum HighlightMode {
      Highlight = 0x00,
      UnHighlight = 0x01,
      None = 0x02
    }


    /// <summary>
    /// Wraps the layer source name in event args and raises the event with this instance as the
    /// sender. Nothing happens if no handler is subscribed.
    /// </summary>
    internal void FireLayerSourceAdded(string layerSourceName) {
      GwsLayerSourceEventArgs e = new GwsLayerSourceEventArgs(layerSourceName);
      raise_LayerSourceAdded(this, e);
    }

    internal void FireLayerSourceModified(string layerSourceName) {
      GwsLayerSourceEventArgs e = new GwsLayerSourceEventArgs(layerSourceName);
      raise_LayerSourceModified(this, e);
    }

    /// <summary>
    /// Carries both the old and the new coordinate system strings, so handlers can tell what the
    /// destination system changed from.
    /// </summary>
    internal void FireDestinationCsChanged(string oldCs, string newCs) {
      GwsDestinationCsChangedEventArgs e = new GwsDestinationCsChangedEventArgs(oldCs, newCs);
      raise_DestinationCsChanged(this, e);
    }

    internal void FireRegeneratingFeatures(GwsDataStoreConnection dataStoreConnection, ICollection<long> fids) {
      GwsRegeneratingFeaturesEventArgs e = new GwsRegeneratingFeaturesEventArgs(dataStoreConnection, fids);
      raise_GwsRegeneratingFeatures(this, e);
    }

    /// <summary>
    /// Wraps the native byte array pointer in an IntPtr and hands it to the TopobaseFdo converter
    /// from the factory singleton. The pointer must stay valid for the whole call. The cast throws
    /// InvalidCastException if the converter returns something that is not a Geometry.
    /// </summary>
    internal unsafe Autodesk.Map.IM.Graphic.Geometry ConvertTopobaseGeometry(NativeByteArray* byteArray) {
      GeometryConverter.API.IConverter converter = GeometryConverter.Factory.GeometryConverterFactory.Instance.GetConverter(GeometryConverter.Factory.GeometryConverterFactory.ConverterType.TopobaseFdo);
      IntPtr arg = new IntPtr((void*)byteArray);

      return (Autodesk.Map.IM.Graphic.Geometry)converter.ConvertFrom(arg);
    }

    internal void WriteWarning(string warning) {
      // Adds the localized "GwsInterfaceWarning" resource text in front of the warning, then
      // writes the result through WriteMessage.
      WriteMessage(Autodesk.Map.IM.GwsInterface.UIRes.ResourceMgr.Instance.GetString("GwsInterfaceWarning") + warning);
    }

    internal void WriteMessage(string message) {
      string newline;
      // The message is written only when a document is active; with no MDI active document it is
      // dropped without error. A newline on each side makes the message start and end on its own
      // line in the command window.
      Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      if (document != null) {
        newline = "\n";
        document.Editor.WriteMessage(newline + message + newline);
      }
    }

    /// <summary>
    /// Adds up the subentity counts of all selected objects. Objects that are null or have no
    /// subentity array count as zero. For example, three objects with 2 subentities, none, and 4
    /// subentities give 6. An empty selection set skips the loop and returns 0.
    /// </summary>
    internal int ReadCountSelectionSet(Autodesk.AutoCAD.EditorInput.SelectionSet selectionSet) {
      int result = 0;
      int i;
      if (0 < selectionSet.Count) {
        // This loop behaves like a plain for loop over 0..Count-1. The index is advanced and
        // checked against Count at the end of each pass.
        for (i = 0; ; ) {
          Autodesk.AutoCAD.EditorInput.SelectedObject selectedObject = selectionSet[i];
          if (selectedObject != null && selectedObject.GetSubentities() != null) {
            result += selectedObject.GetSubentities().Length;
          }

          i = (i + 1);
          if (i >= selectionSet.Count)
            break;
        }
      }

      return result;
    }

    /// <summary>
    /// Highlights given features.
    /// </summary>
    /// <param name="dataStoreConnection">The data store connection.</param>
    /// <param name="featureClassName">The name of the feature class.</param>
    /// <param name="fids">The list of selected FeatureIDs.</param>
    /// <param name="report">The report for progress output.</param>
    /// <param name="boundingCube">The bounding cube of the highlighted object.</param>
    public void HighlightFeatures(GwsDataStoreConnection dataStoreConnection, string featureClassName, ICollection<long> fids,
                                   IGwsReport report, out Autodesk.Map.IM.Graphic.BoundingCube boundingCube) {
      // Both argument checks run before any feature access, so a bad call does not change any
      // highlighting.
      if (null == dataStoreConnection) {
        throw new ArgumentNullException("dataStoreConnection");
      }

      if (null == fids) {
        throw new ArgumentNullException("fids");
      }

      // get bounding cube for autocad
      List<GwsFeatureInfo> featureInfos = new List<GwsFeatureInfo>();
      // In Highlight mode, AccessFeature highlights the features, adds their infos to featureInfos
      // for the bounds step, and reports progress to report.
      AccessFeature(dataStoreConnection, fids, featureClassName, featureInfos, HighlightMode.Highlight, report);
      // boundingCube is null when no collected info carries AutoCAD geometry, including when fids
      // is empty.
      boundingCube = GetBounds(featureInfos);
    }

    /// <summary>
    /// Highlights given features.
    /// </summary>
    /// <param name="dataStoreConnection">The data store connection.</param>
    /// <param name="featureClassName">The name of the feature class.</param>
    /// <param name="fids">The list of selected FeatureIDs.</param>
    /// <param name="report">The report.</param>
    public void HighlightFeatures(GwsDataStoreConnection dataStoreConnection, string featureClassName, ICollection<long> fids, IGwsReport report) {
      if (null == dataStoreConnection) {
        throw new ArgumentNullException("dataStoreConnection");
      }

      if (null == fids) {
        throw new ArgumentNullException("fids");
      }

      // This overload passes null for both the info list and the report, so it only highlights: it
      // collects no infos, computes no bounds and reports no progress.
      AccessFeature(dataStoreConnection, fids, featureClassName, null, HighlightMode.Highlight, null);
    }

    /// <summary>
    /// Gets the bounding cube of the given features.
    /// </summary>
    /// <param name="dataStoreConnection">The data store connection.</param>
    /// <param name="featureClassName">The name of the feature class.</param>
    /// <param name="fids">The list of selected FeatureIDs.</param>
    /// <returns></returns>
    public Autodesk.Map.IM.Graphic.BoundingCube GetBoundingCube(GwsDataStoreConnection dataStoreConnection, string featureClassName, ICollection<long> fids) {
      List<GwsFeatureInfo> featureInfos = new List<GwsFeatureInfo>();
      // HighlightMode.None only collects the infos, so computing bounds leaves the highlight state
      // unchanged. This method does not check its arguments for null.
      AccessFeature(dataStoreConnection, fids, featureClassName, featureInfos, HighlightMode.None, null);
      return GetBounds(featureInfos);
    }

    /// <summary>
    /// Unhighlights the given features.
    /// </summary>
    /// <param name="dataStoreConnection">The data store connection.</param>
    /// <param name="fids">The list of selected FeatureIDs.</param>
    public void UnHighlightFeatures(GwsDataStoreConnection dataStoreConnection, ICollection<long> fids) {
      if (null == dataStoreConnection) {
        throw new ArgumentNullException("dataStoreConnection");
      }

      if (null == fids) {
        throw new ArgumentNullException("fids");
      }

      // The feature class name is passed as null, so unhighlighting is driven by the connection
      // and the FIDs alone.
      AccessFeature(dataStoreConnection, fids, null, null,
        HighlightMode.UnHighlight, null);
    }

    /// <summary>
    /// Regenerates the given features.
    /// </summary>
    /// <param name="dataStoreConnection">The data store connection.</param>
    /// <param name="featureClass">The feature class.</param>
    /// <param name="fids">The list of FIDs.</param>
    /// <param name="report">The report for progress output.</param>
    public void RegenerateFeatures(GwsDataStoreConnection dataStoreConnection, Autodesk.Map.IM.Data.FeatureClass featureClass,
                                    ICollection<long> fids, IGwsReport report) {
      // With no feature class, the call goes to the string overload with a null class name.
      // Otherwise the feature source, FDO schema and class name are taken from the class and
      // passed to the six-argument overload.
      if (null == featureClass) {
        RegenerateFeatures(dataStoreConnection, null as string, fids, report);
      } else {
        // The cast throws InvalidCastException if the feature class connection is not an
        // Autodesk.Map.IM.Data.Provider.Connection.
        string featureSource = ((Autodesk.Map.IM.Data.Provider.Connection)(featureClass.Connection)).FeatureSource;
        string fdoSchema = Autodesk.Map.IM.Data.Provider.FDO.ProviderSpecifics.FdoProviderSpecificsFactory.GetInstance(featureClass.Connection).GetFdoSchemaName(featureClass);
        RegenerateFeatures(dataStoreConnection, featureSource, fdoSchema, featureClass.Name, fids, report);
      }
    }

    /// <summary>
    /// Gets details about the given features.
    /// </summary>
    /// <param name="featureClass">The feature class.</param>
    /// <param name="fids">The list of FIDs.</param>
    public IList<GwsFeatureInfo> FeatureInfo(Autodesk.Map.IM.Data.FeatureClass featureClass, ICollection<long> fids) {
      // The data store connection is built from the feature class's own connection, so a null
      // featureClass fails here with a NullReferenceException.
      List<GwsFeatureInfo> featureInfos = new List<GwsFeatureInfo>();

      GwsDataStoreConnection dataStoreConnection = new GwsDataStoreConnection(featureClass.Connection);

      Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      if (null == document) {
        throw new GwsInterfaceException("Document null (MdiActiveDocument)");
      }

      GwsSelectionLock selectionLock = new GwsSelectionLock(document);
      // If another selection already holds the lock, the user gets a message and the method
      // returns an empty list instead of throwing.
      if (!selectionLock.Lock()) {
        WriteMessage(Autodesk.Map.IM.GwsInterface.UIRes.ResourceMgr.Instance.GetString("SelectionAlreadyInProgress"));
        return featureInfos;
      }

      try {
        AccessFeature(dataStoreConnection, fids, featureClass.Name, featureInfos, HighlightMode.None, null);
        IList<GwsFeatureInfo> result = featureInfos;
        return result;
      } finally {
        // The lock is released in finally, so an exception from AccessFeature does not leave later
        // selections blocked.
        selectionLock.Release();
      }
    }

    /// <summary>
    /// Returns the infos of the features currently selected in the drawing.
    /// </summary>
    /// <returns>A list of all selected features.</returns>
    public GwsFeatureInfoSelectionResult FeatureInfo() {
      // Calls the four-argument overload with an empty prompt and true as its last flag. The other
      // FeatureInfo overloads pass false in that position.
      return FeatureInfo("", false, false, true);
    }

    /// <summary>
    /// Lets the user select features in the drawing and returns their infos.
    /// </summary>
    /// <param name="prompt">The prompt for the selection dialog.</param>
    /// <param name="onlyOne">If true only one object can be selected.</param>
    /// <param name="selectOnlyTopobaseFeatures">If true only Topobase features can be selected.</param>
    /// <returns>A list of all selected features.</returns>
    public GwsFeatureInfoSelectionResult FeatureInfo(string prompt, bool onlyOne, bool selectOnlyTopobaseFeatures) {
      // selectOnlyTopobaseFeatures is forwarded, and the last flag is false.
      return FeatureInfo(prompt, onlyOne, selectOnlyTopobaseFeatures, false);
    }

    /// <summary>
    /// Lets the user select features in the drawing and returns their infos.
    /// </summary>
    /// <param name="prompt">The prompt for the selection dialog.</param>
    /// <param name="onlyOne">If true only one object can be selected.</param>
    /// <returns>A list of all selected features.</returns>
    public GwsFeatureInfoSelectionResult FeatureInfo(string prompt, bool onlyOne) {
      // Neither filtering nor the last flag is enabled; only the prompt and the single-object
      // choice are passed on.
      return FeatureInfo(prompt, onlyOne, false, false);
    }

    /// <summary>
    /// Runs the historical-view PL/SQL block once on every FDO connection of the data store, using
    /// that connection's own DataStore property as the schema prefix.
    /// </summary>
    public void SetHistoricalView(GwsDataStoreConnection dataStoreConnection, string historicalDate) {
      IList<OSGeo.FDO.Connections.IConnection> connections = GetFdoConnections(dataStoreConnection);
      OSGeo.FDO.Commands.SQL.ISQLCommand sqlCommand = null;

      try {
        foreach (OSGeo.FDO.Connections.IConnection connection in connections) {
          // If any connection lacks SQL command support, this throws before that connection's
          // statement runs. Statements already run on earlier connections stay applied, and the
          // finally block still disposes every connection.
          if (!(SupportsCommand(connection, (int)OSGeo.FDO.Commands.CommandType.SQLCommand))) {
            throw new GwsInterfaceException("Topobase FDO provider does not support sql command api");
          }

          sqlCommand = (OSGeo.FDO.Commands.SQL.ISQLCommand)connection.CreateCommand(OSGeo.FDO.Commands.CommandType.SQLCommand);
          using (sqlCommand) {
            string dataStore = GetConnectionProperty(connection, "DataStore");
            // Doubling single quotes keeps the date inside the SQL string literal; for example,
            // the input a'b becomes a''b. A null date formats as an empty string, so the block
            // receives ''.
            string escapedDate = (null == historicalDate ? null : historicalDate.Replace("'", "''"));
            string sqlStatement = string.Format("BEGIN {0}.JOB3.SETHISTORICALVIEW('{1}'); END;", dataStore, escapedDate);
            sqlCommand.SQLStatement = sqlStatement;
            sqlCommand.ExecuteNonQuery();
          }
        }
      } finally {
        // Disposes every connection from GetFdoConnections, whether or not a statement failed.
        DisposeConnections(connections);
      }
    }

    /// <summary>
    /// Checks if there is a Topobase layer present.
    /// </summary>
    /// <param name="dataStores">The data stores to check.</param>
    /// <param name="requiresConnected">Only check connected layers.</param>
    /// <returns></returns>
    public bool HasTopobaseLayers(IEnumerable<GwsDataStoreConnection> dataStores, bool requiresConnected) {
      // A null sequence is rejected here. TopobaseLayerExists reaches CheckForTopobaseLayers with
      // null directly and does not go through this check.
      if (null == dataStores) {
        throw new ArgumentException("dataStores");
      }

      return CheckForTopobaseLayers(dataStores, requiresConnected);
    }

    /// <summary>
    /// Checks if there is a Topobase layer present.
    /// </summary>
    /// <param name="dataStores">The data stores to check.</param>
    /// <returns></returns>
    public bool HasTopobaseLayers(IEnumerable<GwsDataStoreConnection> dataStores) {
      if (null == dataStores) {
        throw new ArgumentException("dataStores");
      }

      return CheckForTopobaseLayers(dataStores, false);
    }

    /// <summary>
    /// Runs the same per-connection PL/SQL pattern as SetHistoricalView, but calls setShowDeleted
    /// with the flag written as 1 or 0.
    /// </summary>
    public void SetShowDeletedFeatures(GwsDataStoreConnection dataStoreConnection, bool show) {
      IList<OSGeo.FDO.Connections.IConnection> connections = GetFdoConnections(dataStoreConnection);
      OSGeo.FDO.Commands.SQL.ISQLCommand sqlCommand = null;

      try {
        foreach (OSGeo.FDO.Connections.IConnection connection in connections) {
          if (!(SupportsCommand(connection, (int)OSGeo.FDO.Commands.CommandType.SQLCommand))) {
            throw new GwsInterfaceException("Topobase FDO provider does not support sql command api");
          }

          sqlCommand = (OSGeo.FDO.Commands.SQL.ISQLCommand)connection.CreateCommand(OSGeo.FDO.Commands.CommandType.SQLCommand);
          using (sqlCommand) {
            string dataStore = GetConnectionProperty(connection, "DataStore");
            // The flag is written as an integer literal, 1 for true and 0 for false, inside the
            // PL/SQL call.
            int booleanValue = (show ? 1 : 0);
            string sqlStatement = string.Format("BEGIN {0}.JOB3.setShowDeleted({1}); END;", dataStore, booleanValue);
            sqlCommand.SQLStatement = sqlStatement;
            sqlCommand.ExecuteNonQuery();
          }
        }
      } finally {
        DisposeConnections(connections);
      }
    }

    /// <summary>
    /// Returns the stored native pointer as it is, which may be null. GetFeatureSourceManager
    /// checks it for null, but callers of this method must do their own check.
    /// </summary>
    private unsafe AcDbDatabase* GetAcDbDatabase() {
      return _pAcDbDatabase;
    }

    /// <summary>
    /// Turns both a null database and a failed manager lookup into a GwsInterfaceException, so a
    /// non-null pointer is always returned.
    /// </summary>
    private unsafe AcMapFeatureSourceManager* GetFeatureSourceManager() {
      AcDbDatabase* database = _pAcDbDatabase;
      if (database == null) {
        throw new GwsInterfaceException("AutoCAD database is null");
      }

      AcMapFeatureSourceManager* manager = Module1.GetFeatureSourceManager(database);
      if (manager == null) {
        throw new GwsInterfaceException("Get feature source manager failed");
      }

      return manager;
    }

    internal void FireLayerSourceRefresh(string layerSourceName) {
      GwsLayerSourceEventArgs e = new GwsLayerSourceEventArgs(layerSourceName);
      raise_LayerSourceRefresh(this, e);
    }

    /// <summary>
    /// Runs a selection in the editor of the drawing this instance wraps and turns the result into
    /// feature infos. The whole run is serialized through GwsSelectionLock. The cursor point is
    /// kept only in single-object mode.
    /// </summary>
    private unsafe GwsAutoCadFeatureInfoSelectionResult Select(string prompt, bool onlyOne, bool selectOnlyTopobaseFeatures,
                                 bool selectImplied) {
      GwsSelectionLock selectionLock = null;

      Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      if (null == document) {
        throw new GwsInterfaceException("Document null (MdiActiveDocument)");
      }

      // Only the active document's editor can prompt, so calling this on an instance whose drawing
      // is not active throws.
      if (document.Database != _database) {
        throw new GwsInterfaceException("This GwsInterface's drawing is currently " +
            "not active; [GwsInterface::Select] can only be called on the MDI active document");
      }

      selectionLock = new GwsSelectionLock(document);
      try {
        if (!selectionLock.Lock()) {
          WriteMessage(Autodesk.Map.IM.GwsInterface.UIRes.ResourceMgr.Instance.GetString("SelectionAlreadyInProgress"));
          // If the lock is busy, the method shows a message and returns a Cancel result with no
          // infos. The finally block still disposes the lock.
          return new GwsAutoCadFeatureInfoSelectionResult(Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel, null);
        }

        Autodesk.AutoCAD.EditorInput.Editor editor = document.Editor;

        Autodesk.AutoCAD.EditorInput.PromptSelectionResult selectionResult = null;
        // Clearing the point stops a point left over from an earlier selection from being used
        // with this one.
        _lastSelectionPoint = null;
        if (selectImplied) {
          // Implied selection reads the objects already picked in the drawing, so no prompt is
          // shown and no point monitor is attached.
          selectionResult = editor.SelectImplied();
        } else {
          Autodesk.AutoCAD.EditorInput.PromptSelectionOptions selectOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
          selectOptions.MessageForAdding = prompt;
          selectOptions.SingleOnly = onlyOne;
          selectOptions.PrepareOptionalDetails = true;

          // The handler is attached only while GetSelection runs. It keeps _lastSelectionPoint
          // updated as the cursor moves.
          editor.PointMonitor += new Autodesk.AutoCAD.EditorInput.PointMonitorEventHandler(EditorPointMonitorEventHandler);

          try {
            IntPtr intWindowHandle;

            // The filter wraps a Start (entity type) code in <or and or> operators, so only
            // entities of the listed map feature types can be picked.
            if (selectOnlyTopobaseFeatures) {
              Autodesk.AutoCAD.DatabaseServices.TypedValue[] values = new Autodesk.AutoCAD.DatabaseServices.TypedValue[3];
              values[0] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<or");
              values[1] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "MAPBULKFEATURE,MAPLINESTRING,MAPPOLYGON,MAPMULTIPOINT,MAPMULTILINESTRING,MAPMULTIPOLYGON,MAPPOLYLINEFEATURE,MAPPOLYGONASPOLYLINEFEATURE,MAPPOINTFEATURE");
              values[2] = new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "or>");
              Autodesk.AutoCAD.EditorInput.SelectionFilter filter = new Autodesk.AutoCAD.EditorInput.SelectionFilter(values);

              // bring autocad to focus before displaying the selection dialog
              intWindowHandle = editor.Document.Window.Handle;
              // Moves focus to the drawing window so that the selection prompt receives input.
              Module1.SetFocus((HWND__*)intWindowHandle.ToPointer());
              selectionResult = editor.GetSelection(selectOptions, filter);
            } else {
              // Unlike the filtered path, the unfiltered selection does not prepare optional
              // details.
              selectOptions.PrepareOptionalDetails = false;
              // bring autocad to focus before displaying the selection dialog
              intWindowHandle = editor.Document.Window.Handle;
              Module1.SetFocus((HWND__*)intWindowHandle.ToPointer());
              selectionResult = editor.GetSelection(selectOptions);
            }

          } finally {
            // A new delegate instance detaches the handler because delegate equality compares
            // target and method. Doing this in finally keeps the handler from staying attached
            // after a cancel or an exception.
            editor.PointMonitor -= new Autodesk.AutoCAD.EditorInput.PointMonitorEventHandler(EditorPointMonitorEventHandler);
          }
        }

        // Any status other than OK returns no infos. An Error status with no selection value is
        // reported as OK, so the caller sees an empty result instead of a failure.
        if (Autodesk.AutoCAD.EditorInput.PromptStatus.OK != selectionResult.Status) {
          Autodesk.AutoCAD.EditorInput.PromptStatus noneExternalResults = selectionResult.Status;
          if ((Autodesk.AutoCAD.EditorInput.PromptStatus.Error == selectionResult.Status) && (null == selectionResult.Value)) {
            noneExternalResults = Autodesk.AutoCAD.EditorInput.PromptStatus.OK;
          }
          return new GwsAutoCadFeatureInfoSelectionResult(noneExternalResults, null);
        }
        
        // The boxed Point3d captured by the monitor is passed on only in single-object mode;
        // multi-object selections always pass null.
        ValueType point = _lastSelectionPoint;
        if (!onlyOne) {
          point = null;
        }

        IList<GwsAutoCadFeatureInfo> featureInfo = ReadInfosFromSelectionSet(selectionResult.Value, point);
        GwsAutoCadFeatureInfoSelectionResult result = new GwsAutoCadFeatureInfoSelectionResult(selectionResult.Status, featureInfo);

        return result;
      } finally {
        ((IDisposable)selectionLock).Dispose();
      }
    }

    /// <summary>
    /// Searches the current map for the first layer whose layer definition string equals the
    /// native, null-terminated name, then forces that layer to refresh. The method returns quietly
    /// if there is no current map, no matching layer, or the match is not an AcMapLayer. MapGuide
    /// exceptions are wrapped in GwsInterfaceException.
    /// </summary>
    private unsafe void RegenerateGraphicLayer(char* layerSourceName, IGwsReport report) {
      try {
        GwsDiagnosticInfoWriter writer = new GwsDiagnosticInfoWriter(report, _outputDiagnosticInfos);

        Autodesk.Gis.Map.Platform.AcMapMap map = Autodesk.Gis.Map.Platform.AcMapMap.GetCurrentMap();
        if (null == map)
          return;

        OSGeo.MapGuide.MgLayerCollection mgLayerCollection = map.GetLayers();

        OSGeo.MapGuide.MgLayerBase mgLayerBase = null;
        foreach (OSGeo.MapGuide.MgLayerBase layer in mgLayerCollection) {
          if (layer.GetLayerDefinition().ToString() == new string(layerSourceName)) {
            mgLayerBase = layer;
            break;
          }
        }

        if (null == mgLayerBase)
          return;


        Autodesk.Gis.Map.Platform.AcMapLayer acMapLayer = mgLayerBase as Autodesk.Gis.Map.Platform.AcMapLayer;
        if (null == acMapLayer)
          return;

        acMapLayer.ForceRefresh();
      } catch (OSGeo.MapGuide.MgException ex) {
        throw new GwsInterfaceException("Regenerate graphic layer failed: " + ex.Message, ex);
      }
    }

    /// <summary>
    /// Linear scan of the connection's command capability codes. It returns true on the first code
    /// equal to the requested one and false if none match.
    /// </summary>
    private bool SupportsCommand(OSGeo.FDO.Connections.IConnection connection, int command) {
      int[] commands = connection.CommandCapabilities.Commands;
      for (int i = 0; i < commands.Length; ++i) {
        if (commands[i] == command) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns false when no connection info can be built from the native feature source. Otherwise
    /// the two identifiers are compared with EqualsDataSource.
    /// </summary>
    private unsafe bool CheckDataStore(IGWSFeatureSource* featureSource, GwsDataStoreConnection dataStoreConnection) {
      GwsDataStoreConnection internalDataStoreConnection = FillDataStoreConnection(featureSource);
      return ((null != internalDataStoreConnection) && dataStoreConnection.Identifier.EqualsDataSource(internalDataStoreConnection.Identifier)
        ? true : false);
    }

    /// <summary>
    /// Skips null entries. The list itself is not cleared, so the disposed connections remain in
    /// it.
    /// </summary>
    private void DisposeConnections(IList<OSGeo.FDO.Connections.IConnection> connections) {
      foreach (OSGeo.FDO.Connections.IConnection connection in connections) {
        if (null != connection) {
          connection.Dispose();
        }
      }
    }

    /// <summary>
    /// Runs on every cursor move during a prompted selection, so when GetSelection returns, the
    /// field holds the last computed point as a boxed Point3d.
    /// </summary>
    private void EditorPointMonitorEventHandler(object sender, Autodesk.AutoCAD.EditorInput.PointMonitorEventArgs e) {
      Autodesk.AutoCAD.Geometry.Point3d point = e.Context.ComputedPoint;
      _lastSelectionPoint = point;
    }

    /// <summary>
    /// The connection info and the property dictionary are both disposed after the property is set.
    /// </summary>
    private void SetConnectionProperty(OSGeo.FDO.Connections.IConnection connection, string propertyName, string propertyValue) {
      using (OSGeo.FDO.Connections.IConnectionInfo connectionInfo = connection.ConnectionInfo) {
        using (OSGeo.FDO.Connections.IConnectionPropertyDictionary properties = connectionInfo.ConnectionProperties) {
          properties.SetProperty(propertyName, propertyValue);
        }
      }
    }

    /// <summary>
    /// The property value is read before the using blocks dispose the info and the dictionary.
    /// </summary>
    private string GetConnectionProperty(OSGeo.FDO.Connections.IConnection connection, string propertyName) {
      using (OSGeo.FDO.Connections.IConnectionInfo connectionInfo = connection.ConnectionInfo) {
        using (OSGeo.FDO.Connections.IConnectionPropertyDictionary properties = connectionInfo.ConnectionProperties) {
          return properties.GetProperty(propertyName);
        }
      }
    }

    /// <summary>
    /// Returns true for every pair of coordinate systems, so any destination system change is
    /// allowed.
    /// </summary>
    private unsafe bool DestCsToBeChanged(char* oldCS, char* newCS) {
      return true;
    }
    
    /// <summary>
    /// Merges the bounds of every info that has AutoCAD geometry, skipping those without. The first
    /// such bounds object becomes the accumulator and later ones are merged into it with
    /// UpdateBounds. With no geometry at all, the result is null.
    /// </summary>
    private Autodesk.Map.IM.Graphic.BoundingCube GetBounds(List<GwsFeatureInfo> featureInfos) {
      Autodesk.Map.IM.Graphic.BoundingCube boundingCube = null;
      foreach (GwsFeatureInfo featureInfo in featureInfos) {
        if (null != featureInfo.AutoCadInfo && null != featureInfo.AutoCadInfo.Geometry) {
          if (null == boundingCube) {
            boundingCube = featureInfo.AutoCadInfo.Geometry.Bounds;
          } else {
            boundingCube.UpdateBounds(featureInfo.AutoCadInfo.Geometry.Bounds);
          }
        }
      }
      return boundingCube;
    }

    /// <summary>
    /// Returns false only when the report asks to abort; otherwise it returns true. With no report
    /// it returns true and does nothing. Both intervals must be non-zero because they are used as
    /// modulo divisors.
    /// </summary>
    private bool ShowProgress(IGwsReport report, string messageResourceId, string featureClassName, int current, int max, int interval, int checkAbortInterval) {
      if (null == report) {
        return true;
      }

      // The abort check runs only on multiples of checkAbortInterval; for example, with an
      // interval of 100 it runs at 0, 100, 200 and so on.
      if ((current % checkAbortInterval) == 0 && (report.AbortRequested())) {
        return false;
      }

      // Progress goes out only on multiples of interval. For example, current 250 of max 1000
      // gives 25 percent. A current of 1200 of 1000 would give 120 and is capped at 100. A max of
      // zero or less reports 0.
      if ((current % interval) == 0) {
        int percent = 0;
        if (max > 0) {
          percent = (int)((double)current / (double)max * 100.0);
          percent = (percent <= 100 ? percent : 100);
        }

        string title = Autodesk.Map.IM.GwsInterface.UIRes.ResourceMgr.Instance.GetString(messageResourceId);
        if (!String.IsNullOrEmpty(featureClassName)) {
          // The feature class name is added in parentheses to the localized title when one is
          // given.
          title += " (" + featureClassName + ")";
        }
        report.UpdateProgress(title, percent);
      }

      return true;
    }

    /// <summary>
    /// Builds an extra SQL condition from the spatial mask's relate string for the class, with
    /// single quotes doubled so the string stays inside the literal. Returns an empty string when
    /// there is no relate string.
    /// </summary>
    private string GetAdvancedSpatialConditionString(string featureClassName) {

      string spatialString = this._spatialMask.GetSpatialRelateString(featureClassName);
      if (!String.IsNullOrEmpty(spatialString)) {
        return " AND TB_ADVANCED_SPATIAL_CONDITION = '" + spatialString.Replace("'", "''") + "'";
      }

      return "";
    }
    /// <summary>
    /// One log4net logger shared by the whole class, named after the declaring type.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    public unsafe delegate void CsChanged(char* oldCS, char* newCS);

    /// <summary>
    /// Marshals the bool return value as a single byte across the native boundary.
    /// </summary>
    [return: MarshalAsAttribute(UnmanagedType.U1)]
    public unsafe delegate bool CsToBeChanged(char* oldCS, char* newCS);

    /// <summary>
    /// Dispose(true) tears down through DestroyInstance, and Dispose(false) goes through
    /// FinalizeInstance. The attribute lets this method handle corrupted-state exceptions.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) 	{
        DestroyInstance();
      } else {
        FinalizeInstance();
      }
    }
    /// <summary>
    /// SuppressFinalize runs after teardown so the finalizer does not run again on a disposed
    /// instance.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }


    /// <summary>
    /// Calls the public Dispose, which takes the disposing path and ends in DestroyInstance and
    /// SuppressFinalize.
    /// </summary>
    private void FinalizeInstance() {
      ((IDisposable)this).Dispose();
    }


    #region Variables

    /// <summary>
    /// These public fields hold the event subscribers. Code that assigns to them directly replaces
    /// the whole invocation list instead of adding to it.
    /// </summary>
    public GwsLayerSourceEventHandler layerSourceAddedHandler;

    public GwsLayerSourceEventHandler layerSourceModifiedHandler;

    public GwsDestinationCsChangedEventHandler destinationCsChangedHandler;

    public GwsReneratingFeaturesEventHandler regeneratingFeaturesEventHandler;

    public GwsLayerSourceEventHandler layerSourceRefreshHandler;

    private bool verbose;

    /// <summary>
    /// A boolean flag indicating if the Selection highlight is enabled
    /// </summary>
    private static bool enableSelectionHighlight = false;

    #endregion

    #region Constants

    internal const string ProviderIdentity = "Autodesk.Topobase";
    /// <summary>
    /// Equals long.MinValue.
    /// </summary>
    internal const long NoneFid = -9223372036854775808;
    
    const int LimitNumberOfFeaturesToRegenerateSeperately = 5000;
    #endregion

    /// <summary>
    /// Typed as ValueType so that null can mean no point was captured. When set, it holds a boxed
    /// Point3d.
    /// </summary>
    private ValueType _lastSelectionPoint;
    private GwsHighlightReactor highlightReactor;

    /// <summary>
    /// Native database pointer returned by GetAcDbDatabase and checked for null in
    /// GetFeatureSourceManager.
    /// </summary>
    private unsafe AcDbDatabase* _pAcDbDatabase;
    private Autodesk.AutoCAD.DatabaseServices.Database _database;
    private GwsUndoController _gwsUndoController;
    private unsafe GwsListener* _listener;
    private bool _outputDiagnosticInfos;
    private GwsSpatialMask _spatialMask;

    private bool _disposed;

    private unsafe DestinationCsChangereactor* csChangeReactor;
    private CsChanged csChanged;
    private CsToBeChanged csToBeChanged;
    /// <summary>
    /// The same mask object is used by GetAdvancedSpatialConditionString for per-class spatial
    /// conditions.
    /// </summary>
    public GwsSpatialMask SpatialMask {
      get {
        return _spatialMask;
      }
    }
    /// <summary>
    /// Passes null data stores and false straight to CheckForTopobaseLayers, without the null check
    /// in HasTopobaseLayers.
    /// </summary>
    public bool TopobaseLayerExists {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return CheckForTopobaseLayers(null as IEnumerable<GwsDataStoreConnection>, false);
      }
    }
    public Autodesk.AutoCAD.DatabaseServices.Database Database {
      get {
        return _database;
      }
    }
    public GwsUndoController UndoController {
      get {
        return _gwsUndoController;
      }
    }
    /// <summary>
    /// RegenerateGraphicLayer reads this flag when it creates its GwsDiagnosticInfoWriter.
    /// </summary>
    public bool OutputDiagnosticInfos {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return _outputDiagnosticInfos;
      }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      set {
        _outputDiagnosticInfos = value;
      }
    }
  }
}
