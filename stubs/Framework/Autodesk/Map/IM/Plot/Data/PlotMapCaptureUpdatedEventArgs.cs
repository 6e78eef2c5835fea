// Stand-in for the framework's notice that a map place holder's capture changed.
namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotMapCaptureUpdatedEventArgs
    {
    }
}
