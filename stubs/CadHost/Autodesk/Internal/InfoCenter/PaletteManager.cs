// Stand-in for the CAD host's InfoCenter palette: its configuration and its notification balloons, printed on the console.
namespace Autodesk.Internal.InfoCenter
{
    public class PaletteManager
    {
        internal PaletteManager() { }

        public Configuration Configuration { get; } = new Configuration();

        /// <summary>Shows a balloon while balloons are enabled; the console host prints its application name and title.</summary>
        public void ShowBalloon(string id, string appName, string title, object content)
        {
            if (Configuration.IsEnabledBalloon)
                global::CadHost.Host.Out.Write("\n[" + appName + "] " + title);
        }
    }
}
