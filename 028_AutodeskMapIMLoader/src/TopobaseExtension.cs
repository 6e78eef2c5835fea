using System;
using System.Globalization;
using System.Windows;

namespace Autodesk.Map.IM.Loader
{
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.ExceptionDialog;
    using Autodesk.Map.IM.Forms;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.IDM.Embedded;
    using Autodesk.Map.IM.Config;
    using Autodesk.Map.IM.Logging;
    using log4net;
    using System.Xml;
    using System.Xml.XPath;
    using System.Windows.Markup;
    using OSGeo.MapGuide;
    using System.IO;
    using System.Runtime.InteropServices;
    using AcWorkspaceSelector;
    using Application = Autodesk.Map.IM.Forms.Application;
    using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;
    using Document = Autodesk.AutoCAD.ApplicationServices.Document;

    /// <summary>
    /// This class manage TopobaseExtension
    /// </summary>
    /// <remarks>This class is the implementation of the IExtensionApplication that can be used to handle
    /// when the netload command is run. AutoCAD calls Initialize() when the command is run </remarks>
    public class TopobaseExtension : IExtensionApplication
    {
        /// <summary>
        /// This is the entry point to the app when the netload command is called
        /// AutoCAD calls this when the netload command is invoked.
        /// </summary>
        /// <remarks>This function loads the neccessary interfaces</remarks>
        public void Initialize()
        {

            //// Sets Product to Topobase or TopobaseClient
            //// MUST BE IN PLACE BEFORE ANY USE OF InstallationInfo or ProductInfo

            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            // Set right after the product, so later InstallationInfo reads resolve against the
            // host's per-user product key.
            InstallationInfo.RegistryRoot = HostApplicationServices.Current.UserRegistryProductRootKey;

            // Configure Log4Net
            Log4Net.Configure(ProductInfo.CurrentProductName);

            // When the exception dialog kills the process, the embedded session temp folder is
            // removed first.
            Dialog.ProcessKill += delegate
            {
                EmbeddedConstants.TryDeleteSessionTempPath();
            };

            // Get logging context.
            ILog log = LogManager.GetLogger(typeof(TopobaseExtension));

            log.Info(string.Format(Autodesk.Map.IM.Loader.Properties.Resources.TopobaseInitializing, ProductInfo.CurrentProductName));
            try
            {
                // Subscribe before TopobaseLoader.Initialize so an application initialized during
                // loading still raises OnApplicationInitialized.
                Application.ApplicationInitialized += new Forms.Events.ApplicationInitializedHandler(OnApplicationInitialized);
                //// Inits all Addins.
                TopobaseLoader.Initialize();
            }
            catch (TypeInitializationException ex)
            {
                // A type initializer failure means an add-in assembly could not load; it is only
                // logged, and Initialize returns before the Idle and QuitWillStart handlers are
                // attached.
                LogManager.GetLogger(typeof(TopobaseLoader)).Fatal("Failed to Load Assembly", ex);
                return;
            }
            catch (System.Exception ex)
            {
                Application app = Application.Active;
                // Falls back to the generic dialog when no application is active yet or the
                // application did not handle the exception.
                if (ReferenceEquals(null, app) || !Forms.Extensions.HandleException(ex, app, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
            }

            // Deferred to the first Idle so WPF and the ribbon are set up after AutoCAD has
            // finished starting.
            Autodesk.AutoCAD.ApplicationServices.Application.Idle += OnAutoCADApplicationIdleOnce;

            Autodesk.AutoCAD.ApplicationServices.Application.QuitWillStart += Application_QuitWillStart;
        }

        /// <summary>
        /// IExtensionApplication interface requires the implementation of this function
        /// AutoCAD calls this function to give your plug-in a chance to clean up before it is unloaded.
        /// </summary>
        public void Terminate()
        {
        }
        private void Application_QuitWillStart(object sender, EventArgs e)
        {
            TopobaseLoader.Quit();
            // Detaches the handler added in Initialize so it is not raised during shutdown.
            Application.ApplicationInitialized -= new Forms.Events.ApplicationInitializedHandler(OnApplicationInitialized);            
        }

        /// <summary>
        /// Observes an <see cref="T:System.EventHandler"/>
        /// </summary>
        private void OnAutoCADApplicationIdleOnce(object sender, EventArgs e)
        {
            // Turn on rxlanguage / dependency properties for all controls
            try
            {
                object defaultLanguage = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
                PropertyMetadata metadata = FrameworkElement.LanguageProperty.GetMetadata(typeof(FrameworkElement));

                // Only override the metadata (i.e. add the event listeners) if not already done...
                if (metadata == null || metadata.DefaultValue != defaultLanguage)
                {
                    // Makes WPF controls default to the current UI culture instead of en-US;
                    // skipped when the metadata default already matches.
                    FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(defaultLanguage));
                }
            }
            catch (ArgumentException) { }// Usually happens at shut down
            catch (System.Exception ex)
            {
                Application app = Application.Active;
                if (ReferenceEquals(null, app) || !Forms.Extensions.HandleException(ex, app, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
            }

            try
            {
                // Unsubscribed first so this runs only once, even if a later step throws.
                Autodesk.AutoCAD.ApplicationServices.Application.Idle -= OnAutoCADApplicationIdleOnce;

                #region CAD-5098 - Show Ribbon bar at first run

                if (ForceShowRibbonRequired())
                {
                    // Two Ctrl+C characters cancel any active command before the ribbon command
                    // runs; the underscore selects the non-localized command name and the newline
                    // submits it.
                    string cmd = string.Format(CultureInfo.InvariantCulture, "{0}{1}_{2}\n", Convert.ToChar(3), Convert.ToChar(3), Properties.Resources.RibbonCommand);
                    Autodesk.AutoCAD.Internal.Utils.Do_Cmd(cmd, false, true, false, false);
                }

                #endregion

               // Attached only after the first idle, so embedded-DB flag updates on activation
               // start from this point.
               Autodesk.Map.IM.Forms.Application.ApplicationActivated += new Autodesk.Map.IM.Forms.Events.ApplicationActivatedHandler(OnApplicationActivated);

            }
            catch (System.Exception ex)
            {
                Application app = Application.Active;
                if (ReferenceEquals(null, app) || !Forms.Extensions.HandleException(ex, app, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
            }

            #region TMP Admin Installed needed

            try
            {
                // Publishes the admin tools' presence as a system variable; every failure path
                // below leaves it "0" except AutoCAD runtime errors and other exceptions, which
                // only log or report.
                if (InstallationInfo.AdminIsInstalled)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("TBISADMININSTALLED", "1");
                }
                else
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("TBISADMININSTALLED", "0");
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception acex)
            {
                ILog creationLog = LogManager.GetLogger(typeof(TopobaseExtension));
                creationLog.Error("Set System Variable TBISADMININSTALLED failed", acex);
            }
            catch (InstallationInfoException)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("TBISADMININSTALLED", "0");
            }
            catch (DirectoryNotFoundException)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("TBISADMININSTALLED", "0");
            }
            catch (System.Exception ex)
            {
                Application app = Application.Active;
                if (ReferenceEquals(null, app) || !Forms.Extensions.HandleException(ex, app, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
            }

            #endregion
        }

        /// <summary>
        /// The method prints a message to the AutoCAD command line.
        /// </summary>
        /// <param name="message">The message to be printed.</param>
        public static void AutoCADDocumentEditorWrite(string message)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc != null)
            {
                doc.Editor.WriteMessage(Environment.NewLine + message + Environment.NewLine);
            }
        }

        private static void OnApplicationInitialized(object sender, Forms.Events.ApplicationInitializedEventArgs e)
        {
            Forms.Application application = e.InitializedApplication;

            // Only embedded applications set the flag here; clearing it is left to
            // OnApplicationActivated.
            if (application is EmbeddedApplication)
            {
                // Set the flag to true to signal AutoCAD that there is an embedded topobase DB in it
                SetDrawingContainsEmbeddedDbSystemVariable(true);

                WorkspaceNotification.ShowWorkspaceNotificationBalloon(WorkspaceNotification.ProposedWorkspace.MaintenanceEmbedded);
            }
        }

        private void OnApplicationActivated(object sender, Forms.Events.ApplicationActivatedEventArgs e)
        {
            try
            {
                Forms.Application application = e.ActiveApplication;

                // A null or non-embedded active application clears the flag, so it follows the
                // active drawing.
                SetDrawingContainsEmbeddedDbSystemVariable(!ReferenceEquals(application, null) && application is EmbeddedApplication);
            }
            catch (System.Exception ex)
            {
                Application app = Application.Active;
                if (ReferenceEquals(null, app) || !Forms.Extensions.HandleException(ex, app, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
            }
        }

        #region CAD-5098 - Show Ribbon bar at first run
        /// <summary>
        /// True only when the current workspace expects a ribbon and the profile file has no
        /// StartupInfo Tool entry for the ribbon command. Any COM or XML failure returns false, so
        /// the ribbon is not forced.
        /// </summary>
        private static bool ForceShowRibbonRequired()
        {
            bool showRibbon = false;
            try
            {
                //// First check if we have the WorkspaceSelector and -the- Workspace to validate for
                //// showing ribbon.

                if (WorkspaceUtilities.CurrentWorkspaceHasRibbonVisible)
                {
                    //// Read XML File and check if Ribbon Tool exists, indicating that the Ribbon should be shown.

                    ////From AutoCAD' ReferenceHelp:
                    //// To access the configuration overrides from the Profile, use the Profile object's WORKINGPATH property.
                    //// Use the WORKINGPATH property when accessing an override that may vary on a profile-by-profile basis. 
                    //// To obtain access to these same settings from a userconfig.xml file, you will need to obtain a path 
                    //// to the userconfig.xml file and then use the .NET functionality for managing XML files.

                    UserConfigurationManager manager = Autodesk.AutoCAD.ApplicationServices.Application.UserConfigurationManager;
                    IConfigurationSection currentProfileConfig = manager.OpenCurrentProfile();
                    IConfigurationSection generalConfig = currentProfileConfig.OpenSubsection("General");

                    // ProfileStorage holds the path of the profile's XML file; an empty value
                    // skips the check.
                    string fileName = generalConfig.ReadProperty("ProfileStorage", string.Empty).ToString();

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // DTDs are ignored and no resolver is set, so reading the file never
                        // fetches external resources.
                        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(fileName, settings))
                        {
                            XPathDocument document = new XPathDocument(reader);
                            XPathNavigator navigator = document.CreateNavigator();

                            // The command name comes from resources and is put into the XPath
                            // unescaped; a quote in it would break the expression.
                            XPathNodeIterator iterator = navigator.Select("Profile/StorageRoot/AcApData/AdUiTools/StartupInfo/Tool[@ToolName='" + Properties.Resources.RibbonCommand + "']");
                            if (iterator.Count == 0)
                            {
                                showRibbon = true;
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ILog log = LogManager.GetLogger(typeof(TopobaseExtension));
                log.Warn("Could to read AutoCAD registry settings", ex);
            }
            catch (XmlException ex)
            {
                ILog log = LogManager.GetLogger(typeof(TopobaseExtension));
                log.Warn("Could not read XML file", ex);
            }

            return showRibbon;
        }
        #endregion // CAD-5098 - Show Ribbon bar at first run

        /// <summary>
        /// Sets the value of system variable <c>DRAWINGCONTAINSEMBEDDEDDB</c> to the <paramref name="newValue"/>
        /// </summary>
        private static void SetDrawingContainsEmbeddedDbSystemVariable(bool newValue)
        {
            try
            {
                // Failures are logged and swallowed so the event handlers calling this are not
                // interrupted.
                Autodesk.AutoCAD.ApplicationServices.Application.SetSystemVariable("DRAWINGCONTAINSEMBEDDEDDB", newValue ? "1" : "0");
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                ILog creationLog = LogManager.GetLogger(typeof(TopobaseExtension));
                creationLog.Error("Set System Variable DRAWINGCONTAINSEMBEDDEDDB failed", ex);
            }
        }

        /// <summary>
        /// Custom exception handler
        /// <para>Application method <see cref="HandleException"/> method uses this</para>
        /// </summary>
        /// <param name="ex">Exception which occurred</param>
        /// <param name="result">Exception evaluation result</param>
        /// <param name="action">User action response</param>
        /// <param name="title">User warning title</param>
        private static bool CustomExceptionHandler(System.Exception ex, Autodesk.Map.IM.Exception.CanHandleExceptionResult result, Autodesk.Map.IM.Exception.Response action, string title)
        {
            bool handled = false;

            // Handle UnclassifiedException here
            if (ex as MgUnclassifiedException != null)
            {
                // Shown with different flags than the generic fallback dialog, which passes true
                // to end the process.
                Autodesk.Map.IM.ExceptionDialog.Dialog.ShowExceptionDialog(null, ex, false, true);
                handled = true;
            }

            return handled;
        }
    }
}
