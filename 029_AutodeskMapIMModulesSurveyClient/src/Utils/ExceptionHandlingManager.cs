/*
 * Reports errors to the user of the survey client. ShowExceptionDialog first offers the exception
 * to the Industry Model HandleException call, passing the current document, the application name
 * and CustomExceptionHandler, and opens the generic exception dialog only when that call returns
 * false. ShowDataDialog logs a warning and shows an error message box. The box holds the caller's
 * text followed by the exception text, where nested IndustryModelException chains are flattened by
 * ExceptionMessage.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using JetBrains.Annotations;
using log4net;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    class ExceptionHandlingManager
    {
        // Wiill be used to construct the full message of
        // the exceptiondialog
        private static bool showInnerException = true;
        // Will be used to decide if the system (comes from outside industry modeling) exception should be
        // shown
        private static bool showSystemException = true;

        public static void ShowExceptionDialog(System.Exception exception)
        {
            // CustomExceptionHandler is handed in here so that MapGuide unclassified exceptions
            // get their own dialog.
            var result = exception.HandleException(WeakSingleton<SurveyApplication>.Instance.Document, SurveyPlugIn.ApplicationName, CustomExceptionHandler);
            if (!result)
            {
                Autodesk.Map.IM.ExceptionDialog.Dialog.ShowExceptionDialog(exception, true, false);
            }
        }

        public static void ShowDataDialog(System.Exception exception, string message)
        {
            ShowDialog(exception, message);
        }

        private static void ShowDialog([NotNull]System.Exception exception, [NotNull]string message)
        {
            // This first check throws only when both arguments are missing. An empty message on
            // its own is rejected by the next check.
            if (exception == null
                && string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("exception");
            }
            if (String.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("message");
            }

            ILog log = LogManager.GetLogger(typeof(ExceptionHandlingManager));
            log.Warn(message, exception);

             string title = Resources.TBSurveyError;

            String MessageIm;
            if (exception is IndustryModelException)
                MessageIm = ExceptionMessage((IndustryModelException)exception);
            else
                MessageIm = exception.Message;

            // Add IM exception to message
            if (!String.IsNullOrEmpty(message))
                message += Environment.NewLine;
            message += MessageIm;

            var app = WeakSingleton<SurveyApplication>.Instance;
            // Show exception dialog
            MessageBox.Show(app, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Builds the text recursively, one line per IndustryModelException level. For example,
        /// "Save failed" with an inner IM exception "Lock held", which wraps a system exception
        /// "Timeout", gives "Save failed\nLock held\nTimeout".
        /// </summary>
        private static string ExceptionMessage(IndustryModelException ex)
        {
            String message = ex.Message;
            if (showInnerException && ex.InnerException != null)
            {
                if (message != string.Empty)
                    message += Environment.NewLine;

                if (ex.InnerException is IndustryModelException)
                    message += ExceptionMessage((IndustryModelException)ex.InnerException);
                else
                {
                    // A non-IM inner message is skipped if it is empty or already present in the
                    // text, which avoids repeating the same text.
                    if (showSystemException && !String.IsNullOrEmpty(ex.InnerException.Message) && !message.Contains(ex.InnerException.Message))
                        message += ex.InnerException.Message;
                }
            }
            return message;
        }

        /// <summary>
        /// Returns true only for MgUnclassifiedException, after showing it. Every other exception
        /// returns false and is left to the caller.
        /// </summary>
        private static bool CustomExceptionHandler(System.Exception ex, CanHandleExceptionResult result, Response action, string title)
        {
            bool handled = false;

            if (ex is OSGeo.MapGuide.MgUnclassifiedException)
            {
                Autodesk.Map.IM.ExceptionDialog.Dialog.ShowExceptionDialog(null, ex, false, true);
                handled = true;
            }

            return handled;
        }
    }
}
