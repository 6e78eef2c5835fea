/*
 * Connects a drawing's map notifications to the interface's events. The GwsEvents constructor
 * keeps native handles of the database and of a new GwsEventListener, which subscribes to edit-set
 * saving and offline-mode changing. Cleanup turns the handle back into the listener and
 * unsubscribes it. For each notification the listener builds cancelable arguments, raises the
 * event and copies Cancel back.
 */
using System;
using System.Collections.Generic;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.GwsInterface
{
  public partial class GwsEvents
  {
    /// <summary>
    /// Listens to the edit-set and offline-mode notifications of the drawing's map.
    /// </summary>
    public unsafe GwsEvents(Autodesk.AutoCAD.DatabaseServices.Database database)
    {
      if (database == null)
      {
        throw new ArgumentNullException("database");
      }
      this.database = (AcDbDatabase*)Module1.Native(database);
      this.gwsEventListener = (GwsEventListener*)Module1.Native(new GwsEventListener(this, database));
    }

    private unsafe void Cleanup()
    {
      GwsEventListener listener = Module1.Managed<GwsEventListener>(gwsEventListener);
      // Managed gives null when the handle's target has been collected; Detach is then skipped.
      if (listener != null)
      {
        listener.Detach();
      }
      // With the pointer cleared, a second Cleanup finds null and does not detach again.
      gwsEventListener = null;
      DetachEventListeners();
    }
  }
}

/// <summary>
/// The native listener behind <see cref="Autodesk.Map.IM.GwsInterface.GwsEvents"/>: turns the map's
/// notifications into the interface's events and hands their cancel back to the map.
/// </summary>
internal class GwsEventListener
{
  private readonly Autodesk.Map.IM.GwsInterface.GwsEvents events;
  private readonly AcMapMap map;
  private readonly AcMapFeatureSourceManager featureSources;

  public GwsEventListener(Autodesk.Map.IM.GwsInterface.GwsEvents events, Autodesk.AutoCAD.DatabaseServices.Database database)
  {
    this.events = events;
    this.map = AcMapMap.GetMap(database);
    this.featureSources = AcMapFeatureSourceManager.GetInstance(database);
    map.EditSetSaving += OnEditSetSaving;
    map.OfflineModeChanging += OnOfflineModeChanging;
  }

  public void Detach()
  {
    map.EditSetSaving -= OnEditSetSaving;
    map.OfflineModeChanging -= OnOfflineModeChanging;
  }

  private void OnEditSetSaving(object sender, AcMapMap.EditSetSavingEventArgs e)
  {
    // The arguments start from the map's own Cancel, a literal false, the layer's name, whether it
    // shows a model-based source, and its edit-set count.
    Autodesk.Map.IM.GwsInterface.BeforeEditSetSaveEventArgs args = new Autodesk.Map.IM.GwsInterface.BeforeEditSetSaveEventArgs(
      e.Cancel, false, e.Layer.GetName(), IsTopobaseLayer(e.Layer), e.Layer.EditSet.Count);
    events.raise_BeforeEditSetSave(events, args);
    // Copying Cancel back lets any handler stop the save.
    e.Cancel = args.Cancel;
  }

  private void OnOfflineModeChanging(object sender, AcMapMap.OfflineModeChangingEventArgs e)
  {
    List<Autodesk.Map.IM.GwsInterface.LayerInfo> layerInfos = new List<Autodesk.Map.IM.GwsInterface.LayerInfo>();
    // Every layer of the map is listed, each marked by IsTopobaseLayer.
    foreach (MgLayerBase layer in map.GetLayers())
    {
      layerInfos.Add(new Autodesk.Map.IM.GwsInterface.LayerInfo(layer.GetName(), IsTopobaseLayer(layer)));
    }
    Autodesk.Map.IM.GwsInterface.OfflineModeToBeChangedCancelEventArgs args =
      new Autodesk.Map.IM.GwsInterface.OfflineModeToBeChangedCancelEventArgs(e.Cancel, e.Offline, layerInfos);
    events.raise_OfflineModeToBeChanged(events, args);
    e.Cancel = args.Cancel;
  }

  /// <summary>True when the layer shows an industry model feature source.</summary>
  private bool IsTopobaseLayer(MgLayerBase layer)
  {
    IGWSFeatureSource featureSource = featureSources.Find(layer.GetFeatureSourceId());
    // A layer whose feature source id is not found counts as not model based.
    return featureSource != null && featureSource.IsModelBased;
  }
}
