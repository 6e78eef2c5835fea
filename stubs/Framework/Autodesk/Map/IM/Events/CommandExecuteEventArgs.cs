// Stand-in for the framework's event data of a command a connection executes: its text.
using System;

namespace Autodesk.Map.IM.Events
{
    public class CommandExecuteEventArgs : EventArgs
    {
        public CommandExecuteEventArgs(string commandText)
        {
            CommandText = commandText;
        }

        public string CommandText { get; }
    }
}
