// Stand-in for the framework's document toolbar kinds.
namespace Autodesk.Map.IM.Forms
{
    public enum DocumentToolbarType
    {
        Main
    }
}
