// Stand-in for the framework's verdict on an exception: whether the application knows how to report it.
namespace Autodesk.Map.IM.Exception
{
    public enum CanHandleExceptionResult
    {
        No,
        Yes,
    }
}
