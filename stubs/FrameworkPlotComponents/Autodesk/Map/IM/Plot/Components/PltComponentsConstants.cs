// Stand-in for the plot components' constants: the fly-in's picture and the dialog buttons and menu entries not offered on plot feature classes.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Plot.Components
{
    public static class PltComponentsConstants
    {
        public const string PlotExplorerIcon = "PlotExplorer.ico";

        /// <summary>The toolbar buttons of a form dialog that plot features are not edited with (the plot library does it).</summary>
        public static ICollection<string> DisabledToolbarButtons { get; } = new List<string> { "New", "Copy", "Delete", "Digitize" };

        /// <summary>The context menu entries of a form dialog not offered on plot features.</summary>
        public static ICollection<string> DisabledMenus { get; } = new List<string> { "New", "Copy", "Delete" };
    }
}
