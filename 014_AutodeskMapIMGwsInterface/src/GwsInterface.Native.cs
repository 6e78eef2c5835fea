using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data.Provider;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.GwsInterface
{
  public partial class GwsInterface
  {
    private const int ProgressInterval = 100;
    private int? defaultEditSaveModeOverride;
    private int editSaveMode;

    private unsafe void CtorInit(Database database, bool attachReactor)
    {
      if (database == null)
      {
        throw new ArgumentNullException("database");
      }
      _database = database;
      _pAcDbDatabase = (AcDbDatabase*)Module1.Native(database);
      _gwsUndoController = new GwsUndoController(this);
      _spatialMask = new GwsSpatialMask();
      if (attachReactor)
      {
        highlightReactor = new GwsHighlightReactor(this);
      }
    }

    private void DestroyInstance()
    {
      if (_disposed)
      {
        return;
      }
      if (highlightReactor != null)
      {
        highlightReactor.Dispose();
        highlightReactor = null;
      }
      _disposed = true;
    }

    /// <summary>
    /// The edit save mode of the drawing's layers: 0 saves edit sets directly, 1 as revisions.
    /// </summary>
    public int EditSaveMode
    {
      get { return editSaveMode; }
      set { editSaveMode = value; }
    }

    /// <summary>
    /// The edit save mode that layers added from now on get instead of the default; null for the
    /// default.
    /// </summary>
    public int? DefaultEditSaveModeOverride
    {
      get { return defaultEditSaveModeOverride; }
      set { defaultEditSaveModeOverride = value; }
    }

    /// <summary>
    /// The map reads a layer's features when it draws the layer; nothing is loaded in the background.
    /// </summary>
    public bool IsBackgroundCacheLoading()
    {
      return false;
    }

    /// <summary>
    /// Lets the user select features in the drawing (or takes the pick-first set) and returns their
    /// infos: the drawing side of each entity, and the model side of the features of an industry
    /// model data store.
    /// </summary>
    public GwsFeatureInfoSelectionResult FeatureInfo(string prompt, bool onlyOne, bool selectOnlyTopobaseFeatures, bool selectImplied)
    {
      GwsAutoCadFeatureInfoSelectionResult selection = Select(prompt, onlyOne, selectOnlyTopobaseFeatures, selectImplied);
      GwsFeatureInfoSelectionStatus status = PromptStatus.OK == selection.Status ? GwsFeatureInfoSelectionStatus.Success
        : (PromptStatus.Cancel == selection.Status ? GwsFeatureInfoSelectionStatus.Cancel : GwsFeatureInfoSelectionStatus.Error);
      if (null == selection.FeatureInfos)
      {
        return new GwsFeatureInfoSelectionResult(status, null);
      }

      List<GwsFeatureInfo> featureInfos = new List<GwsFeatureInfo>();
      foreach (GwsAutoCadFeatureInfo autoCadInfo in selection.FeatureInfos)
      {
        featureInfos.Add(new GwsFeatureInfo(autoCadInfo, ReadTopobaseInfo(autoCadInfo.AutoCadObjectId)));
      }
      return new GwsFeatureInfoSelectionResult(status, featureInfos);
    }

    /// <summary>
    /// Regenerates the given features of the data store, in the layers of the named class (all
    /// classes when null).
    /// </summary>
    public void RegenerateFeatures(GwsDataStoreConnection dataStoreConnection, string featureClassName, ICollection<long> fids, IGwsReport report)
    {
      RegenerateFeatures(dataStoreConnection, null, null, featureClassName, fids, report);
    }

    /// <summary>
    /// Tells the listeners which features are regenerated, then redraws the layers that show them:
    /// those of the feature source (any of the data store's when null) and of the class
    /// "<paramref name="fdoSchema"/>:<paramref name="featureClassName"/>" (any when null).
    /// </summary>
    public unsafe void RegenerateFeatures(GwsDataStoreConnection dataStoreConnection, string featureSource, string fdoSchema,
                                          string featureClassName, ICollection<long> fids, IGwsReport report)
    {
      if (null == dataStoreConnection)
      {
        throw new ArgumentNullException("dataStoreConnection");
      }
      if (null == fids)
      {
        throw new ArgumentNullException("fids");
      }

      FireRegeneratingFeatures(dataStoreConnection, fids);
      foreach (AcMapLayer layer in GetLayers(dataStoreConnection, fdoSchema, featureClassName))
      {
        if (null != featureSource && layer.GetFeatureSourceId() != featureSource)
        {
          continue;
        }
        fixed (char* layerSourceName = layer.GetLayerDefinition().ToString())
        {
          RegenerateGraphicLayer(layerSourceName, report);
        }
      }
    }

    /// <summary>
    /// Makes the data store's feature sources show the job: their connections carry its id from now
    /// on, and with <paramref name="refresh"/> their layers are redrawn.
    /// </summary>
    public void SetSelectedJobId(GwsDataStoreConnection dataStoreConnection, long jobId, bool refresh)
    {
      IList<IGWSFeatureSource> featureSources = GetFeatureSources(dataStoreConnection);
      if (0 == featureSources.Count)
      {
        throw new GwsSetJobFailedException("The drawing has no feature source of the data store");
      }
      foreach (IGWSFeatureSource featureSource in featureSources)
      {
        featureSource.Parameters["JobId"] = jobId.ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      if (refresh)
      {
        foreach (AcMapLayer layer in GetLayers(dataStoreConnection, null, null))
        {
          layer.ForceRefresh();
        }
      }
    }

    /// <summary>
    /// Unhighlights every feature of the data store shown in the drawing.
    /// </summary>
    public void UnHighlightAllTBFeatures(GwsDataStoreConnection dataStoreConnection)
    {
      if (null == dataStoreConnection)
      {
        throw new ArgumentNullException("dataStoreConnection");
      }
      List<long> fids = new List<long>();
      foreach (AcMapLayer layer in GetLayers(dataStoreConnection, null, null))
      {
        fids.AddRange(layer.FeatureEntities.Keys);
      }
      AccessFeature(dataStoreConnection, fids, null, null, HighlightMode.UnHighlight, null);
    }

    /// <summary>
    /// True when the feature source (name or resource id) shows an industry model data store.
    /// </summary>
    public bool IsModelBasedDataStore(string featureSourceId)
    {
      IGWSFeatureSource featureSource = FeatureSourceManager.Find(featureSourceId);
      return null != featureSource && featureSource.IsModelBased;
    }

    /// <summary>
    /// The number of features the layers of the layer definition show.
    /// </summary>
    public int GetLayerFeatureCount(string layerResourceId)
    {
      return CountLayerFeatures(layerResourceId, null);
    }

    /// <summary>
    /// The number of features the layers of the layer definition show whose bounds reach into the
    /// window.
    /// </summary>
    public int GetLayerFeatureCount(string layerResourceId, double minX, double minY, double maxX, double maxY)
    {
      return CountLayerFeatures(layerResourceId, new GwsExtents(minX, minY, maxX, maxY));
    }

    public bool IsLayerEmpty(string layerResourceId)
    {
      return 0 == GetLayerFeatureCount(layerResourceId);
    }

    /// <summary>
    /// Hands the failure of an event handler on to the map, which stops the operation.
    /// </summary>
    public static void ThrowEventHandlerException(System.Exception exception)
    {
      throw new GwsInterfaceException("Event handler failed: " + exception.Message, exception);
    }

    /// <summary>
    /// True when the map draws a feature with the entity; such entities belong to the map, not to the
    /// user.
    /// </summary>
    public static bool IsMapBulkEntity(ObjectId objectId)
    {
      Database database = objectId.Database;
      AcMapLayer layer;
      long fid;
      return null != database && FindFeature(AcMapMap.GetMap(database), objectId, out layer, out fid);
    }

    /// <summary>
    /// True when a layer shows an industry model feature source of one of the data stores (of any
    /// when null); with <paramref name="requiresConnected"/> only connected sources count. A layer
    /// whose feature source the drawing lacks fails the check.
    /// </summary>
    internal unsafe bool CheckForTopobaseLayers(IEnumerable<GwsDataStoreConnection> dataStores, bool requiresConnected)
    {
      AcMapFeatureSourceManager featureSources = FeatureSourceManager;
      foreach (MgLayerBase layer in AcMapMap.GetMap(_database).GetLayers())
      {
        IGWSFeatureSource featureSource = featureSources.Find(layer.GetFeatureSourceId());
        if (null == featureSource && !string.IsNullOrEmpty(layer.GetFeatureSourceId()))
        {
          throw new GwsFeatureSourceNotFoundForLayerException(layer.GetName());
        }
        if (null == featureSource || !featureSource.IsModelBased || (requiresConnected && !featureSource.IsConnected))
        {
          continue;
        }
        if (null == dataStores)
        {
          return true;
        }
        foreach (GwsDataStoreConnection dataStore in dataStores)
        {
          if (CheckDataStore((IGWSFeatureSource*)Module1.Native(featureSource), dataStore))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The data store an industry model feature source shows; null for any other source.
    /// </summary>
    internal static GwsDataStoreConnection ReadDataStoreConnection(IGWSFeatureSource featureSource)
    {
      if (null == featureSource || !featureSource.IsModelBased)
      {
        return null;
      }
      string value;
      // The provider's name may carry its version ("OSGeo.SQLite.4.2"), as graphics generation names it.
      if (featureSource.ProviderName.StartsWith("OSGeo.SQLite") && featureSource.Parameters.TryGetValue("File", out value))
      {
        ConnectionIdentifier.SQLite sqlite = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
        sqlite.FileName = value;
        return new GwsDataStoreConnection(sqlite);
      }
      if (featureSource.ProviderName.StartsWith(ProviderIdentity) && featureSource.Parameters.TryGetValue("DataStore", out value))
      {
        ConnectionIdentifier.Oracle oracle = ConnectionIdentifier.Create<ConnectionIdentifier.Oracle>();
        oracle.UserName = value;
        featureSource.Parameters.TryGetValue("Service", out value);
        oracle.ServiceName = value;
        return new GwsDataStoreConnection(oracle);
      }
      return null;
    }

    private unsafe GwsDataStoreConnection FillDataStoreConnection(IGWSFeatureSource* featureSource)
    {
      return ReadDataStoreConnection(Module1.Managed<IGWSFeatureSource>(featureSource));
    }

    private unsafe AcMapFeatureSourceManager FeatureSourceManager
    {
      get { return Module1.Managed<AcMapFeatureSourceManager>(GetFeatureSourceManager()); }
    }

    /// <summary>
    /// The drawing's feature sources that show the data store.
    /// </summary>
    private unsafe IList<IGWSFeatureSource> GetFeatureSources(GwsDataStoreConnection dataStoreConnection)
    {
      List<IGWSFeatureSource> result = new List<IGWSFeatureSource>();
      foreach (IGWSFeatureSource featureSource in FeatureSourceManager.FeatureSources)
      {
        if (CheckDataStore((IGWSFeatureSource*)Module1.Native(featureSource), dataStoreConnection))
        {
          result.Add(featureSource);
        }
      }
      return result;
    }

    /// <summary>
    /// The layers that show the data store's features of the class: "schema:class" when the schema
    /// is given, else the class of any schema (any class when null).
    /// </summary>
    private IList<AcMapLayer> GetLayers(GwsDataStoreConnection dataStoreConnection, string fdoSchema, string featureClassName)
    {
      IList<IGWSFeatureSource> featureSources = GetFeatureSources(dataStoreConnection);
      List<AcMapLayer> result = new List<AcMapLayer>();
      foreach (MgLayerBase layerBase in AcMapMap.GetMap(_database).GetLayers())
      {
        AcMapLayer layer = layerBase as AcMapLayer;
        if (null == layer || !featureSources.Contains(FeatureSourceManager.Find(layer.GetFeatureSourceId())))
        {
          continue;
        }
        string layerClassName = layer.GetFeatureClassName();
        string className = layerClassName.Substring(layerClassName.IndexOf(':') + 1);
        if (null != featureClassName
            && !(null == fdoSchema ? string.Equals(className, featureClassName, StringComparison.OrdinalIgnoreCase)
                                   : string.Equals(layerClassName, fdoSchema + ":" + featureClassName, StringComparison.OrdinalIgnoreCase)))
        {
          continue;
        }
        result.Add(layer);
      }
      return result;
    }

    /// <summary>
    /// New open connections to the data store, one per feature source of the drawing that shows it;
    /// the caller disposes them.
    /// </summary>
    private IList<OSGeo.FDO.Connections.IConnection> GetFdoConnections(GwsDataStoreConnection dataStoreConnection)
    {
      if (null == dataStoreConnection)
      {
        throw new ArgumentNullException("dataStoreConnection");
      }
      IList<IGWSFeatureSource> featureSources = GetFeatureSources(dataStoreConnection);
      if (0 == featureSources.Count)
      {
        throw new GwsDataStoreConnectionNotFoundException("The drawing has no feature source of the data store");
      }
      List<OSGeo.FDO.Connections.IConnection> connections = new List<OSGeo.FDO.Connections.IConnection>();
      foreach (IGWSFeatureSource featureSource in featureSources)
      {
        connections.Add(featureSource.CreateFdoConnection());
      }
      return connections;
    }

    /// <summary>
    /// Highlights, unhighlights or only reads the features of the data store with the given ids, in
    /// the layers of the class (all classes when null); their infos go to the list when one is given.
    /// </summary>
    private void AccessFeature(GwsDataStoreConnection dataStoreConnection, ICollection<long> fids, string featureClassName,
                               List<GwsFeatureInfo> featureInfos, HighlightMode mode, IGwsReport report)
    {
      string messageResourceId = HighlightMode.Highlight == mode ? "HighlightFeatures"
        : (HighlightMode.UnHighlight == mode ? "UnHighlightFeatures" : "ReadFeatures");
      int current = 0;
      foreach (AcMapLayer layer in GetLayers(dataStoreConnection, null, featureClassName))
      {
        foreach (long fid in fids)
        {
          if (!ShowProgress(report, messageResourceId, featureClassName, current++, fids.Count, ProgressInterval, ProgressInterval))
          {
            return;
          }
          ObjectId objectId;
          if (!layer.FeatureEntities.TryGetValue(fid, out objectId))
          {
            continue;
          }
          DBObject dbObject = objectId.GetObject(OpenMode.ForRead);
          Entity entity = dbObject as Entity;
          if (null != entity && HighlightMode.Highlight == mode)
          {
            entity.Highlight();
          }
          else if (null != entity && HighlightMode.UnHighlight == mode)
          {
            entity.Unhighlight();
          }
          if (null != featureInfos)
          {
            featureInfos.Add(new GwsFeatureInfo(new GwsAutoCadFeatureInfo(objectId, GwsTopobaseGeometryAttributes.Create(dbObject)),
                                                ReadTopobaseInfo(objectId)));
          }
        }
      }
    }

    /// <summary>
    /// The drawing side of each selected entity, with the pick point when one is given.
    /// </summary>
    private IList<GwsAutoCadFeatureInfo> ReadInfosFromSelectionSet(SelectionSet selectionSet, ValueType point)
    {
      List<GwsAutoCadFeatureInfo> featureInfos = new List<GwsAutoCadFeatureInfo>();
      for (int i = 0; i < selectionSet.Count; i++)
      {
        ObjectId objectId = selectionSet[i].ObjectId;
        featureInfos.Add(new GwsAutoCadFeatureInfo(objectId, GwsTopobaseGeometryAttributes.Create(objectId.GetObject(OpenMode.ForRead)), point as Autodesk.AutoCAD.Geometry.Point3d?));
      }
      return featureInfos;
    }

    /// <summary>
    /// The model side of the feature the entity shows; null when it shows none of an industry model
    /// data store.
    /// </summary>
    private GwsTopobaseFeatureInfo ReadTopobaseInfo(ObjectId objectId)
    {
      AcMapLayer layer;
      long fid;
      if (!FindFeature(AcMapMap.GetMap(_database), objectId, out layer, out fid))
      {
        return null;
      }
      GwsDataStoreConnection dataStoreConnection = ReadDataStoreConnection(FeatureSourceManager.Find(layer.GetFeatureSourceId()));
      if (null == dataStoreConnection)
      {
        return null;
      }
      string layerClassName = layer.GetFeatureClassName();
      return new GwsTopobaseFeatureInfo(fid, layerClassName.Substring(layerClassName.IndexOf(':') + 1), dataStoreConnection, null, layer.GetName());
    }

    /// <summary>
    /// The layer and feature id the entity is drawn for; false when the map draws no feature with it.
    /// </summary>
    internal static bool FindFeature(AcMapMap map, ObjectId objectId, out AcMapLayer layer, out long fid)
    {
      foreach (MgLayerBase layerBase in map.GetLayers())
      {
        layer = layerBase as AcMapLayer;
        if (null == layer)
        {
          continue;
        }
        foreach (KeyValuePair<long, ObjectId> feature in layer.FeatureEntities)
        {
          if (feature.Value == objectId)
          {
            fid = feature.Key;
            return true;
          }
        }
      }
      layer = null;
      fid = NoneFid;
      return false;
    }

    private int CountLayerFeatures(string layerResourceId, GwsExtents window)
    {
      int count = 0;
      foreach (MgLayerBase layerBase in AcMapMap.GetMap(_database).GetLayers())
      {
        AcMapLayer layer = layerBase as AcMapLayer;
        if (null == layer || layer.GetLayerDefinition().ToString() != layerResourceId)
        {
          continue;
        }
        foreach (ObjectId objectId in layer.FeatureEntities.Values)
        {
          Autodesk.Map.IM.Graphic.BoundingCube bounds = null == window ? null
            : GwsTopobaseGeometryAttributes.Create(objectId.GetObject(OpenMode.ForRead)).Geometry?.Bounds;
          if (null == window || (null != bounds && bounds.MinX <= window.MaxX && bounds.MaxX >= window.MinX
                                 && bounds.MinY <= window.MaxY && bounds.MaxY >= window.MinY))
          {
            count++;
          }
        }
      }
      return count;
    }
  }
}
