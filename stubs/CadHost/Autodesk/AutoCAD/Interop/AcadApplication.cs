// Stand-in for the CAD host's automation object: the host application as plug-ins are handed it.
namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        internal AcadApplication() { }
    }
}
