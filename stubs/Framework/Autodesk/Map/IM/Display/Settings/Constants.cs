// Stand-in for the framework's display constants: the industry model's own provider name and the display model file filter.
namespace Autodesk.Map.IM.Display.Settings
{
    public static class Constants
    {
        /// <summary>The industry model provider, named with its version; it serves the Oracle data stores (jobs, deleted features).</summary>
        public const string TBProviderName = "OSGeo.Oracle.4.2";

        /// <summary>The file dialogs' filter of display model files.</summary>
        public const string DMFileFilter = "Display model files (*.tbdm)|*.tbdm|All files (*.*)|*.*";
    }
}
