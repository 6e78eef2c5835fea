// Stand-in for the framework's judgement of an exception raised on a connection: framework errors are reported and the operation goes on, others stop it.
namespace Autodesk.Map.IM.Exception
{
    public static class ExceptionExtensions
    {
        public static CanHandleExceptionResult CanHandleException(this System.Exception ex, Data.TBConnection connection)
        {
            return ex is IndustryModelException ? CanHandleExceptionResult.Yes : CanHandleExceptionResult.No;
        }
    }
}
