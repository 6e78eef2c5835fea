/*
 * Connects the survey tool to a host document. At Load it registers the TBSURVEY command, and at
 * InitToolBars it adds a toolbar button. Both lead to SurveyApplicationCommand, which checks table
 * privileges and then either opens the survey window or brings an already open one to the front.
 * The surveyApplication field tracks the open window and is cleared when the window unloads or the
 * plug-in unloads. PreLoad must run before InitToolBars, because the button label comes from the
 * static name that PreLoad sets.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Exception.DbException;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client
{
    public class SurveyPlugIn : DocumentPlugIn
    {
        /// <summary>
        /// Shared by all instances and null until PreLoad runs; read by InitToolBars and by
        /// ApplicationName.
        /// </summary>
        private static string surveyApplicationName;
        /// <summary>
        /// The window opened by SurveyApplicationCommand, or null when none is being tracked.
        /// </summary>
        private SurveyApplication surveyApplication;
        public ToolBarButton surveyApplicationToolBarButton = new ToolBarButton();

        /// <summary>
        /// SurveyPlugIn_Unload detaches each of these four handlers again.
        /// </summary>
        public SurveyPlugIn()
        {
            PreLoad += SurveyPlugIn_PreLoad;
            Load += SurveyPlugIn_Load;
            InitToolBars += SurveyPlugIn_InitToolBars;
            Unload += SurveyPlugIn_Unload;
        }

        internal static string ApplicationName
        {
            get { return surveyApplicationName; }
        }

        public override bool LicenseAvailable()
        {
            return true;
        }

        private void SurveyPlugIn_PreLoad(object sender, EventArgs e)
        {
            surveyApplicationName = Resources.TBSurvey;
        }

        private void SurveyPlugIn_Load(object sender, EventArgs e)
        {
            // Throws if the host offers no command registry, so the command is never registered.
            ICommandRegistry reg = Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
            if (reg == null)
                throw new System.InvalidOperationException("No CommandRegistry service found");

            // The pair of command name and document name must match the pair passed to Unregister
            // in SurveyPlugIn_Unload.
            reg.Register("TBSURVEY", Document.Name, SurveyApplicationCommand);
            Document.Connection.LocationDefs.ExcludeFeatureClassesFromAddingToTBRelation("TB SURVEY");
        }

        private void SurveyPlugIn_InitToolBars(object sender, ToolBarsEventArgs e)
        {
            var mainToolbar = e.ToolBars.Item(DocumentToolbarType.Main);
            // The label is surveyApplicationName, which is still null here if PreLoad has not run.
            mainToolbar.Buttons.Add(surveyApplicationToolBarButton, "TopobaseSurvey.ico", surveyApplicationName);
            surveyApplicationToolBarButton.Click += SurveyApplicationToolBarButton_Click;
        }

        private void SurveyPlugIn_Unload(object sender, EventArgs e)
        {
            ICommandRegistry reg = Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
            if (reg == null)
                throw new System.InvalidOperationException("No CommandRegistry service found");

            reg.Unregister("TBSURVEY", Document.Name);

            Load -= SurveyPlugIn_Load;
            PreLoad -= SurveyPlugIn_PreLoad;
            InitToolBars -= SurveyPlugIn_InitToolBars;
            Unload -= SurveyPlugIn_Unload;

            // Closes a window that is still open, so it does not outlive the plug-in.
            if (surveyApplication != null)
            {
                surveyApplication.Close();
                surveyApplication = null;
            }
        }

        /// <summary>
        /// Takes params so the toolbar click can call it with no arguments; args is not read.
        /// Privileges are checked before any window is created.
        /// </summary>
        public  void SurveyApplicationCommand(params Object[] args)
        {
            string errorMessage;

            if (!SurveyTablesHaveSufficientPrivileges(out errorMessage))
            {
                // Shows only the message from the first table that failed, then stops without
                // opening the window.
                System.Windows.Forms.MessageBox.Show(errorMessage, Resources.TBSurvey,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // If the instance from WeakSingleton is already loaded, it is focused rather than
            // initialized a second time.
            surveyApplication = WeakSingleton<SurveyApplication>.Instance;

            if (surveyApplication.IsLoaded)
            {
                System.Windows.Forms.MessageBox.Show(Resources.SurveyAlreadyOpen, Resources.TBSurvey,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                surveyApplication.Focus();
                return;
            }

            // The window is initialized with this document before Show; the keyboard interop lets
            // a modeless WPF window receive key input from the Windows Forms host.
            surveyApplication.InitializeSurveyApplication(Document);
            ElementHost.EnableModelessKeyboardInterop(surveyApplication);

            // Subscribed so the field is cleared when the window goes away.
            surveyApplication.Unloaded += OnSurveyApplicationUnloaded;
            surveyApplication.Show();
        }

        private void OnSurveyApplicationUnloaded(object sender, RoutedEventArgs e)
        {
            // The field may already be null if SurveyPlugIn_Unload closed the window first.
            if (null == surveyApplication)
                return;

            surveyApplication.Unloaded -= OnSurveyApplicationUnloaded;
            surveyApplication = null;
        }

       private void SurveyApplicationToolBarButton_Click(object sender, EventArgs e)
        {
            SurveyApplicationCommand();
        }

        /// <summary>
        /// Stops at the first failing table and returns its message. It returns true with a null
        /// message when every table passes or the list is empty.
        /// </summary>
        private bool SurveyTablesHaveSufficientPrivileges(out string errorMessage)
        {
            errorMessage = null;

            foreach (var tableName in SurveyFeatureClasses.FeatureClassNames)
            {
                if (!SurveyTableHasSufficientPrivileges(tableName, out errorMessage))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A name that is not a feature class is checked as a plain table. A missing table gives
        /// the structure-invalid message, and a privilege exception during the existence check
        /// gives the insufficient-privileges message.
        /// </summary>
        private bool SurveyTableHasSufficientPrivileges(string tableName, out string errorMessage)
        {
            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentNullException("tableName");
            if (Document == null)
                throw new InvalidOperationException("The Topobase document cannot be null.");

            errorMessage = null;
            var myFeatureClass = Document.Connection.FeatureClasses[tableName];
            if (object.ReferenceEquals(null, myFeatureClass))
            {
                // it is not a feature class, maybe it is just a simple table (SURVEY PLAN)
                var surveyPlanDB = new DBTable(Document.Connection, tableName);
                try
                {
                    if (!surveyPlanDB.Exists())
                    {
                        errorMessage = string.Format(Resources.SurveyDataStructureInvalid, tableName);
                        return false;
                    }
                }
                catch (InsufficientDbPrivilegesException)
                {
                    errorMessage = string.Format(Resources.InsufficientPrivilegesOnTable, tableName);
                    return false;
                }
                
                // A plain table needs all four privileges, Select, Insert, Update and Delete;
                // IsDatabaseOperationAllowed fills errorMessage when it fails.
                if (!surveyPlanDB.IsDatabaseOperationAllowed(new[] { PrivilegeType.Select, PrivilegeType.Insert, PrivilegeType.Update, PrivilegeType.Delete }, out errorMessage))
                {
                    return false;
                }
                return true;
            }
            // Feature classes need the same four privileges as plain tables.
            if (!myFeatureClass.IsDatabaseOperationAllowed(new[] { PrivilegeType.Select, PrivilegeType.Insert, PrivilegeType.Update, PrivilegeType.Delete }, out errorMessage))
                return false;

            return true;
        }
    }
}
