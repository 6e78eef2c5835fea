// Stand-in for the map platform's error stack: messages pushed for the user, kept in memory, the last on top.
using System.Collections.Generic;

namespace ManagedInternal.ErrorStackWrapper
{
    public static class ErrorStack
    {
        public static Stack<string> Entries { get; } = new Stack<string>();

        public static void Push(string message)
        {
            Entries.Push(message);
        }
    }
}
