// Stand-in for the CAD host's palette set states.
namespace Autodesk.AutoCAD.Windows
{
    public enum StateEventIndex
    {
        Show = 0,
        Hide = 1
    }
}
