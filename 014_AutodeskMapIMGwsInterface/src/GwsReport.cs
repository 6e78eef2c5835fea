using System;
using Autodesk.Map.IM.Forms.Desktop;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Progress report shown on the active drawing's command line: status texts, titles and the
  /// percentage reached.
  /// </summary>
  public class GwsReport : IGwsReport, IDisposable
  {
    private readonly ProgressBarType progressBarType;
    private readonly bool visible;
    private int percent;

    public GwsReport(ProgressBarType progressBarType, bool visible)
    {
      this.progressBarType = progressBarType;
      this.visible = visible;
    }

    public GwsReport(bool visible)
      : this(ProgressBarType.StatusOnly, visible)
    {
    }

    public int StartValue { get; set; }

    public int MaxValue { get; set; }

    /// <summary>
    /// The command line offers no cancel button, so nothing asks the operation to stop.
    /// </summary>
    public bool AbortRequested()
    {
      return false;
    }

    public void StatusMessage(string message)
    {
      Write(message);
    }

    public void UpdateProgress(string title, int percent)
    {
      this.percent = percent;
      Write(title + " " + percent + "%");
    }

    public void UpdateProgressPercentage(int percent)
    {
      this.percent = percent;
    }

    public void Dispose()
    {
    }

    private void Write(string text)
    {
      Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      if (visible && document != null)
      {
        document.Editor.WriteMessage("\n" + text);
      }
    }
  }
}
