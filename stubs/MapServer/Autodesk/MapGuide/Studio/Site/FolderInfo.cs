// Stand-in for the map server's folder information: the folder's name.
namespace Autodesk.MapGuide.Studio.Site
{
    public class FolderInfo
    {
        public FolderInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
