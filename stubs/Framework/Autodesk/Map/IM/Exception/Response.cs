// Stand-in for the framework's answer to a reported exception.
namespace Autodesk.Map.IM.Exception
{
    public enum Response
    {
        None,
        Ok,
        ExitProcess,
    }
}
