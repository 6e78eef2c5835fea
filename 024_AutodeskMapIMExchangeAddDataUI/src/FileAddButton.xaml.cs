/*
 * A button that opens a multi-select file dialog built from the filter strings of registered
 * file-based source plugins. The chosen files go to the plugin whose filter was selected, and the
 * data sources it creates are registered with PluginManager. PluginManager also stores the last
 * filter index and string so the next dialog can preselect the same filter. Registering a plugin
 * shows the button, and removing the last one collapses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for AddFileButton.xaml
    /// </summary>
    public partial class AddFileButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// Maps each plugin to its list of dialog filter entries. The enumeration order of this
        /// dictionary decides the order of filters in the dialog.
        /// </summary>
        private Dictionary<AddDataSourceFilePlugIn, List<string>> srcFilePlugIn2Filters = new Dictionary<AddDataSourceFilePlugIn,List<string>>();
        public AddFileButton()
        {
            InitializeComponent();
            Click += AddFileButton_Click;
        }

        void AddFileButton_Click(object sender, RoutedEventArgs e)
        {
            List<AddDataSourceFilePlugIn> addDataSourceFilePlugInList = new List<AddDataSourceFilePlugIn>();
            List<string> filterStringList = new List<string>();

            addDataSourceFilePlugInList.Clear();
            filterStringList.Clear();
            var ofd = new OpenFileDialog();
            ofd.Multiselect = true;
            ofd.CheckFileExists = true;

            StringBuilder filter = new StringBuilder();
            // Flattens the map into two parallel lists with one slot per filter entry, so slot k
            // holds a filter string and the plugin that owns it. The dialog's FilterIndex counts
            // description|pattern pairs, so this alignment holds only if each entry is exactly one
            // pair.
            foreach (var item in srcFilePlugIn2Filters)
            {
                foreach (string w in item.Value)
                {
                    addDataSourceFilePlugInList.Add(item.Key);
                    filterStringList.Add(w);

                    if (filter.Length != 0)
                    {
                        filter.Append("|");
                    }

                    filter.Append(w);
                }
            }

            // With no registered filters, the dialog is not shown at all.
            if (filter.Length == 0)
            {
                return;
            }

            ofd.Filter = filter.ToString();
            // Restores the previous filter only if its 1-based index is still in range and the
            // entry at that position is still the same string, since the registered plugins may
            // have changed in the meantime.
            if (PluginManager.Instance.FileSourceOpenFileFilterIndex >= 1 && PluginManager.Instance.FileSourceOpenFileFilterIndex <= filterStringList.Count)
            {
                if (filterStringList[PluginManager.Instance.FileSourceOpenFileFilterIndex - 1] == PluginManager.Instance.FileSourceOpenFileFilterString)
                {
                    ofd.FilterIndex = PluginManager.Instance.FileSourceOpenFileFilterIndex;
                }
            }

            var result = ofd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // FilterIndex is 1-based. With entries "A|*.a" and "B|*.b", choosing the second
                // gives FilterIndex 2 and slot 1, and that slot's plugin receives every selected
                // file name together with the entry.
                int indexOfSelectedFile = ofd.FilterIndex - 1;
                AddDataSourceFilePlugIn theSelectedPlugIn = addDataSourceFilePlugInList[indexOfSelectedFile];

                string filterStringOfTheSelectedFile = filterStringList[indexOfSelectedFile];

                var dataSourceList = theSelectedPlugIn.CreateDataSources(ofd.FileNames, filterStringOfTheSelectedFile);

                // Sources are registered only if the plugin created at least one, but the filter
                // choice is remembered either way.
                if (dataSourceList != null && dataSourceList.Count > 0)
                {
                    PluginManager.Instance.RegisterNewSources(addDataSourceFilePlugInList[indexOfSelectedFile], dataSourceList);
                }

                PluginManager.Instance.FileSourceOpenFileFilterIndex = ofd.FilterIndex;
                PluginManager.Instance.FileSourceOpenFileFilterString = filterStringOfTheSelectedFile;
            }

        }

        public void RegisterFileBasedSourcePlugIn(AddDataSourceFilePlugIn plugIn) 
        {
            if (plugIn == null || plugIn.FilterStringList == null)
            {
                return;
            }

            // A plugin registered again keeps a single slot, and its filter list is replaced.
            if (!srcFilePlugIn2Filters.ContainsKey(plugIn))
            {
                srcFilePlugIn2Filters.Add(plugIn, plugIn.FilterStringList);
            }
            else
            {
                srcFilePlugIn2Filters[plugIn] = plugIn.FilterStringList;
            }

            this.Visibility = Visibility.Visible;
        }

        public void UnregisterFileBasedSourcePlugIn(AddDataSourceFilePlugIn plugIn) 
        {
            if (plugIn == null)
            {
                return;
            }

            if (srcFilePlugIn2Filters.ContainsKey(plugIn))
            {
                srcFilePlugIn2Filters.Remove(plugIn);
            }

            // Collapses the button once no plugin is left to supply filters.
            if (srcFilePlugIn2Filters.Count <= 0)
            {
                this.Visibility = Visibility.Collapsed;
            }
        }
    }
}
