/*
 * Event argument types and delegates of the interface's events: a layer source name, a coordinate
 * system's old and new values, and the data store and feature ids of a regeneration. Each argument
 * type stores what its constructor gets and gives it back read-only, with no checks, so a null
 * passes straight through.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Names the layer source an event is about.
  /// </summary>
  public class GwsLayerSourceEventArgs : EventArgs
  {
    private string layerSourceName;

    public GwsLayerSourceEventArgs(string layerSourceName)
    {
      this.layerSourceName = layerSourceName;
    }

    public string LayerSourceName
    {
      get { return layerSourceName; }
    }
  }

  /// <summary>
  /// The drawing's coordinate system before and after a change.
  /// </summary>
  public class GwsDestinationCsChangedEventArgs : EventArgs
  {
    private string oldCs;
    private string newCs;

    public GwsDestinationCsChangedEventArgs(string oldCs, string newCs)
    {
      this.oldCs = oldCs;
      this.newCs = newCs;
    }

    public string OldCs
    {
      get { return oldCs; }
    }

    public string NewCs
    {
      get { return newCs; }
    }
  }

  /// <summary>
  /// The data store and the ids of the features about to be regenerated.
  /// </summary>
  public class GwsRegeneratingFeaturesEventArgs : EventArgs
  {
    private GwsDataStoreConnection dataStoreConnection;
    /// <summary>
    /// The very collection the sender passed in is kept, not a copy, so later changes to it show
    /// through Fids.
    /// </summary>
    private ICollection<long> fids;

    public GwsRegeneratingFeaturesEventArgs(GwsDataStoreConnection dataStoreConnection, ICollection<long> fids)
    {
      this.dataStoreConnection = dataStoreConnection;
      this.fids = fids;
    }

    public GwsDataStoreConnection DataStoreConnection
    {
      get { return dataStoreConnection; }
    }

    public ICollection<long> Fids
    {
      get { return fids; }
    }
  }

  public delegate void GwsLayerSourceEventHandler(object sender, GwsLayerSourceEventArgs e);

  public delegate void GwsDestinationCsChangedEventHandler(object sender, GwsDestinationCsChangedEventArgs e);

  public delegate void GwsReneratingFeaturesEventHandler(object sender, GwsRegeneratingFeaturesEventArgs e);

  /// <summary>
  /// GwsEventListener raises the events of this handler and the next, then hands the handlers'
  /// Cancel back to the map.
  /// </summary>
  public delegate void OfflineModeToBeChangedCancelEventHandler(object sender, OfflineModeToBeChangedCancelEventArgs e);

  public delegate void BeforeEditSetSaveEventHandler(object sender, BeforeEditSetSaveEventArgs e);
}
