/*
 * Shows progress for a data exchange and cancels it when the user clicks Cancel or the window
 * closes.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public partial class ProgressDisplayView : Window
    {
        public ProgressDisplayView()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CancelInternally();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CancelInternally();
        }

        private void CancelInternally()
        {
            ProgressDisplayContext context = this.DataContext as ProgressDisplayContext;
            if (context != null && context.CanBeCancelled)
                context.CancelDataExchange();

            // With the data context cleared, a later call, such as Closed after Cancel, finds no
            // context and does not cancel again.
            this.DataContext = null;
        }
    }
}
