// Stand-in for the CAD host's command callback: what the host calls for a command added at run time.
namespace Autodesk.AutoCAD.Internal
{
    public delegate void CommandCallback();
}
