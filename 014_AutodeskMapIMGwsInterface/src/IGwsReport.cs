namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Receives the progress of a long interface operation and tells it whether to stop.
  /// </summary>
  public interface IGwsReport
  {
    /// <summary>The percentage where the current step's progress starts.</summary>
    int StartValue { get; set; }

    /// <summary>The percentage (or count) where the current step's progress ends.</summary>
    int MaxValue { get; set; }

    /// <summary>True when the user asked to stop the operation.</summary>
    bool AbortRequested();

    void StatusMessage(string message);

    void UpdateProgress(string title, int percent);

    void UpdateProgressPercentage(int percent);
  }
}
