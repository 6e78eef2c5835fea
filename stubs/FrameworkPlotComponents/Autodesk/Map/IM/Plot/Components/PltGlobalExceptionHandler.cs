// Stand-in for the plot components' exception handler: the plot library's own errors, then the plot API's handler chain.
using System.IO;
using Autodesk.Map.IM.ImportExport.Exceptions;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    public class PltGlobalExceptionHandler : ExceptionHandlerBase
    {
        /// <param name="newInstances">True to chain new instances of the plot API's handlers, false for the shared ones.</param>
        /// <param name="directOutput">True to show messages at once, false to gather them.</param>
        public PltGlobalExceptionHandler(bool newInstances, bool directOutput)
            : base(directOutput)
        {
            AddToHandlerChain(Autodesk.Map.IM.Plot.Api.PlotApiExceptionHandler.GetHandler(newInstances));
        }

        protected override bool HandleDerived(System.Exception exception)
        {
            if (exception is LibraryItemRootMissingException || exception is LibraryItemRootDuplicateException)
            {
                ShowError("The plot library is damaged: " + exception.Message);
                return true;
            }
            if (exception is IOException || exception is System.UnauthorizedAccessException)
            {
                ShowError("A plot file could not be written or deleted: " + exception.Message);
                return true;
            }
            return false;
        }
    }
}
