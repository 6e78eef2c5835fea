// Stand-in for the CAD host's handler of a palette set state change.
namespace Autodesk.AutoCAD.Windows
{
    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);
}
