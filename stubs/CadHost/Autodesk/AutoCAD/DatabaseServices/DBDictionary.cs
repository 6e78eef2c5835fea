// Stand-in for the CAD host's named object dictionary.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBDictionary
    {
    }
}
