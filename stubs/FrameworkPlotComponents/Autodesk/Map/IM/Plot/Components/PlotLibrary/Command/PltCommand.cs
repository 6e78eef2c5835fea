// Stand-in for the plot components' base of the plot library's commands: runs the command's work as a running plot operation (its errors shown by the plot exception handler), then tells the library.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Components.Runtime;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    public abstract class PltCommand : IPltCommand
    {
        protected PltCommand(PltPlotLibrary library)
        {
            Library = library;
        }

        protected PltPlotLibrary Library { get; }

        public bool Succeeded { get; private set; }

        public void Execute()
        {
            Succeeded = false;
            try
            {
                using (PltOperationStack.Instance.Begin(GetType().Name))
                {
                    Succeeded = Run();
                }
            }
            catch (System.Exception exception)
            {
                // The plot API's and the library's errors reach the user as their messages; others go on.
                if (!new PltGlobalExceptionHandler(true, true).Handle(exception))
                    throw;
            }
            Library.OnCommandExecuted(this);
        }

        /// <summary>The command's work; true when done.</summary>
        protected abstract bool Run();

        /// <summary>
        /// Renders the plot into a new drawing of the host (its layout set to the plot's plotter and paper);
        /// when asked, the layout is then sent to the plotter. Returns the plot drawing; null when a handler
        /// of the rendering canceled it.
        /// </summary>
        internal static PltPlotDwg RenderPlot(IPlotBase plot, bool sendToPlotter)
        {
            using (var renderer = new PltPlotRenderer(plot))
            {
                renderer.ShowProgressBar = false;
                renderer.MarkPlotRendered = true;
                renderer.Render();
                if (renderer.Canceled)
                    return null;
                if (sendToPlotter)
                    renderer.PlotDwg.GetPlotLayout(false, null).SendToPlotter(false, 1, true);
                return renderer.PlotDwg;
            }
        }

        /// <summary>The items of the type among the items and in groups (and their sub groups) among them.</summary>
        internal static IList<T> ItemsOf<T>(IEnumerable<IPlotLibraryItem> items) where T : IPlotLibraryItem
        {
            var found = new List<T>();
            foreach (IPlotLibraryItem item in items)
            {
                if (item is T)
                    found.Add((T)item);
                if (item is IPlotLibraryGroup)
                    found.AddRange(ItemsOf<T>(((IPlotLibraryGroup)item).Items));
            }
            return found.Distinct().ToList();
        }
    }
}
