namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    using Autodesk.Map.IM.Exchange.AddData.Utils;

    using ManagedInternal;




    /// <summary>
    ///   Topobase UI data exchange UI logmessage
    /// </summary>
    public class DataExchangeLogger : DefaultDataExchangeLogger
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="DataExchangeLogger" /> class.
        /// </summary>
        public DataExchangeLogger()
            : base()
        {
        }

        /// <summary>
        /// Log a error message
        /// </summary>
        /// <param name="errorMessage"></param>
        public override void LogError(string errorMessage)
        {
            // The base logger records the message first, and then it is also pushed onto the host
            // application's error stack.
            base.LogError(errorMessage);
            ManagedInternal.ErrorStackWrapper.ErrorStack.Push(errorMessage);
        }
    }
}
