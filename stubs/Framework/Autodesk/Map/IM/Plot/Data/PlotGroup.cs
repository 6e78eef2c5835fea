// Stand-in for the framework's group of the plot library: holds sub groups, plot templates (in template groups) and plots.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotGroup : IPlotGroup
    {
        private readonly PlotLibrary library;

        internal PlotGroup(PlotLibrary library, PlotGroup parent, string name, bool isTemplateGroup)
        {
            this.library = library;
            ParentGroup = parent;
            Name = name;
            IsTemplateGroup = isTemplateGroup;
        }

        public string Name { get; set; }

        public IPlotLibraryGroup ParentGroup { get; }

        /// <summary>Whether the group holds plot templates.</summary>
        public bool IsTemplateGroup { get; }

        public ICollection<IPlotLibraryItem> Items { get; } = new List<IPlotLibraryItem>();

        public IPlotGroup CreateTemplateGroup(string name)
        {
            var group = new PlotGroup(library, this, name ?? "Templates", true);
            Items.Add(group);
            return group;
        }

        public PlotGroup CreateGroup(string name)
        {
            var group = new PlotGroup(library, this, name, false);
            Items.Add(group);
            return group;
        }

        /// <summary>A new plot template of the group, one sheet of the given cover and scale.</summary>
        public PlotTemplate CreateTemplate(string name)
        {
            var template = new PlotTemplate(library, this, name);
            Items.Add(template);
            return template;
        }

        internal void Add(IPlotLibraryItem item)
        {
            Items.Add(item);
        }

        internal IEnumerable<IPlotLibraryItem> AllItems()
        {
            return Items.Concat(Items.OfType<PlotGroup>().SelectMany(g => g.AllItems()));
        }

        public override string ToString() => Name;
    }
}
