// Stand-in for the CAD host's application object as the UI layer names it: UI bindings, workspaces and help; the rest lives in the core application.
using Autodesk.AutoCAD.Windows.Data;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class Application : Core.Application
    {
        Application() { }

        public static UIBindings UIBindings { get; } = new UIBindings();

        /// <summary>The host's automation object.</summary>
        public static object AcadApplication { get; } = new Interop.AcadApplication();

        /// <summary>Makes the named workspace the current one (WSCURRENT).</summary>
        public static void SetCurrentWorkspace(string name) => SetSystemVariable("WSCURRENT", name);

        /// <summary>Shows the form as a modal dialog over its owner (or the host).</summary>
        /// <summary>Shows the form without waiting for it to close (the console host has no window to own it).</summary>
        public static void ShowModelessDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow, bool persist)
        {
            formToShow.Show();
        }

        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Form formToShow, bool persist)
            => owner == null ? formToShow.ShowDialog() : formToShow.ShowDialog(owner);

        /// <summary>The console host prints the help file and topic asked for.</summary>
        public static void InvokeHelp(string helpFile, string topic)
        {
            global::CadHost.Host.Out.Write("\nHelp: " + (string.IsNullOrEmpty(helpFile) ? "(product help)" : helpFile) + " " + topic);
        }
    }
}
