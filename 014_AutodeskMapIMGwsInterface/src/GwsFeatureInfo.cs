namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// What is known of one feature or entity in the drawing: its drawing side (entity, geometry,
  /// attributes) and, for a feature of an industry model data store, its model side.
  /// </summary>
  public class GwsFeatureInfo
  {
    private GwsAutoCadFeatureInfo autoCadInfo;
    private GwsTopobaseFeatureInfo topobaseInfo;

    internal GwsFeatureInfo(GwsAutoCadFeatureInfo autoCadInfo, GwsTopobaseFeatureInfo topobaseInfo)
    {
      this.autoCadInfo = autoCadInfo;
      this.topobaseInfo = topobaseInfo;
    }

    public GwsAutoCadFeatureInfo AutoCadInfo
    {
      get { return autoCadInfo; }
    }

    /// <summary>Null when the entity shows no feature of an industry model data store.</summary>
    public GwsTopobaseFeatureInfo TopobaseInfo
    {
      get { return topobaseInfo; }
    }
  }
}
