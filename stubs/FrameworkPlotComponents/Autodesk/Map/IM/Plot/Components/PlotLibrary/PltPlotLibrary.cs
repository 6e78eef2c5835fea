// Stand-in for the plot components' plot library control: the library's group tree of the connection, its selection, and the commands run on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary
{
    public class PltPlotLibrary : UserControl
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private IPlotConnection connection;
        private List<IPlotLibraryItem> selection = new List<IPlotLibraryItem>();
        private bool refreshing;

        public PltPlotLibrary()
        {
            Controls.Add(tree);
            tree.AfterSelect += (sender, e) =>
            {
                if (!refreshing)
                    Select(e.Node == null ? new IPlotLibraryItem[0] : new[] { (IPlotLibraryItem)e.Node.Tag });
            };
        }

        /// <summary>The plot connection whose library is shown; null shows none.</summary>
        public IPlotConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                selection = new List<IPlotLibraryItem>();
                RefreshTree();
            }
        }

        private bool isVisible = true;

        /// <summary>Whether the pane is to be shown (kept while its fly-in itself is hidden).</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                Visible = value;
            }
        }

        public bool ShowContextMenu { get; set; }

        /// <summary>Raised when the selection changed; with no arguments when nothing is selected.</summary>
        public event EventHandler<PltSelectionChangedEventArgs<ICollection<IPlotLibraryItem>>> SelectionChanged;

        /// <summary>Raised after a command ran on the library.</summary>
        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>Selects the items (library items of the shown library).</summary>
        public void Select(params IPlotLibraryItem[] items)
        {
            selection = items.Where(i => i != null).ToList();
            SelectionChanged?.Invoke(this, selection.Count == 0 ? null : new PltSelectionChangedEventArgs<ICollection<IPlotLibraryItem>>(selection.ToList()));
        }

        /// <summary>The selected items of the type.</summary>
        public ICollection<T> GetSelectedLibraryItems<T>() where T : class
        {
            return selection.OfType<T>().ToList();
        }

        /// <summary>Shows the library's group tree again, opened, the first selected item marked.</summary>
        public void RefreshTree()
        {
            refreshing = true;
            tree.Nodes.Clear();
            IPlotGroup root = null;
            try
            {
                if (connection != null && connection.Valid)
                    root = connection.Library.Root;
            }
            catch (LibraryItemRootMissingException)
            {
            }
            if (root != null)
            {
                tree.Nodes.Add(Node(root));
                tree.ExpandAll();
                tree.SelectedNode = Nodes(tree.Nodes[0]).FirstOrDefault(n => n.Tag == selection.FirstOrDefault());
            }
            refreshing = false;
        }

        private static IEnumerable<TreeNode> Nodes(TreeNode node)
        {
            return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(Nodes));
        }

        internal void OnCommandExecuted(IPltCommand command)
        {
            RefreshTree();
            CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(command));
        }

        private static TreeNode Node(IPlotLibraryItem item)
        {
            var node = new TreeNode(item.Name) { Tag = item };
            var group = item as IPlotLibraryGroup;
            if (group != null)
                foreach (IPlotLibraryItem child in group.Items)
                    node.Nodes.Add(Node(child));
            return node;
        }
    }
}
