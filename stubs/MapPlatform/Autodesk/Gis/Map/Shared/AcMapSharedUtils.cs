// Stand-in for the map platform's shared helpers: the help file the user chose, empty for the product's own help.
namespace Autodesk.Gis.Map.Shared
{
    public static class AcMapSharedUtils
    {
        public static string UserSpecifiedHelpFile { get; set; } = string.Empty;
    }
}
