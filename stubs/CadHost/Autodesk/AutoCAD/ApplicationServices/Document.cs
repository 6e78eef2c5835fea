// Stand-in for the CAD host's open drawing: its database, editor, window, user data and pick-first set.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        private readonly Queue<string> pendingInput = new Queue<string>();

        internal Document(string name, Database database)
        {
            Name = name;
            Database = database;
            Editor = new Editor(this);
            Window = new Autodesk.AutoCAD.Windows.Window(IntPtr.Zero);
        }

        public string Name { get; }

        public Database Database { get; }

        public Editor Editor { get; }

        public Autodesk.AutoCAD.Windows.Window Window { get; }

        public Hashtable UserData { get; } = new Hashtable();

        public event EventHandler ImpliedSelectionChanged;

        /// <summary>Queues the text as typed input; the editor's prompts read it before the console.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            string[] lines = command.Replace("\r", "").Split('\n');
            int count = command.EndsWith("\n") ? lines.Length - 1 : lines.Length;
            for (int i = 0; i < count; i++)
                pendingInput.Enqueue(lines[i]);
        }

        /// <summary>The next input line: queued text first, then the console; null at end of input.</summary>
        internal string ReadLine()
        {
            return pendingInput.Count > 0 ? pendingInput.Dequeue() : Console.In.ReadLine();
        }

        internal void OnImpliedSelectionChanged()
        {
            ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
