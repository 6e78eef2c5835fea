// Stand-in for the framework's named menu entries that plug-ins add their items under.
namespace Autodesk.Map.IM.Forms
{
    public enum NamedMenuItemType
    {
        File
    }
}
