// Stand-in for the CAD host's program start: opens a first drawing, loads the assemblies named in its configuration file and reads commands from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.Customization;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    public static class Program
    {
        public static int Main()
        {
            // MENUNAME: the main customization file without its .cuix; its default workspace is the current one.
            string menu = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Host.Setting("MenuName", "CadHost"));
            CoreApplication.SetSystemVariable("MENUNAME", menu);
            CoreApplication.SetSystemVariable("WSCURRENT", File.Exists(menu + ".cuix")
                ? new CustomizationSection(menu + ".cuix").Workspaces.Find(w => w.DefaultWorkspace)?.Name ?? string.Empty : string.Empty);
            CoreApplication.DocumentManager.Add(null);
            foreach (string assemblyFile in Host.AssembliesToLoad)
            {
                try { Host.Load(Assembly.LoadFrom(assemblyFile)); }
                catch (Exception ex) { Console.Error.WriteLine("Cannot load " + assemblyFile + ": " + ex.Message); }
            }
            // A message box's text goes to the command line once it is shown and the next input line answers it, unless it is
            // closed on screen first. A timer looks for it in any message loop (that of a box a click opened raises no idle
            // event) and wakes a waiting loop, so that the pressed button closes the box; without a display there are no
            // boxes, and the timer, which cannot start, is not finalized (its stop would fail likewise).
            var boxTimer = new System.Windows.Forms.Timer { Interval = 100 };
            boxTimer.Tick += AnswerMessageBox;
            try { boxTimer.Start(); }
            catch (TypeInitializationException) { GC.SuppressFinalize(boxTimer); }
            // An exception of a window's event handler is reported on the command line; the windows stay.
            System.Windows.Forms.Application.ThreadException += (sender, e) => Host.Report(e.Exception);
            Host.Run(Console.In);
            Host.Quit();
            return 0;
        }

        static bool answering;

        /// <summary>Prints a shown message box and, unless it is closed on screen first, presses the button the next input line names (else its default one).</summary>
        static void AnswerMessageBox(object sender, EventArgs e)
        {
            Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None && f.GetType().Name == "MessageBoxForm");
            // A box is answered once; the message loop runs while its answer is awaited.
            if (box == null || answering) return;
            answering = true;
            Button[] buttons = box.Controls.OfType<Button>().Where(b => b.Visible).ToArray();
            object text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
            // A line answers the box only while it is shown; one closed on screen (its button clicked) takes none.
            Func<bool> shown = () => box.Visible && box.DialogResult == DialogResult.None;
            string answer = Host.Prompt(box.Text + ": " + text + "\n[" + string.Join("/", buttons.Select(b => b.Text)) + "]", shown);
            answering = false;
            if (!shown()) return;
            (buttons.FirstOrDefault(b => string.Equals(b.Text, answer, StringComparison.OrdinalIgnoreCase)) ?? box.AcceptButton as Button ?? buttons.FirstOrDefault())?.PerformClick();
        }
    }
}
