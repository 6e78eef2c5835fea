// Stand-in for the plot components' notice that a command on the plot library ran.
using System;

namespace Autodesk.Map.IM.Plot.Components
{
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(IPltCommand command)
        {
            Command = command;
        }

        public IPltCommand Command { get; }
    }
}
