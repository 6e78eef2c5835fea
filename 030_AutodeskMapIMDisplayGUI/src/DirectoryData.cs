/*
 * Represents one repository folder as a node of a folder tree. Children is built on first access
 * and then cached. Readable subfolders become nested DirectoryData nodes and *.tbdm files become
 * DisplayModelData nodes, folders first and each group sorted by name, ignoring case, in the
 * current culture. Every child receives the same application, so the whole tree shares it. Because
 * the disk is read only once per node, later changes to a folder are not reflected in a node that
 * was already expanded.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    using Autodesk.Map.IM.Tools.Extensions;

    /// <summary>
    /// A folder of the display model repository as a tree node. Its children, read when first asked
    /// for, are its readable subfolders and then its display model files, each sorted by name.
    /// </summary>
    public class DirectoryData
    {
        private readonly Autodesk.Map.IM.Forms.Application application;
        /// <summary>
        /// Null until Children is first read; after that it holds the cached list.
        /// </summary>
        private ObservableCollection<object> children;

        public DirectoryData(Autodesk.Map.IM.Forms.Application application, DirectoryInfo directory)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            this.application = application;
            this.Directory = directory;
        }

        public DirectoryInfo Directory { get; private set; }

        public string Name
        {
            get { return this.Directory.Name; }
        }

        public string ToolTip
        {
            get { return this.Directory.FullName; }
        }

        public ObservableCollection<object> Children
        {
            get
            {
                if (this.children == null)
                {
                    this.children = new ObservableCollection<object>();
                    // Subfolders that fail IsReadable are left out of the tree entirely.
                    foreach (DirectoryInfo folder in this.Directory.GetDirectories()
                        .Where(folder => folder.IsReadable()).OrderBy(folder => folder.Name, StringComparer.CurrentCultureIgnoreCase))
                    {
                        this.children.Add(new DirectoryData(this.application, folder));
                    }

                    // Only files matching *.tbdm are listed; other files in the folder are
                    // ignored.
                    foreach (FileInfo file in this.Directory.GetFiles("*.tbdm")
                        .OrderBy(file => file.Name, StringComparer.CurrentCultureIgnoreCase))
                    {
                        this.children.Add(new DisplayModelData(this.application, file));
                    }
                }

                // The same collection instance is returned on every read, so a binding keeps
                // seeing one list.
                return this.children;
            }
        }
    }
}
