// Stand-in for the framework's display constants: the name of the industry model's own feature data provider.
namespace Autodesk.Map.IM.Display.Settings
{
    public static class Constants
    {
        /// <summary>The industry model provider, named with its version; it serves the Oracle data stores (jobs, deleted features).</summary>
        public const string TBProviderName = "OSGeo.Oracle.4.2";
    }
}
