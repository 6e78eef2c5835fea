// Stand-in for the plot components' running plot operations: each command on the plot library holds an entry while it runs.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Plot.Components.Runtime
{
    public class PltOperationStack
    {
        private readonly List<string> running = new List<string>();

        private PltOperationStack()
        {
        }

        public static PltOperationStack Instance { get; } = new PltOperationStack();

        public int RunningOperationsCount
        {
            get { lock (running) return running.Count; }
        }

        /// <summary>Marks the operation running until the returned object is disposed.</summary>
        public IDisposable Begin(string operationName)
        {
            lock (running)
                running.Add(operationName);
            return new Operation(this, operationName);
        }

        public void ClearRunningOperations()
        {
            lock (running)
                running.Clear();
        }

        private sealed class Operation : IDisposable
        {
            private PltOperationStack stack;
            private readonly string name;

            public Operation(PltOperationStack stack, string name)
            {
                this.stack = stack;
                this.name = name;
            }

            public void Dispose()
            {
                if (stack == null) return;
                lock (stack.running)
                    stack.running.Remove(name);
                stack = null;
            }
        }
    }
}
