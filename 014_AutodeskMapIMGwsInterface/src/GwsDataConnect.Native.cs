using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Collections.Generic;

namespace Autodesk.Map.IM.GwsInterface
{
  public partial class GwsDataConnect
  {
    /// <summary>
    /// Connects the active drawing's feature source <paramref name="featureSourceId"/> to the
    /// connection's database; without an id, every feature source of the drawing that shows this
    /// database. When none is found and <paramref name="createFeatureSource"/> is set, a new feature
    /// source of the database is created and connected. The connection keeps the id of the feature
    /// source it is connected through.
    /// </summary>
    public static unsafe void ConnectFeatureSource(Autodesk.Map.IM.Data.TBConnection connection, string featureSourceId, bool createFeatureSource)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }

      string name = FormatFeatureSourceId(featureSourceId);
      AcMapFeatureSourceManager manager = GwsDataConnectHelper.Manager;
      List<IGWSFeatureSource> featureSources = new List<IGWSFeatureSource>();
      foreach (IGWSFeatureSource featureSource in manager.FeatureSources)
      {
        GwsDataStoreConnection dataStore = GwsInterface.ReadDataStoreConnection(featureSource);
        if (name != null ? featureSource.Name == name
                         : dataStore != null && dataStore.Identifier.EqualsDataSource(connection.Identifier))
        {
          featureSources.Add(featureSource);
        }
      }

      if (featureSources.Count == 0 && createFeatureSource)
      {
        int count = manager.FeatureSources.Count;
        CreateFeatureSource((AcMapFeatureSourceManager*)Module1.Native(manager), connection);
        for (int i = count; i < manager.FeatureSources.Count; i++)
        {
          featureSources.Add(manager.FeatureSources[i]);
        }
      }

      foreach (IGWSFeatureSource featureSource in featureSources)
      {
        if (!featureSource.IsConnected)
        {
          GwsDataConnectHelper.Connect(featureSource.Name, null);
        }
        connection.FeatureSource = featureSource.ResourceId;
      }
    }
  }

  internal partial class GwsDataConnectHelper
  {
    /// <summary>The feature source manager of the active drawing.</summary>
    internal static AcMapFeatureSourceManager Manager
    {
      get
      {
        Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (document == null)
        {
          throw new GwsInterfaceException("No active drawing");
        }
        return AcMapFeatureSourceManager.GetInstance(document.Database);
      }
    }

    /// <summary>The names of the active drawing's feature sources; null without an active drawing.</summary>
    public static IList<string> Names
    {
      get
      {
        return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument == null ? null : Manager.Names;
      }
    }

    /// <summary>
    /// Adds a feature source of the provider to the active drawing; its resource id, or null when the
    /// name is taken.
    /// </summary>
    /// <param name="modelBased">True when the source shows an industry model's database.</param>
    public static string Create(string name, string providerName, bool modelBased)
    {
      IGWSFeatureSource featureSource = name == null ? null : Manager.Create(name, providerName, modelBased);
      return featureSource == null ? null : featureSource.ResourceId;
    }

    /// <summary>
    /// Sets the feature source's connection parameters (null keeps the present ones) and connects it.
    /// </summary>
    public static void Connect(string name, HashMap<string, string> parameters)
    {
      IGWSFeatureSource featureSource = Manager.Find(name);
      if (featureSource == null)
      {
        throw new GwsResourceNotFoundException("Feature source not found: " + name);
      }
      if (parameters != null)
      {
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
          featureSource.Parameters[parameter.Key] = parameter.Value;
        }
      }
      featureSource.Connect();
    }
  }
}
