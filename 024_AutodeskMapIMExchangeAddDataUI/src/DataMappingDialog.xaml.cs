/*
 * Hosts the data mapping window and lets Escape close it.
 */
using System.Windows;
using System.Windows.Input;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for DataMappingDialog.xaml
    /// </summary>
    public partial class DataMappingDialog : Window
    {
        public DataMappingDialog()
        {
            InitializeComponent();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marking the key handled stops Escape from travelling on once the window closes.
                e.Handled = true;
                this.Close();
            }
        }
    }
}
