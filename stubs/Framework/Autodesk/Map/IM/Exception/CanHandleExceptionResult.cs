// Stand-in for the framework's verdict on an exception: whether the application knows how to report it, and how the operation that raised it goes on.
namespace Autodesk.Map.IM.Exception
{
    public class CanHandleExceptionResult
    {
        /// <summary>An exception the application does not know: the operation stops.</summary>
        public static readonly CanHandleExceptionResult No = new CanHandleExceptionResult(false, Response.Stop);

        /// <summary>A framework error reported as a message: the operation may go on with its next item.</summary>
        public static readonly CanHandleExceptionResult Yes = new CanHandleExceptionResult(true, Response.CanContinue);

        public CanHandleExceptionResult(bool canHandle, Response response)
        {
            CanHandle = canHandle;
            Response = response;
        }

        public bool CanHandle { get; }

        public Response Response { get; }
    }
}
