// Stand-in for the framework's explorer groups of a document, held in memory: a new document has its default group, selected.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Explorer
{
    public class GroupViewList : List<ExplorerGroup>
    {
        public GroupViewList()
        {
            Add(SelectedGroup = new ExplorerGroup("Default"));
        }

        public ExplorerGroup SelectedGroup { get; set; }

        /// <summary>The selected group; when none is, the first group if <paramref name="firstWhenNoneSelected"/>, else null.</summary>
        public ExplorerGroup GetSelectedExplorerGroup(bool firstWhenNoneSelected)
        {
            return SelectedGroup ?? (firstWhenNoneSelected ? this.FirstOrDefault() : null);
        }
    }
}
