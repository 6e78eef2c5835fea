/*
 * Lets the user override the coordinate system of each spatial context of an add-data source in a
 * modal dialog, and puts the earlier overrides back if the dialog is cancelled or anything fails.
 * The static ShowDialog first saves the source's coordinate system list. It then checks that the
 * source connection can create a spatial-context command and shows the window with the source as
 * its data context. The selection handler enables the buttons for the selected context. The
 * override and remove handlers change that context's code in place. OK or Cancel sets the dialog
 * result, which decides whether the edited list or the saved one is written back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Map.IM.Exchange.AddData.Context;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.SpatialContext;
using OSGeo.FDO.Connections;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public partial class CSOverridingDialog : Window
    {
        public static void ShowDialog(IAddDataSource source)
        {
            if (source == null)
                return;

            IConnection connection = source.CreateOpenSourceConnection();
            if (connection == null)
                return;

            // Each entry is rebuilt into a separate list before the dialog opens, because the
            // handlers change the live entries directly. This saved list is what Cancel or an
            // exception writes back.
            CSOverridingContextList backup = new CSOverridingContextList();
            if (!ReferenceEquals(source.CoordinateSystemList, null))
            {
                foreach (CSOverridingContext context in source.CoordinateSystemList)
                    backup.Add(new CSOverridingContext(context));
            }

            try
            {
                using (ICommand command = connection.CreateCommand(CommandType.CommandType_GetSpatialContexts))
                {
                    // The command is only created to check that the connection offers spatial
                    // contexts. It is never executed here.
                    if (!(command is IGetSpatialContexts getSpatialContextsCommand))
                        throw new ApplicationException(string.Format(Properties.Resources.CANT_GET_SOURCE_CS, connection.ConnectionString));

                    // A missing or empty list shows an information message and returns without any
                    // overriding update.
                    if (source.CoordinateSystemList == null || source.CoordinateSystemList.Count <= 0)
                    {
                        MessageBox.Show(Properties.Resources.NoCoordinateSystem, Properties.Resources.Information, MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // ShowModalWindow gives null or false when the window closes without OK, and
                    // both cases take the saved-list branch.
                    bool? dlgResult = Application.ShowModalWindow(new CSOverridingDialog() { Owner = AddDataDialog.CurrentInstance, ShowInTaskbar = false, DataContext = source });
                    if (dlgResult != null && dlgResult.Value)
                        source.UpdateCoordinateSystemOverriding(source.CoordinateSystemList);
                    else
                        source.UpdateCoordinateSystemOverriding(backup);
                }
            }
            catch
            {
                source.UpdateCoordinateSystemOverriding(backup);
            }
        }

        public CSOverridingDialog()
        {
            InitializeComponent();
        }

        private void btnCSOverriding_Click(object sender, RoutedEventArgs e)
        {
            CSOverridingContext context = dgSpatialCxts.SelectedItem as CSOverridingContext;
            if (context == null)
                return;

            string csCode = Gis.UI.CoordinateSystem.Controls.CoordinateSystemLibrary.SelectCoordinateSystem(this, null);
            if (string.IsNullOrEmpty(csCode))
                return;

            // The chosen code goes straight into the bound context. A null or empty result from
            // the picker returns earlier and leaves the context unchanged.
            context.OverridingCSCode = csCode;
            btnRemove.IsEnabled = context.IsOverridingRemovable;
            btnOK.IsEnabled = true;
        }

        private void dgSpatialCxts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CSOverridingContext context = null;
            if (dgSpatialCxts.SelectedItem != null)
            {
                context = dgSpatialCxts.SelectedItem as CSOverridingContext;
            }
            if (context == null)
            {
                btnCSOverriding.IsEnabled = false;
                btnRemove.IsEnabled = false;
                return;
            }

            btnCSOverriding.IsEnabled = true;
            btnRemove.IsEnabled = context.IsOverridingRemovable;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            CSOverridingContext context = null;
            if (dgSpatialCxts.SelectedItem != null)
            {
                context = dgSpatialCxts.SelectedItem as CSOverridingContext;
            }
            if (context == null)
                return;

            // A null code clears the override on the live entry. The saved list keeps the earlier
            // value, so Cancel still restores it.
            context.OverridingCSCode = null;

            btnOK.IsEnabled = true;
        }
    }
}
