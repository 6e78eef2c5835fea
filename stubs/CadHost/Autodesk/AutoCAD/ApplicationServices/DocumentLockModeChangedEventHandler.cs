// Stand-in for the CAD host's handler of a drawing's lock mode change.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);
}
