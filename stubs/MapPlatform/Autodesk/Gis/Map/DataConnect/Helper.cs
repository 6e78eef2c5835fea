// Stand-in for the map platform's data connect helper: the names of shared connection parameters.
namespace Autodesk.Gis.Map.DataConnect
{
    public static class Helper
    {
        /// <summary>The connection parameter that says whether the password is kept with the connection.</summary>
        public const string RememberPasswordParamKey = "RememberPassword";
    }
}
