/*
 * Starts a Windows Forms desktop application. It registers handlers that send unhandled exceptions
 * to an exception dialog, sets the running product and logging, initializes an embedded host from
 * a configured root folder, and puts the installation directory at the front of the process Path.
 * It then shows a splash form and then the main form, each modally, so Main waits for each to
 * close. Afterwards it disposes the shared local connection manager and updates metrics, showing a
 * message box if that throws.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.CER;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Logging;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.IDM.Embedded;
using Autodesk.IDM.RealDWGEmbedded;
using Autodesk.IndustryModelDataEditor.Properties;
using Autodesk.Map.IM.Sys;
using Application = System.Windows.Forms.Application;

namespace Autodesk.IndustryModelDataEditor
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Both handlers are attached before the rest of startup, so failures during
            // initialization also reach the exception dialog.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
            ProductInfo.SetCurrentlyRunningProduct(Product.IndustryModelData);
            Log4Net.Configure(ProductInfo.CurrentProductName);
            EmbeddedHostService.Initialize(Settings.Default.RealDWGRootFolder);
            // When the exception dialog raises ProcessKill, the handler tries to delete the
            // session temp path.
            Autodesk.Map.IM.ExceptionDialog.Dialog.ProcessKill += delegate(object sender, EventArgs e) { EmbeddedConstants.TryDeleteSessionTempPath(); };
            AddPathEnvVarProc(Autodesk.Map.IM.Config.InstallationInfo.RootDirectory.FullName);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.DoEvents();


            // Opens Splash screen with the correct product name
            SplashForm ssc = new SplashForm(SplashForm.ProductId.IndustryModelData);
            // ShowDialog blocks until the splash form closes, so the main form opens only after
            // it.
            ssc.ShowDialog();

            Autodesk.Map.IM.Forms.Init.Application ad = new Autodesk.Map.IM.Forms.Init.Application();
            ad.SetCultureInfo(InstallationInfo.ClientCultureInfo);
            ad.ShowDialog();
            // Runs only after the main form has closed.
            LocalSysConnectionManager.Instance.Dispose();
            try
            {
                CERManager.UpdateMetrics();
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.UpdateMetricsExpMsg, Resources.UpdateMetricsExpMsg);
            }

            
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Autodesk.Map.IM.ExceptionDialog.Dialog.ShowExceptionDialog(e.Exception, true, false);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Autodesk.Map.IM.ExceptionDialog.Dialog.ShowExceptionDialog(e.ExceptionObject as Exception, true, false);
            // After the dialog returns, a terminating runtime ends the process with exit code 1.
            if (e.IsTerminating) Environment.Exit(1);
        }

        /// <summary>
        /// Changes only this process's environment. Example: Path "C:\A" and path "C:\B" give
        /// "C:\B;C:\A".
        /// </summary>
        private static void AddPathEnvVarProc(string path)
        {
            string envPath = System.Environment.GetEnvironmentVariable("Path");
            if (String.IsNullOrEmpty(envPath))
            {
                envPath = path;
            }
            else
            {
                // Uses a substring check, so "C:\App" counts as present when Path holds
                // "C:\App\Bin".
                if (envPath.Contains(path)) return;

                envPath = path + ";" + envPath;
            }

            System.Environment.SetEnvironmentVariable("Path", envPath);
        }
    }
}
