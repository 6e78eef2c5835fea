// Stand-in for the CAD host application itself (console): loads part assemblies, registers their commands and runs the command line on the input lines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    /// <summary>
    /// The console host: a line of input is a command name, prompts of a running command read the following lines,
    /// text sent for execution runs after the current command, and the end of input ends the session. A space ends
    /// a command name or a word answer as the end of a line does.
    /// </summary>
    public static class Host
    {
        static readonly Dictionary<string, Action> commands = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> globalNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly List<Assembly> loaded = new List<Assembly>();
        static readonly List<IExtensionApplication> extensions = new List<IExtensionApplication>();
        static readonly Dictionary<Document, Dictionary<Type, object>> commandObjects = new Dictionary<Document, Dictionary<Type, object>>();
        static readonly Queue<string> input = new Queue<string>();
        static readonly List<string> sent = new List<string>();
        static BlockingCollection<string> typed;
        static string rest;

        static Host()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
            AddCommand(null, "NEW", null, () => CoreApplication.DocumentManager.Add(null));
            AddCommand(null, "OPEN", null, OpenCommand);
            AddCommand(null, "QSAVE", null, () => SaveCommand(false));
            AddCommand(null, "SAVEAS", null, () => SaveCommand(true));
            AddCommand(null, "CLOSE", null, CloseCommand);
            AddCommand(null, "RIBBON", null, () => CoreApplication.SetSystemVariable("RIBBONSTATE", 1));
            AddCommand(null, "ZOOM", null, ZoomCommand);
            AddCommand(null, "SELECT", null, SelectCommand);
            AddCommand(null, "LIST", null, ListCommand);
        }

        /// <summary>Where messages and prompts are written.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>A setting of the program's configuration file, or <paramref name="defaultValue"/>.</summary>
        public static string Setting(string key, string defaultValue) => ConfigurationManager.AppSettings[key] ?? defaultValue;

        /// <summary>The assembly files named by the "Load" setting (';' between them, relative to the program's folder), in their order.</summary>
        public static IList<string> AssembliesToLoad => SettingFiles("Load");

        static IList<string> SettingFiles(string key) => Setting(key, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(f => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f.Trim()))).ToList();

        /// <summary>Loads an assembly as the host loads an application: calls Initialize of each extension application, then registers each command method.</summary>
        public static void Load(Assembly assembly)
        {
            if (loaded.Contains(assembly)) return;
            loaded.Add(assembly);
            Type[] types;
            // Types whose base cannot load here (WPF windows) are skipped; the others still register.
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            foreach (Type type in types.Where(IsExtensionApplication))
            {
                var extension = (IExtensionApplication)Activator.CreateInstance(type);
                extensions.Add(extension);
                try { extension.Initialize(); }
                catch (System.Exception ex) { Report(ex); }
            }
            foreach (Type type in types)
            {
                MethodInfo[] methods;
                try { methods = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
                catch (TypeLoadException) { continue; }
                foreach (MethodInfo method in methods)
                {
                    foreach (CommandMethodAttribute attribute in method.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                    {
                        MethodInfo target = method;
                        AddCommand(attribute.GroupName, attribute.GlobalName, null, () => target.Invoke(target.IsStatic ? null : CommandObject(target.DeclaringType), null));
                    }
                }
            }
        }

        static bool IsExtensionApplication(Type type)
        {
            // A type with a field of a type that cannot load here (WPF) is no extension application and has no commands.
            try { return typeof(IExtensionApplication).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null; }
            catch (TypeLoadException) { return false; }
        }

        public static void AddCommand(string group, string globalName, string localName, Action action)
        {
            commands[globalName] = action;
            globalNames[globalName] = globalName;
            if (!string.IsNullOrEmpty(localName))
            {
                commands[localName] = action;
                globalNames[localName] = globalName;
            }
        }

        public static void RemoveCommand(string globalName)
        {
            foreach (string name in globalNames.Where(p => string.Equals(p.Value, globalName, StringComparison.OrdinalIgnoreCase)).Select(p => p.Key).ToList())
            {
                commands.Remove(name);
                globalNames.Remove(name);
            }
        }

        /// <summary>Queues text as typed input (lines split at newlines); it runs after the current command has ended.</summary>
        public static void Queue(string text)
        {
            string[] lines = text.Replace("\x03", string.Empty).Split('\n');
            // A trailing newline submits the last line; it opens no further one.
            int count = text.EndsWith("\n") ? lines.Length - 1 : lines.Length;
            sent.AddRange(lines.Take(count));
        }

        /// <summary>
        /// Runs the commands read from <paramref name="commandLines"/> until its end. The lines are read off the UI
        /// thread, so that the message loop keeps running while none has come; they run on the UI thread in their order.
        /// </summary>
        public static void Run(TextReader commandLines)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = commandLines.ReadLine()) != null;) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            typed = lines;
            while (true)
            {
                CoreApplication.RaiseIdle();
                string line = NextLine(true);
                if (line == null) break;
                line = line.Trim();
                if (line.Length > 0) Execute(line);
            }
            typed = null;
        }

        /// <summary>Ends the session: raises the quit events and calls Terminate of each extension application.</summary>
        public static void Quit()
        {
            CoreApplication.RaiseQuit();
            foreach (IExtensionApplication extension in extensions)
            {
                try { extension.Terminate(); }
                catch (System.Exception ex) { Report(ex); }
            }
            Out.WriteLine();
        }

        /// <summary>Writes the prompt and returns the next input line, or null at the end of input.</summary>
        public static string Prompt(string message) => Prompt(message, false);

        /// <summary>
        /// Writes the prompt and returns the next answer, or null at the end of input. A word answer ends at a space as
        /// at the line's end, except within double quotes, which are dropped; the rest of the line answers next.
        /// </summary>
        public static string Prompt(string message, bool word) => Prompt(message, word, null);

        /// <summary>
        /// Writes the prompt and returns the next input line while <paramref name="waiting"/> holds; once it no longer
        /// does, the wait ends without taking a line and null is returned.
        /// </summary>
        public static string Prompt(string message, Func<bool> waiting) => Prompt(message, false, waiting);

        static string Prompt(string message, bool word, Func<bool> waiting)
        {
            Out.Write(message.StartsWith("\n") ? message : "\n" + message);
            Out.Write(message.EndsWith(" ") ? string.Empty : " ");
            string line = NextLine(false, waiting);
            if (word && line != null) line = TakeWord(line);
            Out.Write(line ?? (waiting == null || waiting() ? "*Cancel*" : string.Empty));
            return line;
        }

        static string TakeWord(string line)
        {
            var word = new StringBuilder();
            bool quoted = false;
            int i = 0;
            for (; i < line.Length && (quoted || line[i] != ' '); i++)
            {
                if (line[i] == '"') quoted = !quoted;
                else word.Append(line[i]);
            }
            if (i < line.Length) rest = line.Substring(i + 1);
            return word.ToString();
        }

        static void Execute(string line)
        {
            Out.Write("\nCommand: " + line);
            // The command name is the first word; the rest of the line answers its prompts.
            string name = TakeWord(line).TrimStart('_', '.');
            Action action;
            object variable;
            if (!commands.TryGetValue(name, out action) && CoreApplication.TryGetSystemVariable(name, out variable))
            {
                // A system variable's name asks for its new value; an empty line keeps it.
                string value = Prompt("Enter new value for " + name.ToUpperInvariant() + " <" + variable + ">:");
                int number = 0;
                if (string.IsNullOrEmpty(value)) return;
                if (variable is int && !int.TryParse(value, out number)) Out.Write("\nRequires an integer value.");
                else CoreApplication.SetSystemVariable(name, variable is int ? (object)number : value);
                return;
            }
            if (action == null)
            {
                Out.Write("\nUnknown command \"" + name.ToUpperInvariant() + "\".");
                return;
            }
            Document document = CoreApplication.DocumentManager.MdiActiveDocument;
            if (document != null)
            {
                document.CommandInProgress = globalNames[name].ToUpperInvariant();
                CoreApplication.DocumentManager.RaiseDocumentLockModeChanged(document, document.CommandInProgress);
            }
            try { action(); }
            catch (System.Exception ex) { Report(ex); }
            finally { if (document != null) document.CommandInProgress = string.Empty; }
            try { CoreApplication.DocumentManager.RunApplicationContextCallbacks(); }
            catch (System.Exception ex) { Report(ex); }
        }

        /// <summary>
        /// The next line: the rest of the current one, then text sent for execution, then a typed line. While none has
        /// come the message loop runs (windows take clicks and keys), at the command prompt (<paramref name="idle"/>)
        /// with the idle events; a wait that <paramref name="waiting"/> bounds ends, without a line, once it no longer holds.
        /// </summary>
        static string NextLine(bool idle = false, Func<bool> waiting = null)
        {
            while (true)
            {
                if (waiting != null && !waiting()) return null;
                if (rest != null)
                {
                    string line = rest;
                    rest = null;
                    return line;
                }
                if (input.Count > 0) return input.Dequeue();
                if (sent.Count > 0)
                {
                    sent.ForEach(input.Enqueue);
                    sent.Clear();
                    return input.Dequeue();
                }
                string next;
                if (typed == null || typed.IsCompleted) return null;
                if (typed.TryTake(out next, 20)) return next;
                if (idle) CoreApplication.RaiseIdle();
                else CoreApplication.RunMessages(false);
            }
        }

        static object CommandObject(Type type)
        {
            Document document = CoreApplication.DocumentManager.MdiActiveDocument;
            Dictionary<Type, object> objects;
            if (!commandObjects.TryGetValue(document, out objects)) commandObjects[document] = objects = new Dictionary<Type, object>();
            object instance;
            if (!objects.TryGetValue(type, out instance)) objects[type] = instance = Activator.CreateInstance(type);
            return instance;
        }

        static void OpenCommand()
        {
            string fileName = Prompt("Enter name of drawing to open:");
            if (!string.IsNullOrEmpty(fileName)) CoreApplication.DocumentManager.Open(fileName);
        }

        static void SaveCommand(bool askName)
        {
            Document document = CoreApplication.DocumentManager.MdiActiveDocument;
            if (document == null) return;
            string fileName = document.Database.Filename;
            if (askName || string.IsNullOrEmpty(fileName))
            {
                fileName = Prompt("Enter file name:");
                if (string.IsNullOrEmpty(fileName)) return;
            }
            fileName = Path.GetFullPath(fileName);
            document.Database.Save(fileName);
            document.Name = fileName;
            document.Window.Text = Path.GetFileName(fileName);
        }

        static void CloseCommand()
        {
            Document document = CoreApplication.DocumentManager.MdiActiveDocument;
            if (document != null && CoreApplication.DocumentManager.Close(document)) commandObjects.Remove(document);
        }

        /// <summary>ZOOM: Center (a point, then the view height) or Window (two corners) moves the one view; Extents keeps it, as the console host keeps no drawing extents.</summary>
        static void ZoomCommand()
        {
            Editor editor = CoreApplication.DocumentManager.MdiActiveDocument?.Editor;
            string option = Prompt("Specify zoom [Center/Extents/Window]:", true)?.TrimStart('_').ToUpperInvariant();
            if (editor == null || string.IsNullOrEmpty(option) || !"CW".Contains(option[0])) return;
            ViewTableRecord view = editor.GetCurrentView();
            PromptPointResult first = editor.GetPoint(option[0] == 'C' ? "Specify center point:" : "Specify first corner:");
            if (first.Status != PromptStatus.OK) return;
            if (option[0] == 'C')
            {
                PromptDoubleResult height = editor.GetDouble("Enter height:");
                if (height.Status != PromptStatus.OK) return;
                view.CenterPoint = new Point2d(first.Value.X, first.Value.Y);
                view.Height = height.Value;
            }
            else
            {
                PromptPointResult second = editor.GetPoint("Specify opposite corner:");
                if (second.Status != PromptStatus.OK) return;
                view.CenterPoint = new Point2d((first.Value.X + second.Value.X) / 2, (first.Value.Y + second.Value.Y) / 2);
                view.Height = Math.Abs(second.Value.Y - first.Value.Y);
            }
            editor.SetCurrentView(view);
        }

        /// <summary>SELECT: the entities of a line of handles become the pick-first set, and the document is told that it changed.</summary>
        static void SelectCommand()
        {
            Editor editor = CoreApplication.DocumentManager.MdiActiveDocument?.Editor;
            PromptSelectionResult selection = editor?.GetSelection(new PromptSelectionOptions());
            if (selection != null && selection.Status == PromptStatus.OK) editor.SetImpliedSelection(selection.Value.GetObjectIds());
        }

        /// <summary>LIST: the handle, type and layer of each entity in the drawing's model space, and whether it is closed and highlighted.</summary>
        static void ListCommand()
        {
            Database database = CoreApplication.DocumentManager.MdiActiveDocument?.Database;
            if (database == null) return;
            var blocks = (BlockTable)database.BlockTableId.GetObject(OpenMode.ForRead);
            foreach (ObjectId id in (BlockTableRecord)blocks[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForRead))
            {
                var entity = id.GetObject(OpenMode.ForRead) as Entity;
                if (entity != null) Out.Write("\n" + entity.Handle + " " + entity.GetType().Name + " Layer: " + entity.Layer + ((entity as Curve)?.Closed == true ? " closed" : string.Empty) + (entity.IsHighlighted ? " highlighted" : string.Empty));
            }
        }

        internal static void Report(System.Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Out.Write("\n" + ex.GetType().Name + ": " + ex.Message);
        }

        static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            Assembly known = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (known != null) return known;
            // The folders of the assemblies the host loaded and of the framework's plug-ins.
            foreach (string folder in loaded.Select(a => a.Location).Concat(SettingFiles("PlugIns")).Select(Path.GetDirectoryName).Distinct())
            {
                foreach (string file in new[] { name + ".dll", name + ".exe" }.Select(f => Path.Combine(folder, f)))
                    if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            return null;
        }
    }
}
