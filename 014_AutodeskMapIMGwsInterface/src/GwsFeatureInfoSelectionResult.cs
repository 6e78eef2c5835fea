using System.Collections.Generic;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The outcome of a feature selection and the infos of the selected features.
  /// </summary>
  public class GwsFeatureInfoSelectionResult
  {
    private GwsFeatureInfoSelectionStatus status;
    private IList<GwsFeatureInfo> featureInfos;

    internal GwsFeatureInfoSelectionResult(GwsFeatureInfoSelectionStatus status, IList<GwsFeatureInfo> featureInfos)
    {
      this.status = status;
      this.featureInfos = featureInfos;
    }

    public GwsFeatureInfoSelectionStatus Status
    {
      get { return status; }
    }

    /// <summary>Null when nothing was selected.</summary>
    public IList<GwsFeatureInfo> FeatureInfos
    {
      get { return featureInfos; }
    }
  }
}
