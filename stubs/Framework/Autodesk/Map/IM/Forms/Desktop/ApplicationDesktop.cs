// Stand-in for the framework's application desktop: the area dialogs dock into; help topics (named on the console, which has no help viewer).
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class ApplicationDesktop
    {
        public static void ShowHelp(string topic)
        {
            System.Console.WriteLine("Help: " + topic);
        }

        public DockInContainer DialogDockInContainer { get; } = new DockInContainer();
    }
}
