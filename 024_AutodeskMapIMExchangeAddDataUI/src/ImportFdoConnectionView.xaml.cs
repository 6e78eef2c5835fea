/*
 * Lets the user tick FDO connections in a list and confirm them with OK. OK stays disabled until
 * at least one item is selected. Checking any item enables OK at once, while unchecking scans the
 * listed connections again for one still selected.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Exchange.AddData.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for ImportFdoConnectionView.xaml
    /// </summary>
    public partial class ImportFdoConnectionView : Window
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ImportFdoConnectionView()
        {
            InitializeComponent();
            _btOK.IsEnabled = false;
        }

        /// <summary>
        /// Handle click on OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void _tviSelection_Checked(object sender, RoutedEventArgs e)
        {
            _btOK.IsEnabled = true;
        }

        private void _tviSelection_Unchecked(object sender, RoutedEventArgs e)
        {
            bool selected = false;
            // Each item is cast to ConnectionInformation, and the scan stops at the first selected
            // one.
            foreach (ImportFdoConnectionContext.ConnectionInformation source in _lvDataSources.Items)
            {
                if (source.IsSelected)
                {
                    selected = true;
                    break;
                }
            }
            if (_btOK.IsEnabled != selected)
                _btOK.IsEnabled = selected;
        }
    }
}
