// Stand-in for the CAD host's application object: the open drawings, system variables and the idle and quit events of the console host.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public class Application
    {
        static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            // The console host's one view: centred on the origin, 100 drawing units high, on a 1000 x 750 pixel screen.
            { "VIEWCTR", new Geometry.Point3d(0, 0, 0) },
            { "VIEWSIZE", 100.0 },
            { "SCREENSIZE", new Geometry.Point2d(1000, 750) },
            // The active viewport's number: 1 is a layout's paper space viewport.
            { "CVPORT", 2 },
            // File names are asked in dialogs (0: on the command line, as scripts do).
            { "FILEDIA", 1 },
        };

        // Mono's DoEvents, the host's message pump, skips the pre-processing that its message loops give a key (the
        // control's ProcessCmdKey, then the form's ProcessDialogKey: Return, Tab); a filter gives it there.
        static Application() => System.Windows.Forms.Application.AddMessageFilter(new KeyPreProcessing());

        protected Application() { }

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>True while no command runs in the active drawing.</summary>
        public static bool IsQuiescent => DocumentManager.MdiActiveDocument == null || DocumentManager.MdiActiveDocument.Editor.IsQuiescent;

        public static Window MainWindow { get; } = new Window { Text = "CadHost" };

        public static UserConfigurationManager UserConfigurationManager { get; } = new UserConfigurationManager();

        /// <summary>The automation preferences object (an <see cref="Interop.AcadPreferences"/>).</summary>
        public static object Preferences { get; } = new global::CadHost.Preferences();

        /// <summary>Raised while the host waits for the next command.</summary>
        public static event EventHandler Idle;

        public static event EventHandler QuitWillStart;

        public static event EventHandler BeginQuit;

        /// <summary>Raised with the variable's name when a set changes its value.</summary>
        internal static event Action<string> SystemVariableChanged;

        public static void SetSystemVariable(string name, object value)
        {
            // TILEMODE is the active drawing's: 1 shows the model, 0 the current paper space layout.
            if (string.Equals(name, "TILEMODE", StringComparison.OrdinalIgnoreCase) && DocumentManager.MdiActiveDocument != null)
            {
                DocumentManager.MdiActiveDocument.Database.TileMode = Convert.ToInt32(value) == 1;
                return;
            }
            object old;
            bool known = systemVariables.TryGetValue(name, out old);
            systemVariables[name] = value;
            if (!known || !Equals(old, value)) SystemVariableChanged?.Invoke(name);
        }

        internal static bool TryGetSystemVariable(string name, out object value) => systemVariables.TryGetValue(name, out value);

        /// <summary>Shows the WPF window modally, as its own dialog (WPF does not run in this console host).</summary>
        public static bool? ShowModalWindow(System.Windows.Window window)
        {
            return window.ShowDialog();
        }

        /// <summary>Shows the WPF window modally over the owner window.</summary>
        public static bool? ShowModalWindow(IntPtr owner, System.Windows.Window window)
        {
            return window.ShowDialog();
        }

        /// <summary>Shows the WPF window without waiting for it to close (WPF windows do not run under Mono).</summary>
        public static void ShowModelessWindow(System.Windows.Window window) => window.Show();

        public static object GetSystemVariable(string name)
        {
            if (string.Equals(name, "TILEMODE", StringComparison.OrdinalIgnoreCase) && DocumentManager.MdiActiveDocument != null)
                return (short)(DocumentManager.MdiActiveDocument.Database.TileMode ? 1 : 0);
            object value;
            if (!TryGetSystemVariable(name, out value))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Unknown system variable " + name);
            return value;
        }

        /// <summary>
        /// Calls each Idle handler; one that fails is reported, and one that cannot run here (it needs an assembly this
        /// machine lacks, such as the WPF ones) is dropped; then the WinForms idle event follows.
        /// </summary>
        internal static void RaiseIdle()
        {
            foreach (EventHandler handler in Idle?.GetInvocationList() ?? new Delegate[0])
            {
                try { handler(null, EventArgs.Empty); }
                catch (System.IO.FileNotFoundException ex)
                {
                    Idle -= handler;
                    global::CadHost.Host.Out.Write("\n" + handler.Method.DeclaringType?.Name + "." + handler.Method.Name + " cannot run here: " + ex.Message);
                }
                catch (System.Exception ex) { global::CadHost.Host.Out.Write("\n" + ex.GetType().Name + ": " + ex.Message); }
            }
            RunMessages(true);
        }

        /// <summary>
        /// The host's message loop: the queued messages (input, calls posted to the UI thread) run, then, when asked, the
        /// WinForms idle event is raised (Mono raises it from its internal driver class; without a display that class
        /// cannot start, and both are skipped).
        /// </summary>
        internal static void RunMessages(bool formsIdleEvent)
        {
            try
            {
                System.Windows.Forms.Application.DoEvents();
                if (formsIdleEvent) formsIdle?.Invoke(null, new object[] { EventArgs.Empty });
            }
            catch (TypeInitializationException) { }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is TypeInitializationException) { }
        }

        static readonly System.Reflection.MethodInfo formsIdle = typeof(System.Windows.Forms.Control).Assembly
            .GetType("System.Windows.Forms.XplatUI")?.GetMethod("RaiseIdle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

        /// <summary>Hands a key message, outside a WinForms message loop (those pre-process it), to the pre-processing of the control it goes to; a processed key goes no further.</summary>
        class KeyPreProcessing : System.Windows.Forms.IMessageFilter
        {
            public bool PreFilterMessage(ref System.Windows.Forms.Message m) => !System.Windows.Forms.Application.MessageLoop && m.Msg >= 0x100 && m.Msg <= 0x108
                && System.Windows.Forms.Control.FromHandle(m.HWnd)?.PreProcessControlMessage(ref m) == System.Windows.Forms.PreProcessControlState.MessageProcessed;
        }

        /// <summary>Calls each QuitWillStart, then each BeginQuit handler; one that fails is reported and the others still run.</summary>
        internal static void RaiseQuit()
        {
            foreach (EventHandler handler in Delegate.Combine(QuitWillStart, BeginQuit)?.GetInvocationList() ?? new Delegate[0])
            {
                try { handler(null, EventArgs.Empty); }
                catch (System.Exception ex) { global::CadHost.Host.Report(ex); }
            }
        }
    }
}
