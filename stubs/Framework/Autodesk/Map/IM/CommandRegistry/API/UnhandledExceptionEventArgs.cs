// Stand-in for the framework's arguments of an exception a document command did not handle: the handler may mark it handled.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class UnhandledExceptionEventArgs : System.EventArgs
    {
        public UnhandledExceptionEventArgs(System.Exception exception, Forms.Document document)
        {
            Exception = exception;
            Document = document;
        }

        public System.Exception Exception { get; }

        public Forms.Document Document { get; }

        public bool Handled { get; set; }
    }
}
