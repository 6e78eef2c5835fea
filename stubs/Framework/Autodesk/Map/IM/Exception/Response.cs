// Stand-in for the framework's answer to a reported exception, and how the operation goes on after it.
namespace Autodesk.Map.IM.Exception
{
    public enum Response
    {
        None,
        ExitProcess,
        CanContinue,
        Ignore,
        Stop,
        Abort,
    }
}
