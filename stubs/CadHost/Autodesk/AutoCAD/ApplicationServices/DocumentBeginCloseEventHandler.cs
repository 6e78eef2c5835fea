// Stand-in for the CAD host's begin-close event signature.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentBeginCloseEventHandler(object sender, DocumentBeginCloseEventArgs e);
}
