using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The outcome of a selection prompt and the drawing-side infos of what was selected.
  /// </summary>
  public class GwsAutoCadFeatureInfoSelectionResult
  {
    private PromptStatus status;
    private IList<GwsAutoCadFeatureInfo> featureInfos;

    internal GwsAutoCadFeatureInfoSelectionResult(PromptStatus status, IList<GwsAutoCadFeatureInfo> featureInfos)
    {
      this.status = status;
      this.featureInfos = featureInfos;
    }

    public PromptStatus Status
    {
      get { return status; }
    }

    /// <summary>Null when the prompt selected nothing.</summary>
    public IList<GwsAutoCadFeatureInfo> FeatureInfos
    {
      get { return featureInfos; }
    }
  }
}
