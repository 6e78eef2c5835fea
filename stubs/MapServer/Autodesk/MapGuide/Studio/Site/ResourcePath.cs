// Stand-in for the map server's resource path helper: joins a folder id and a name.
namespace Autodesk.MapGuide.Studio.Site
{
    public static class ResourcePath
    {
        /// <summary>"Library://A/" or "Library://A" and "B" give "Library://A/B".</summary>
        public static string Combine(string folder, string name)
        {
            return folder.TrimEnd('/') + "/" + name;
        }
    }
}
