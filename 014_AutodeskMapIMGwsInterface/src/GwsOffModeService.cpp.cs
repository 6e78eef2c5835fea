/*
 * Defines event data for switching offline mode and for saving edit sets. LayerInfo pairs a layer
 * name with a Topobase-layer flag. OfflineModeToBeChangedCancelEventArgs carries the target
 * offline state and the affected layers. BeforeEditSetSaveEventArgs carries a layer name, that
 * flag and a feature count. Both argument types derive from CancelEventArgs, so a handler can set
 * Cancel to veto the action.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Autodesk.Map.IM.GwsInterface
{
  public class LayerInfo
  {
    private string gwsLayerName;
    private bool isTopobaseLayer;

    public LayerInfo(string gwsLayerName, bool isTopobaseLayer)
    {
      this.gwsLayerName = gwsLayerName;
      this.isTopobaseLayer = isTopobaseLayer;
    }

    public string GwsLayerName
    {
      get
      {
        return gwsLayerName;
      }
    }

    public bool IsTopobaseLayer
    {
      get
      {
        return isTopobaseLayer;
      }
    }
  }

  public class OfflineModeToBeChangedCancelEventArgs : CancelEventArgs
  {
    private bool offline;
    /// <summary>
    /// The list reference is stored as passed, so changes made through GwsLayerInfos reach the
    /// caller's list.
    /// </summary>
    private IList<LayerInfo> gwsLayerInfos;

    public OfflineModeToBeChangedCancelEventArgs(bool cancel, bool offline, IList<LayerInfo> gwsLayerInfos)
      : base(cancel)
    {
      this.offline = offline;
      this.gwsLayerInfos = gwsLayerInfos;
    }

    public bool Offline
    {
      get
      {
        return offline;
      }
    }

    public IList<LayerInfo> GwsLayerInfos
    {
      get
      {
        return gwsLayerInfos;
      }
    }
  }

  public class BeforeEditSetSaveEventArgs : CancelEventArgs
  {
    private string gwsLayerName;
    private bool isHandled;
    private bool isTopobaseLayer;
    private int featureCount;

    public BeforeEditSetSaveEventArgs(bool cancel, bool handled, string gwsLayerName, bool isTopobaseLayer, int featureCount)
      : base(cancel)
    {
      this.gwsLayerName = gwsLayerName;
      isHandled = handled;
      this.isTopobaseLayer = isTopobaseLayer;
      this.featureCount = featureCount;
    }

    /// <summary>
    /// Apart from the inherited Cancel, this is the only writable property, so a handler can report
    /// back to whoever raised the event.
    /// </summary>
    public bool Handled
    {
      get
      {
        return isHandled;
      }
      set
      {
        isHandled = value;
      }
    }

    public bool IsTopobaseLayer
    {
      get
      {
        return isTopobaseLayer;
      }
    }

    public string GwsLayerName
    {
      get
      {
        return gwsLayerName;
      }
    }

    public int FeatureCount
    {
      get
      {
        return featureCount;
      }
    }
  }
}
