// Stand-in for the framework's application object (real start code): services, the command registry, documents and the plug-ins of the loaded parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Sys;
using log4net;

namespace Autodesk.Map.IM.Forms
{
    public class Application : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Application));
        private readonly List<Type> plugInTypes;
        private readonly List<ApplicationPlugIn> plugIns;
        private readonly List<Type> flyInTypes;

        /// <summary>Starts an application on the local system connection with the plug-ins of the parts the settings name.</summary>
        public Application()
            : this(LocalSysConnectionManager.Instance.LocalSysConnection, Init.StartSettings.LoadPlugInAssemblies())
        {
        }

        /// <summary>
        /// Starts an application: registers the default command registry, the undo service and the display settings, finds
        /// the plug-in classes of the given assemblies, and loads the application plug-ins
        /// (PreLoad, Load, InitComplete, each step for all plug-ins before the next).
        /// </summary>
        public Application(SysConnection connection, IEnumerable<Assembly> plugInAssemblies)
        {
            Connection = connection;
            Services = new ServiceRegistry();
            Documents = new Documents(this);
            Active = this;
            Services.RegisterService(new DefaultCommandRegistry(this));
            Services.RegisterService(new UndoService());
            Services.RegisterService(new Display.Settings.DisplaySettings());
            Services.RegisterService(new Data.SpatialQueryService.DefaultSpatialQueryService());
            Services.RegisterService(new SpatialService.DefaultSpatialService());
            plugInTypes = plugInAssemblies.SelectMany(GetLoadableTypes)
                .Where(IsPlugInType)
                .ToList();
            flyInTypes = plugInAssemblies.SelectMany(GetLoadableTypes)
                .Where(t => typeof(Desktop.DocumentFlyIn).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            plugIns = CreatePlugIns<ApplicationPlugIn>(p => p.Application = this);
            RunStep(plugIns, p => p.OnPreLoad(this, EventArgs.Empty));
            RunStep(plugIns, p => p.OnLoad(this, EventArgs.Empty));
            RunStep(plugIns, p => p.OnInitComplete(this, EventArgs.Empty));
            if (Active == this)
                ApplicationActivated?.Invoke(this, new Events.ApplicationActivatedEventArgs(this));
            // A listener that fails is logged; it does not undo the start.
            foreach (Events.ApplicationInitializedHandler handler in ApplicationInitialized?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(this, new Events.ApplicationInitializedEventArgs(this));
                }
                catch (System.Exception ex)
                {
                    LogFailure("A listener of the application's start failed.", ex, handler.Method.DeclaringType.Assembly);
                }
            }
        }

        /// <summary>Raised when an application has started (after its plug-ins' InitComplete).</summary>
        public static event Events.ApplicationInitializedHandler ApplicationInitialized;

        /// <summary>Raised when another application (or none) becomes the active one.</summary>
        public static event Events.ApplicationActivatedHandler ApplicationActivated;

        /// <summary>Raised when the application is disposed, before its plug-ins unload.</summary>
        public event EventHandler Unload;

        /// <summary>Makes this the active application.</summary>
        public void Activate()
        {
            if (Active == this)
                return;
            Active = this;
            ApplicationActivated?.Invoke(this, new Events.ApplicationActivatedEventArgs(this));
        }

        /// <summary>The application started last and not yet disposed.</summary>
        public static Application Active { get; private set; }

        /// <summary>Raised when a document of the workspace has been opened.</summary>
        public event EventHandler WorkspaceOpened;

        public event EventHandler WorkspaceRefreshed;

        /// <summary>Raised before the workspace is closed; a handler may cancel the close.</summary>
        public event EventHandler<Events.CancelEventArgs> WorkspaceClosing;

        /// <summary>
        /// Closes the workspace unless a WorkspaceClosing handler cancels: WorkspaceClose, then every
        /// document closes, then WorkspaceClosed. Returns whether it closed.
        /// </summary>
        public bool CloseWorkspace()
        {
            var closing = new Events.CancelEventArgs();
            WorkspaceClosing?.Invoke(this, closing);
            if (closing.Cancel)
                return false;
            WorkspaceClose?.Invoke(this, EventArgs.Empty);
            foreach (Document document in Documents.ToList())
                Documents.CheckOut(document.Name);
            WorkspaceClosed?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>Raised before the workspace's documents are closed.</summary>
        public event EventHandler WorkspaceClose;

        /// <summary>Raised after the workspace's documents were closed.</summary>
        public event EventHandler WorkspaceClosed;

        /// <summary>Raised when the application switches between editing and viewing.</summary>
        public event EventHandler EditModeChanged;

        public ServiceRegistry Services { get; }

        /// <summary>The map the application works in: that of the registered map interface service, else null.</summary>
        public Map.MapInterface MapInterface => Services.GetService<Map.MapServices.MapInterfaceService.IMapInterfaceService>()?.MapInterface;

        public Documents Documents { get; }

        public SysConnection Connection { get; }

        /// <summary>The application's settings.</summary>
        public Settings.Database Settings { get; } = new Settings.Database();

        /// <summary>The folder of the report files (start setting "ReportDirectory").</summary>
        public string ReportDirectory
        {
            get { return Init.StartSettings.ResolvePath(Init.StartSettings.ReportDirectory); }
        }

        /// <summary>The folder of the program's assemblies.</summary>
        public string BinDirectory
        {
            get { return InstallationInfo.RootDirectory.FullName; }
        }

        /// <summary>The open workspace, null before one is opened.</summary>
        public Workspace Workspace { get; protected set; }

        /// <summary>The id of the user running the program: the system's user name.</summary>
        public string UserId => Environment.UserName;

        private User desktopUser;

        /// <summary>The user logged in to the system connection, else the system's user (no administrator).</summary>
        public User User => (User)Connection.SelectedUser ?? (desktopUser ?? (desktopUser = new User(UserId, false)));

        public string Username => User.Name;

        /// <summary>The open form dialogs of the application.</summary>
        public IList<Dialog> Dialogs { get; } = new List<Dialog>();

        public Desktop.ApplicationDesktop Desktop { get; } = new Desktop.ApplicationDesktop();

        public IList<ApplicationPlugIn> PlugIns
        {
            get { return plugIns; }
        }

        public void MessageBox(string text)
        {
            System.Windows.Forms.MessageBox.Show(text, ProductInfo.CurrentProductName);
        }

        public void MessageBox(string text, string title, System.Windows.Forms.MessageBoxIcon icon)
        {
            System.Windows.Forms.MessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, icon);
        }

        public void MsgBox(string text)
        {
            MessageBox(text);
        }

        /// <summary>Logs the error and shows the message under the title (the product's name when none).</summary>
        public void ShowErrorMessage(System.Exception ex, string title, string message)
        {
            log.Error(message, ex);
            MessageBox(message, title ?? ProductInfo.CurrentProductName, System.Windows.Forms.MessageBoxIcon.Error);
        }

        public void ShowHelp(string topic)
        {
            Util.Help.HelpUtility.ShowDesktopHelp(null, topic);
        }

        /// <summary>Makes one plug-in of each found class of kind T whose licence is available.</summary>
        internal List<T> CreatePlugIns<T>(Action<T> attach) where T : PlugIn
        {
            var result = new List<T>();
            foreach (Type type in plugInTypes.Where(typeof(T).IsAssignableFrom))
            {
                try
                {
                    var plugIn = (T)Activator.CreateInstance(type, true);
                    attach(plugIn);
                    if (plugIn.LicenseAvailable())
                        result.Add(plugIn);
                    else
                        log.InfoFormat("Plug-in {0} is not loaded: no licence.", type.FullName);
                }
                catch (System.Exception ex)
                {
                    log.Error("Plug-in " + type.FullName + " could not be created.", ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Makes the document's fly-ins (one of each found class) and runs their start: PreLoad for all, then
        /// InitComplete for all; each is put on the document's desktop. One that fails is logged and dropped.
        /// </summary>
        internal void LoadFlyIns(Document document)
        {
            var flyIns = new List<Desktop.DocumentFlyIn>();
            foreach (Type type in flyInTypes)
            {
                try
                {
                    var flyIn = (Desktop.DocumentFlyIn)Activator.CreateInstance(type);
                    flyIn.Document = document;
                    flyIns.Add(flyIn);
                }
                catch (System.Exception ex)
                {
                    log.Error("Fly-in " + type.FullName + " could not be created.", ex);
                }
            }
            foreach (Action<Desktop.DocumentFlyIn> step in new Action<Desktop.DocumentFlyIn>[] { f => f.OnPreLoad(document, EventArgs.Empty), f => f.OnFlyInInitComplete(document, EventArgs.Empty) })
            {
                foreach (Desktop.DocumentFlyIn flyIn in flyIns.ToList())
                {
                    try
                    {
                        step(flyIn);
                    }
                    catch (System.Exception ex)
                    {
                        log.Error("Fly-in " + flyIn.GetType().FullName + " failed and is unloaded.", ex);
                        flyIns.Remove(flyIn);
                    }
                }
            }
            foreach (Desktop.DocumentFlyIn flyIn in flyIns)
                document.Desktop.SwitchFlyIns.FlyIns.Add(flyIn);
        }

        /// <summary>Unloads the document's fly-ins and takes them off its desktop.</summary>
        internal static void UnloadFlyIns(Document document)
        {
            foreach (Desktop.FlyInContainer container in new[] { document.Desktop.SwitchFlyIns, document.Desktop.AddOnFlyIns })
            {
                foreach (Desktop.DocumentFlyIn flyIn in container.FlyIns.OfType<Desktop.DocumentFlyIn>().ToList())
                {
                    try
                    {
                        flyIn.OnUnload(document, EventArgs.Empty);
                        flyIn.Dispose();
                    }
                    catch (System.Exception ex)
                    {
                        log.Error("Fly-in " + flyIn.GetType().FullName + " failed to unload.", ex);
                    }
                    container.FlyIns.Remove(flyIn);
                }
            }
        }

        /// <summary>Runs one lifecycle step on every plug-in; one that fails is logged and dropped.</summary>
        internal static void RunStep<T>(IList<T> plugIns, Action<T> step) where T : PlugIn
        {
            foreach (T plugIn in plugIns.ToList())
            {
                try
                {
                    step(plugIn);
                }
                catch (System.Exception ex)
                {
                    LogFailure("Plug-in " + plugIn.GetType().FullName + " failed and is unloaded.", ex, plugIn.GetType().Assembly);
                    plugIns.Remove(plugIn);
                }
            }
        }

        internal void RaiseWorkspaceOpened()
        {
            WorkspaceOpened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The assemblies whose classes the runtime could not all load, each logged once.</summary>
        private static readonly HashSet<Assembly> unloadableAssemblies = new HashSet<Assembly>();

        /// <summary>
        /// A concrete plug-in class with a parameterless constructor. A class the runtime cannot load (e.g. one with
        /// a field of a WPF type where WPF is missing, as under Mono) is left out; its assembly is logged once, in one line.
        /// </summary>
        private static bool IsPlugInType(Type type)
        {
            try
            {
                return typeof(PlugIn).IsAssignableFrom(type) && !type.IsAbstract
                    && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            }
            catch (TypeLoadException ex)
            {
                LogFailure("Plug-in candidates of " + type.Assembly.GetName().Name + " could not be loaded, e.g. " + type.FullName + ":", ex, type.Assembly);
                return false;
            }
        }

        /// <summary>Logs a failure; one of a class the runtime cannot load is logged once an assembly, in one line.</summary>
        private static void LogFailure(string message, System.Exception ex, Assembly assembly)
        {
            if (!(ex is TypeLoadException))
                log.Error(message, ex);
            else if (unloadableAssemblies.Add(assembly))
                log.Error(message + " " + ex.Message);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        /// <summary>Closes every document, unloads the application plug-ins (last loaded first) and disposes the services.</summary>
        public virtual void Dispose()
        {
            bool workspaceOpen = Documents.Count > 0;
            if (workspaceOpen)
                WorkspaceClose?.Invoke(this, EventArgs.Empty);
            Unload?.Invoke(this, EventArgs.Empty);
            foreach (Document document in Documents.ToList())
                Documents.CheckOut(document.Name);
            if (workspaceOpen)
                WorkspaceClosed?.Invoke(this, EventArgs.Empty);
            var reversed = Enumerable.Reverse(plugIns).ToList();
            RunStep(reversed, p => p.OnUnload(this, EventArgs.Empty));
            plugIns.Clear();
            Services.Clear();
            if (Active == this)
            {
                Active = null;
                ApplicationActivated?.Invoke(this, new Events.ApplicationActivatedEventArgs(null));
            }
        }
    }
}
