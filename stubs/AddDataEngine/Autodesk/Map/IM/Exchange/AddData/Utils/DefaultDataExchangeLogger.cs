// Stand-in for the add-data engine's exchange log: the errors of an exchange, written to the trace.
using System.Diagnostics;

namespace Autodesk.Map.IM.Exchange.AddData.Utils
{
    public class DefaultDataExchangeLogger
    {
        public virtual void LogError(string errorMessage)
        {
            Trace.WriteLine("Add data error: " + errorMessage);
        }
    }
}
