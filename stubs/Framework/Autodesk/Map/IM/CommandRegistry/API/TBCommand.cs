// Stand-in for the framework's command attribute: marks a plug-in method as a command with its global name, scope and host-map flags.
using System;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    [AttributeUsage(AttributeTargets.Method)]
    public class TBCommand : Attribute
    {
        public TBCommand(string globalCommandName, string localCommandName, TBCommandFlags flags, string guid, MapCommandFlags mapCommandFlags, bool asynchronousCalls)
        {
            GlobalCommandName = globalCommandName;
            LocalCommandName = localCommandName;
            Flags = flags;
            Guid = guid;
            MapCommandFlags = mapCommandFlags;
            AsynchronousCalls = asynchronousCalls;
        }

        public string GlobalCommandName { get; }

        public string LocalCommandName { get; }

        public TBCommandFlags Flags { get; }

        public string Guid { get; }

        public MapCommandFlags MapCommandFlags { get; }

        public bool AsynchronousCalls { get; }

        /// <summary>Whether the host's command map gets the command (typeable in the host).</summary>
        public bool AddCommandToMap { get; set; } = true;
    }
}
