// Stand-in for the framework's verdict on an exception: whether the application knows how to report it, and how the operation that raised it goes on.
namespace Autodesk.Map.IM.Exception
{
    public class CanHandleExceptionResult
    {
        /// <summary>An exception the application does not know: the operation stops.</summary>
        public static readonly CanHandleExceptionResult No = new CanHandleExceptionResult(Response.Stop);

        /// <summary>A framework error reported as a message: the operation may go on with its next item.</summary>
        public static readonly CanHandleExceptionResult Yes = new CanHandleExceptionResult(Response.CanContinue);

        public CanHandleExceptionResult(Response response)
        {
            Response = response;
        }

        public Response Response { get; }
    }
}
