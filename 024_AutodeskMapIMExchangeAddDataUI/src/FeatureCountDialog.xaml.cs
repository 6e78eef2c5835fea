/*
 * Code-behind for a modal WPF window whose extract button sets DialogResult to true and closes it,
 * which is the value ShowModalWindow hands back to its caller.
 */
using System.Windows;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Utils;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// FeatureCountDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FeatureCountDialog : Window
    {
        public FeatureCountDialog()
        {
            InitializeComponent();
        }

        private void Extrac_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
