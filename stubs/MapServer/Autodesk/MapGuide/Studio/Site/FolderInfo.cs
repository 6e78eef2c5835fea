// Stand-in for the map server's folder information: the folder's name.
namespace Autodesk.MapGuide.Studio.Site
{
    public class FolderInfo
    {
        public string Name { get; }
    }
}
