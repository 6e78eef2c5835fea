using System;
using System.Windows.Threading;
using log4net;

namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>
    /// Reports an exception that a ribbon control or command could not handle: it is logged and shown in the
    /// framework's exception dialog.
    /// </summary>
    internal static class ModuleExceptionHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ModuleExceptionHandler));

        /// <summary>Logs and shows the exception at once.</summary>
        public static void HandleException(System.Exception exception)
        {
            log.Error(exception.Message, exception);
            ExceptionDialog.Dialog.ShowExceptionDialog(exception, false);
        }

        /// <summary>
        /// Logs the exception and shows it once the dispatcher of the calling thread is idle, so a handler of a ribbon
        /// event returns before the dialog opens.
        /// </summary>
        public static void HandleExceptionAsync(System.Exception exception)
        {
            log.Error(exception.Message, exception);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => ExceptionDialog.Dialog.ShowExceptionDialog(exception, false)));
        }
    }
}
