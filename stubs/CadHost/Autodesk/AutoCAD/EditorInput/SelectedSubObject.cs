// Stand-in for the CAD host's selected subentity of an entity.
namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectedSubObject
    {
    }
}
