// Stand-in for the framework's chained exception handler base: its own cases first, then the handlers of its chain in order.
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;

namespace Autodesk.Map.IM.ImportExport.Exceptions
{
    public abstract class ExceptionHandlerBase : IExceptionHandler
    {
        private readonly List<IExceptionHandler> chain = new List<IExceptionHandler>();

        protected ExceptionHandlerBase(bool directOutput)
        {
            DirectOutput = directOutput;
        }

        public bool DirectOutput { get; set; }

        public IList<string> Errors { get; } = new List<string>();

        public bool Handle(System.Exception exception)
        {
            if (HandleDerived(exception))
                return true;
            foreach (IExceptionHandler handler in chain)
            {
                // A chained handler gathers its messages; they are reported here the way this handler reports its own.
                bool direct = handler.DirectOutput;
                handler.DirectOutput = false;
                int known = handler.Errors.Count;
                bool handled = handler.Handle(exception);
                handler.DirectOutput = direct;
                if (!handled)
                    continue;
                for (int i = known; i < handler.Errors.Count; i++)
                    ShowError(handler.Errors[i]);
                return true;
            }
            return false;
        }

        /// <summary>The handler's own cases; the base knows none.</summary>
        protected virtual bool HandleDerived(System.Exception exception)
        {
            return false;
        }

        protected void AddToHandlerChain(IExceptionHandler handler)
        {
            chain.Add(handler);
        }

        /// <summary>Shows the message, or gathers it when output is not direct.</summary>
        protected void ShowError(string message)
        {
            if (DirectOutput)
                MessageBox.Show(message, ProductInfo.CurrentProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                Errors.Add(message);
        }
    }
}
