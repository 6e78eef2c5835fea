// Stand-in for the CAD host's internal utilities: commands added at run time, and command text queued for execution.
using System;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>Registers <paramref name="func"/> under the global (and local) command name; the flags are any flags enum.</summary>
        public static void AddCommand(string cmdGroupName, string cmdGlobalName, string cmdLocalName, Enum cmdFlags, CommandCallback func)
        {
            global::CadHost.Host.AddCommand(cmdGroupName, cmdGlobalName, cmdLocalName, () => func());
        }

        public static void Do_Cmd(string command, bool echo, bool forceExecute, bool isLispCmd, bool wrapUpInactiveDoc)
        {
            global::CadHost.Host.Queue(command);
        }
    }
}
