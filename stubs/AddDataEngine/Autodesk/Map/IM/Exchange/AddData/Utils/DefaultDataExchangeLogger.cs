// Stand-in for the add-data engine's exchange log: the messages of an exchange, kept in order, and written to the trace.
using System.Collections.Generic;
using System.Diagnostics;

namespace Autodesk.Map.IM.Exchange.AddData.Utils
{
    public class DefaultDataExchangeLogger
    {
        public IList<string> Errors { get; } = new List<string>();

        public IList<string> Messages { get; } = new List<string>();

        public virtual void LogError(string errorMessage)
        {
            Errors.Add(errorMessage);
            Trace.WriteLine("Add data error: " + errorMessage);
        }

        public virtual void LogMessage(string message)
        {
            Messages.Add(message);
            Trace.WriteLine("Add data: " + message);
        }
    }
}
