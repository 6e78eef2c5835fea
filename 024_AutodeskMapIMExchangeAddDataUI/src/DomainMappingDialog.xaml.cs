/*
 * Fills the dialog's combo boxes with a list of domain strings. The Unspecified resource entry is
 * sorted first, and choosing it clears the selection. The Domain list is one shared instance: each
 * combo box that loads changes and sorts it in place before binding to it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for DomainMappingDialog.xaml
    /// </summary>
    public partial class DomainMappingDialog : Window
    {
        /// <summary>
        /// Get or set the list of domain string
        /// </summary>
        public List<string> Domain
        {
            get { return domain; }
            set { domain = value; }
        }
        private List<string> domain = new List<string>();

        public DomainMappingDialog()
        {
            InitializeComponent();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.Close();
            }
        }

        /// <summary>
        /// Sorts Unspecified before every other string and orders the rest with CompareTo. For
        /// example, ["b", Unspecified, "a"] becomes [Unspecified, "a", "b"].
        /// </summary>
        private class DomainComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (string.Compare(x, Properties.Resources.Unspecified) == 0 && string.Compare(y, Properties.Resources.Unspecified) != 0)
                    return -1;
                else if (string.Compare(x, Properties.Resources.Unspecified) != 0 && string.Compare(y, Properties.Resources.Unspecified) == 0)
                    return 1;

                return x.CompareTo(y);
            }
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Clearing ItemsSource first makes the box rebind, because the same list instance, now
            // changed, is assigned again.
            comboBox.ItemsSource = null;
            // Unspecified is added only to a non-empty list and only once, so an empty domain
            // stays empty.
            if (domain.Count > 0 && !domain.Contains(Properties.Resources.Unspecified))
            {
                domain.Add(Properties.Resources.Unspecified);
            }
            domain.Sort(new DomainComparer());
            comboBox.ItemsSource = domain;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Resetting SelectedIndex below raises this handler again with no selection, and this
            // check ends that second call.
            if (comboBox == null || comboBox.SelectedItem == null)
                return;
            // Choosing Unspecified sets SelectedIndex to -1, leaving the box with no value.
            if (string.Compare(comboBox.SelectedItem.ToString(), Properties.Resources.Unspecified) == 0)
            {
                comboBox.SelectedIndex = -1;
            }
        }

        private void _btOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
