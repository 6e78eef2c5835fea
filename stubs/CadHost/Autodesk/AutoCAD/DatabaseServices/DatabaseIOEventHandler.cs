// Stand-in for the CAD host's database save event signature.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);
}
