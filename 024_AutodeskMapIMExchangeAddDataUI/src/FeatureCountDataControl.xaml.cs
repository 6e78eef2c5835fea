/*
 * Code-behind for a WPF user control whose layout is defined entirely in its XAML; constructing it
 * only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// FeatureCountDataControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeatureCountDataControl : UserControl
    {
        public FeatureCountDataControl()
        {
            InitializeComponent();
        }
    }
}
