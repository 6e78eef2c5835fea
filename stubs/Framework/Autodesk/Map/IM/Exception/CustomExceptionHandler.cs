// Stand-in for the framework's caller-supplied exception handler: true when it has dealt with the exception.
namespace Autodesk.Map.IM.Exception
{
    public delegate bool CustomExceptionHandler(System.Exception ex, CanHandleExceptionResult result, Response action, string title);
}
