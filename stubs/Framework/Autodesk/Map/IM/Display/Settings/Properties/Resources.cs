// Stand-in for the framework's display settings texts: the names given to new display models and maps.
namespace Autodesk.Map.IM.Display.Settings.Properties
{
    public static class Resources
    {
        public static string DefaultDisplayModelName => "Default display model";

        public static string DefaultDisplayModelMapName => "Default map";

        public static string DefaultNewDisplayModelMapName => "New map";

        public static string DefaultNewDisplayModelName => "New display model";
    }
}
