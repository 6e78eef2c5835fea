// Stand-in for the framework's help launcher: the desktop help is not installed here, so the topic is named in a message.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Util.Help
{
    public static class HelpUtility
    {
        public static void ShowDesktopHelp(string topic)
        {
            ShowDesktopHelp(null, topic);
        }

        public static void ShowDesktopHelp(IWin32Window owner, string topic)
        {
            MessageBox.Show(owner, "Help topic: " + topic, Config.ProductInfo.CurrentProductName);
        }
    }
}
