// Stand-in for the framework's exception handling of an application: the caller's handler first, then the framework's own exceptions as a message.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Forms
{
    public static class Extensions
    {
        /// <summary>
        /// True when the exception was dealt with: by <paramref name="handler"/>, or, for the framework's own
        /// <see cref="IndustryModelException"/>, by a message of the application; false leaves it to the caller.
        /// </summary>
        /// <summary>Handles the exception for the application of the document.</summary>
        public static bool HandleException(this System.Exception ex, Document document, string title = null, CustomExceptionHandler handler = null)
        {
            return ex.HandleException(document == null ? null : document.Application, title, handler);
        }

        public static bool HandleException(this System.Exception ex, Application application, string title = null, CustomExceptionHandler handler = null)
        {
            CanHandleExceptionResult result = ex is IndustryModelException ? CanHandleExceptionResult.Yes : CanHandleExceptionResult.No;
            if (handler != null && handler(ex, result, (ex as IndustryModelException)?.GetFixedResponse() ?? Response.None, title))
                return true;
            if (result == CanHandleExceptionResult.No)
                return false;
            application.MessageBox(ex.Message);
            return true;
        }
    }
}
