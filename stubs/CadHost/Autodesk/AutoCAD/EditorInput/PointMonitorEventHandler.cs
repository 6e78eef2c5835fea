// Stand-in for the CAD host's point monitor event handler.
namespace Autodesk.AutoCAD.EditorInput
{
    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
}
