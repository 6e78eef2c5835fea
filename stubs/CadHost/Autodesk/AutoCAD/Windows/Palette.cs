// Stand-in for the CAD host's palette: one named page of a palette set.
namespace Autodesk.AutoCAD.Windows
{
    public class Palette
    {
        internal Palette(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
