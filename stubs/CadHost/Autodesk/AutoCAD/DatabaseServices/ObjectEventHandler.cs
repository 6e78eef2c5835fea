// Stand-in for the CAD host's handler of database object events.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
