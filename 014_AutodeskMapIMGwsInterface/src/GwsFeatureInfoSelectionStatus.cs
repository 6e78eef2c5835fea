namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The outcome of a feature selection; the names match the map interface's prompt status names.
  /// </summary>
  public enum GwsFeatureInfoSelectionStatus
  {
    Success,
    Cancel,
    Error
  }
}
