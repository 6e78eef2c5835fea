using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.CommandRegistry.AutoCAD.Properties;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Loader;
using Autodesk.Map.IM.Services;
using JetBrains.Annotations;
using Application = Autodesk.Map.IM.Forms.Application;
using Exception = System.Exception;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.CommandRegistry.AutoCAD
{
    /// <summary>
    /// All <tt>CommandClass</tt>es shall contain <tt>CommandMethod</tt>s that are the 
    /// global commands that run the core framework state. It is these global commands 
    /// that typically would be attached to a tool’s user interface.
    /// </summary>
    /// <remarks>
    /// <see cref="Commands"/>.<tt>ExecuteCommand(@"XXX")</tt> must 
    /// match the <tt>CommandMethod</tt> name without category, like ‘TBADMIN’
    /// </remarks>
    public class Commands
    {
        // ReSharper disable InconsistentNaming
        #region Customization and Administration Commands

        /// <summary>
        /// Execution function for the TBADMIN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBADMIN", @"TBADMIN_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBADMIN_Command() => ExecuteCommand(@"TBADMIN");

        /// <summary>
        /// Execution function for the TBAPPOPTIONS command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBAPPOPTIONS", @"TBAPPOPTIONS_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBAPPOPTIONS_Command() => ExecuteCommand(@"TBAPPOPTIONS");

        /// <summary>
        /// Execution function for the TBBATCHPLOT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBBATCHPLOT", @"TBBATCHPLOT_COMMAND_LOCAL", CommandFlags.Session)]
        public void TBBATCHPLOT_Command() => ExecuteCommand(@"TBBATCHPLOT", async: true, args: true);

        /// <summary>
        /// Execution function for the TBPLOT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPLOT", @"TBPLOT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBPLOT_Command() => ExecuteCommand(@"TBPLOT", async: true, args: true);

        /// <summary>
        /// Execution function for the TBPLOTNEW command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPLOTNEW", @"TBPLOTNEW_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBPLOTNEW_Command() => ExecuteCommand(@"TBPLOTNEW", async: true, args: true);

        /// <summary>
        /// Execution function for the TBPLOTTEMPLATENEW command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPLOTTEMPLATENEW", @"TBPLOTTEMPLATENEW_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBPLOTTEMPLATENEW_Command() => ExecuteCommand(@"TBPLOTTEMPLATENEW", async: true, args: true);

        /// <summary>
        /// Execution function for the TBPLOTIMPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPLOTIMPORT", @"TBPLOTIMPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBPLOTIMPORT_Command() => ExecuteCommand(@"TBPLOTIMPORT", async: true, args: true);

        /// <summary>
        /// Execution function for the TBPLOTEXPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPLOTEXPORT", @"TBPLOTEXPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBPLOTEXPORT_Command() => ExecuteCommand(@"TBPLOTEXPORT", async: true, args: true);

        /// <summary>
        /// Execution function for the TBCOGO command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCOGO", @"TBCOGO_COMMAND_LOCAL", CommandFlags.Session | CommandFlags.UsePickSet)]
        public void TBCOGO_Command() => ExecuteCommand(@"TBCOGO");

        /// <summary>
        /// Execution function for the TBCONFIGLICENSESERVER command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCONFIGLICENSESERVER", @"TBCONFIGLICENSESERVER_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBCONFIGLICENSESERVER_Command() => ExecuteCommand(@"TBCONFIGLICENSESERVER");

        /// <summary>
        /// Execution function for the TBCREATELABEL command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCREATELABEL", @"TBCREATELABEL_COMMAND_LOCAL", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Transparent)]
        public void TBCREATELABEL_Command() => ExecuteCommand(@"TBCREATELABEL");

        #endregion Customization and Administration Commands

        #region Editing and Management Commands

        /// <summary>
        /// Execution function for the TBDIGITIZE command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBDIGITIZE", @"TBDIGITIZE_COMMAND_LOCAL", CommandFlags.Session)]
        public void TBDIGITIZE_Command() => CommandsImpl.DigitizeCommand();

        /// <summary>
        /// Execution function for the TBDOCOPTIONS command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBDOCOPTIONS", @"TBDOCOPTIONS_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBDOCOPTIONS_Command() => ExecuteCommand(@"TBDOCOPTIONS");

        /// <summary>
        /// Execution function for the TBEXECUTE command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBEXECUTE", @"TBEXECUTE_COMMAND_LOCAL", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Transparent)]
        public void TBEXECUTE_Command() => ExecuteCommand(@"TBEXECUTE");

        /// <summary>
        /// Execution function for the TBFEATUREDEL command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBFEATUREDEL", @"TBFEATUREDEL_COMMAND_LOCAL", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Transparent)]
        public void TBFEATUREDEL_Command() => ExecuteCommand(@"TBFEATUREDEL");

        /// <summary>
        /// Execution function for the TBATTRIBUTES command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBATTRIBUTES", @"TBATTRIBUTES_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Transparent)]
        public void TBATTRIBUTES_Command() => ExecuteCommand(@"TBATTRIBUTES");

        /// <summary>
        /// Execution function for the TBGEOMETRYVALIDATE command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBGEOMETRYVALIDATE", @"TBGEOMETRYVALIDATE_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBGEOMETRYVALIDATE_Command() => ExecuteCommand(@"TBGEOMETRYVALIDATE");

        /// <summary>
        /// Execution function for the TBHELP command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBHELP", @"TBHELP_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBHELP_Command() => ExecuteCommand(@"TBHELP");

        /// <summary>
        /// Execution function for the TBLINEREPORTOPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBLINEREPORTOPEN", @"TBLINEREPORTOPEN_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBLINEREPORTOPEN_Command() => ExecuteCommand(@"TBLINEREPORTOPEN");

        #endregion Editing and Management Commands

        #region Reporting and Window Management Commands

        /// <summary>
        /// Execution function for the TBGENERATEGRAPHICADVANCED command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBGENERATEGRAPHICADVANCED", @"TBGENERATEGRAPHICADVANCED_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public void TBGENERATEGRAPHICADVANCED_Command() => ExecuteCommand(@"TBGENERATEGRAPHICADVANCED", async: true);

        /// <summary>
        /// Execution function for the TBPASSWORDCH command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPASSWORDCH", @"TBPASSWORDCH_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBPASSWORDCH_Command() => ExecuteCommand(@"TBPASSWORDCH");

        /// <summary>
        /// Execution function for the TBPROFILEMANAGEROPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBPROFILEMANAGEROPEN", @"TBPROFILEMANAGEROPEN_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBPROFILEMANAGEROPEN_Command() => ExecuteCommand(@"TBPROFILEMANAGEROPEN");

        /// <summary>
        /// Execution function for the TBREPORTOPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBREPORTOPEN", @"TBREPORTOPEN_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBREPORTOPEN_Command() => ExecuteCommand(@"TBREPORTOPEN");

        /// <summary>
        /// Execution function for the TBSPATIALREPORTOPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBSPATIALREPORTOPEN", @"TBSPATIALREPORTOPEN_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session | CommandFlags.Transparent)]
        public void TBSPATIALREPORTOPEN_Command() => ExecuteCommand(@"TBSPATIALREPORTOPEN", async: true);

        /// <summary>
        /// Execution function for the TBCOGOREPORTOPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCOGOREPORTOPEN", @"TBCOGOREPORTOPEN_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBCOGOREPORTOPEN_Command() => ExecuteCommand(@"TBCOGOREPORTOPEN");

        /// <summary>
        /// Execution function for the TBJOBMANAGER command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBJOBMANAGER", @"TBJOBMANAGER_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBJOBMANAGER_Command() => ExecuteCommand(@"TBJOBMANAGER");

        /// <summary>
        /// Execution function for the TBWINCLOSEALL command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWINCLOSEALL", @"TBWINCLOSEALL_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBWINCLOSEALL_Command() => CommandsImpl.WinCloseAllCommand();

        /// <summary>
        /// Execution function for the TBWINDOCKINALL command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWINDOCKINALL", @"TBWINDOCKINALL_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBWINDOCKINALL_Command() => CommandsImpl.WinDockInAllCommand();

        /// <summary>
        /// Execution function for the TBWINDOCKOUTALL command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWINDOCKOUTALL", @"TBWINDOCKOUTALL_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBWINDOCKOUTALL_Command() => CommandsImpl.WinDockOutAllCommand();

        /// <summary>
        /// Execution function for the MAPPROJECTCLOSE command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"MAPPROJECTCLOSE", @"MAPPROJECTCLOSE_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public void MAPPROJECTCLOSE_Command() => ExecuteCommand(@"MAPPROJECTCLOSE");

        /// <summary>
        /// Execution function for the MAPPROJECTOPEN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"MAPPROJECTOPEN", @"MAPPROJECTOPEN_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public void MAPPROJECTOPEN_Command() => ExecuteCommand(@"MAPPROJECTOPEN");

        /// <summary>
        /// Execution function for the TBWSOPENADVANCED command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWSOPENADVANCED", @"TBWSOPENADVANCED_COMMAND_LOCAL", CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public void TBWSOPENADVANCED_Command() => ExecuteCommand(@"TBWSOPENADVANCED");

        #endregion Reporting and Window Management Commands

        #region Output Commands

        /// <summary>
        /// Execution function for the TBDATACHECK command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBDATACHECK", @"TBDATACHECK_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBDATACHECK_Command() => ExecuteCommand(@"TBDATACHECK");

        /// <summary>
        /// Execution function for the TBTEMPLATEEXPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBTEMPLATEEXPORT", @"TBTEMPLATEEXPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBTEMPLATEEXPORT_Command() => ExecuteCommand("TBTEMPLATEEXPORT");

        /// <summary>
        /// Execution function for the TBTEMPLATEIMPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBTEMPLATEIMPORT", @"TBTEMPLATEIMPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBTEMPLATEIMPORT_Command() => ExecuteCommand("TBTEMPLATEIMPORT");

        /// <summary>
        /// Execution function for the TBSURVEY command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBSURVEY", @"TBSURVEY_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBSURVEY_Command() => ExecuteCommand("TBSURVEY");

        /// <summary>
        /// Execution function for the TBWWIMPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWWIMPORT", @"TBWWIMPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBWWIMPORT_Command() => ExecuteCommand(@"TBWWIMPORT");

        /// <summary>
        /// Execution function for the TBWWEXPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBWWEXPORT", @"TBWWEXPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBWWEXPORT_Command() => ExecuteCommand(@"TBWWEXPORT");

        /// <summary>
        /// Execution function for the TBIMPORTINTERLISDATA command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBIMPORTINTERLISDATA", @"TBIMPORTINTERLISDATA_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBIMPORTINTERLISDATA_Command() => ExecuteCommand(@"TBIMPORTINTERLISDATA");

        /// <summary>
        /// Execution function for the TBCOMPLETEIMPORTINTERLISDATA command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCOMPLETEIMPORTINTERLISDATA", @"TBCOMPLETEIMPORTINTERLISDATA_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBCOMPLETEIMPORTINTERLISDATA_Command() => ExecuteCommand(@"TBCOMPLETEIMPORTINTERLISDATA");

        /// <summary>
        /// Execution function for the TBEXPORTINTERLISDATA command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBEXPORTINTERLISDATA", @"TBEXPORTINTERLISDATA_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBEXPORTINTERLISDATA_Command() => ExecuteCommand(@"TBEXPORTINTERLISDATA");

        /// <summary>
        /// Execution function for the TBCOORDINATEIMPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCOORDINATEIMPORT", @"TBCOORDINATEIMPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBCOORDINATEIMPORT_Command() => ExecuteCommand(@"TBCOORDINATEIMPORT");

        /// <summary>
        /// Execution function for the TBCOORDINATEEXPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBCOORDINATEEXPORT", @"TBCOORDINATEEXPORT_COMMAND_LOCAL",  CommandFlags.NoUndoMarker)]
        public void TBCOORDINATEEXPORT_Command() => ExecuteCommand(@"TBCOORDINATEEXPORT");

        /// <summary>
        /// Execution function for the TBNASIMPORT command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBNASIMPORT", @"TBNASIMPORT_COMMAND_LOCAL", CommandFlags.Modal)]
        public void TBNASIMPORT_Command() => ExecuteCommand(@"TBNASIMPORT");

        #endregion Output Commands

        #region Launcher and Utility Commands

        /// <summary>
        /// Execution function for the TBFLYIN command
        /// </summary>
        [CommandMethod(TOPOBASECOMMANDGROUP, @"TBFLYIN", @"TBFLYIN_COMMAND_LOCAL", CommandFlags.NoUndoMarker)]
        public void TBFLYIN_Command() => CommandsImpl.FlyInActivateCommand();
        #endregion
        // ReSharper restore InconsistentNaming

        /// <summary>
        /// The one place from where all the topobase user commands are tunnelled to Topobase.
        /// It determines the currently active command registry service and calls Execute on it.
        /// </summary>
        /// <param name="command">The Topobase command (method) to execute, like TBADMIN</param>
        /// <param name="async">
        /// Whether the command may be executed asynchronously (default is false).
        /// </param>
        /// <param name="args">Optional args. For now Topobase accepts some commands
        /// (e.g. TBPLOT) with a ‘showUIElements’ argument.
        /// ‘true’ means that windows are opened, controls like progress bars,
        /// plot preview are used if needed, whereas ‘false’ causes the custom functionality
        /// to disable all display logic.</param>
        internal static void ExecuteCommand(string command, bool async = false, params object[] args)
        {
            // Every forwarded command resolves its registry afresh, so it always targets whichever
            // drawing is active at the moment it runs.
            var cr = GetActiveRegistry();
            if (cr == null)
            {
                // With no active application the command is reported as unknown on the command
                // line instead of failing.
                CommandAdapter.WriteMessage(string.Format(Resources.UnknownCommand, command));
                return;
            }

            // The command string must match the registry's own name for the command. Async and
            // args are passed through unchanged. The plot commands send { true } here, which asks
            // for their windows and progress display.
            cr.Execute(command, async, args);
        }

        /// <summary>
        /// The currently topmost application instance
        /// that has a command registry.
        /// </summary>
        [CanBeNull]
        internal static Application GetActiveApplication()
        {
            // The topmost drawing decides which application instance handles the command. With
            // several drawings open, each may belong to a different application.
            Document topMostDocument = AcadApplication.DocumentManager.MdiActiveDocument;
            // The document manager maps a drawing to its application. The result may be null when
            // the drawing has none, which is why callers check it.
            Application activeApplication = ((IDMDocumentManager)TopobaseLoader.DocumentManager).GetApplication(topMostDocument);
            return activeApplication;
        }

        /// <summary>
        /// The command registry instance belonging to the current command request.
        /// Throws an exception if no registry could be found.
        /// </summary>
        [CanBeNull]
        internal static ICommandRegistry GetActiveRegistry()
        {
            Application activeApplication = GetActiveApplication();
            if (activeApplication == null)
                return null;

            // A null application is reported as null. An application that exists but offers no
            // ICommandRegistry service throws, so that case is not mistaken for "no project open".
            var result = activeApplication.Services.GetService(typeof (ICommandRegistry)) as ICommandRegistry;
            if (result == null)
                throw new NoCommandRegistryServiceFoundException();

            return result;
        }

        /// <summary>
        /// The global command adapter instance, which is accessible
        /// from the framework even if no command registry instance is registered
        /// to a document. Throws an exception if no command adapter could be found.
        /// </summary>
        [NotNull]
        internal static ICommandAdapter CommandAdapter
            {
            get
                {
                // The adapter is fetched from the global services once and then cached in the
                // static field. Later calls return the cached instance without looking it up
                // again.
                if (commandAdapter != null)
                    return commandAdapter;

                // A failed lookup leaves the field null, so the next access tries the lookup again
                // before throwing.
                commandAdapter = ServiceRegistry.GlobalServices.GetService(typeof (ICommandAdapter)) as ICommandAdapter;
                if (commandAdapter == null)
                    throw new NoCommandAdapterFoundException();

                return commandAdapter;
                }
            }

        /// <summary>
        /// This group name is shared by every CommandMethod attribute in this class.
        /// </summary>
        public const string TOPOBASECOMMANDGROUP = @"TBCOMMANDS";
        private static ICommandAdapter commandAdapter;
    }

    /// <summary>
    /// Implementations of the commands that are not simply forwarded
    /// to the command registry.
    /// </summary>
    public class CommandsImpl
    {
        /// <summary>
        /// Implementation of the TBFLYIN command.
        /// </summary>
        public static void FlyInActivateCommand()
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            // Permission is checked before the active document, matching the order in the digitize
            // executable.
            if (!CheckCommandPermissionAndWriteMessage(cr, @"TBFLYIN"))
                return;

            if (!CheckActiveDocumentAndWriteMessage(app))
                return;

            // Switch panels and add-on panels are kept in separate maps keyed by full type name.
            // The key decides which desktop call shows the panel. Assigning by key means a second
            // panel of the same type replaces the first in its map, while its name still appears
            // twice in the choice list.
            var swFlyIns = new Dictionary<string, FlyIn>();
            var addonFlyIns = new Dictionary<string, FlyIn>();
            var aFlyInNames = new List<string>();
            string fullName;
            // Switch panels are added to the name list first, so they appear before add-on panels
            // in the list offered to the user.
            foreach (FlyIn flyIn in app.Documents.Active.Desktop.SwitchFlyIns.FlyIns)
            {
                fullName = flyIn.GetType().FullName;
                swFlyIns[fullName] = flyIn;
                aFlyInNames.Add(fullName);
            }

            foreach (FlyIn flyIn in app.Documents.Active.Desktop.AddOnFlyIns.FlyIns)
            {
                fullName = flyIn.GetType().FullName;
                addonFlyIns[fullName] = flyIn;
                aFlyInNames.Add(fullName);
            }
            // The user's selection of FlyIn name:
            string flyInName = CommandAdapter.GetCommandParameter(Resources.FlyIn, true, aFlyInNames.ToArray());

            // Sanity test:
            if (string.IsNullOrEmpty(flyInName))
            {
                CommandAdapter.WriteMessage(Environment.NewLine + Resources.InvalidFlyInName);
                return;
            }

            // A name found in both maps is treated as a switch panel, because this branch is
            // checked first.
            if (swFlyIns.ContainsKey(flyInName))
            {
                app.Documents.Active.Desktop.ActivateSwitchFlyin(swFlyIns[flyInName]);
            }
            else if (addonFlyIns.ContainsKey(flyInName))
            {
                app.Documents.Active.Desktop.MakeAddOnFlyInVisible(addonFlyIns[flyInName]);
            }
            else
                CommandAdapter.WriteMessage(Environment.NewLine + string.Format(Resources.UnknownFlyIn, flyInName));
        }

        public static void DigitizeCommand()
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            if (!CheckActiveDocumentAndWriteMessage(app))
                return;

            ICommandExecutable ce;
            // Building the executable is left to the registry, keyed by command name and the
            // active document's name. When it reports failure the command ends silently, because
            // no message is written on this path.
            if (!cr.CreateCommandExecutable(@"TBDIGITIZE", app.Documents.Active.Name, out ce))
                return;

            // True lets the executable run asynchronously. The permission check happens inside
            // the executable's Execute, not here.
            ce.Execute(true);
        }

        public static void WinCloseAllCommand()
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            if (!CheckCommandPermissionAndWriteMessage(cr, @"TBWINCLOSEALL"))
                return;

            // Every dialog of the application is closed, not only those of the active document.
            foreach (Dialog dialog in app.Dialogs)
                dialog.Close();
        }

        public static void WinDockInAllCommand()
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            if (!CheckCommandPermissionAndWriteMessage(cr, @"TBWINDOCKINALL"))
                return;

            // Only visible dialogs are docked in. Hidden ones stay where they are.
            foreach (Dialog dialog in app.Dialogs)
                if( dialog.Visible )
                    app.Desktop.DialogDockInContainer.DockIns.DockIn( dialog.Desktop);
        }

        public static void WinDockOutAllCommand()
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            if (!CheckCommandPermissionAndWriteMessage(cr, @"TBWINDOCKOUTALL"))
                return;

            // Docking out takes all docked dialogs out in a single call, so no visibility filter
            // applies here.
            app.Desktop.DialogDockInContainer.DockIns.DockOutAll();
                }

        /// <summary>
        /// Checks the permission of a given command and writes a message
        /// if the command is not allowed.
        /// If the command is not allowed or an error occurs, the method returns ‘false’
        /// </summary>
        internal static bool CheckCommandPermissionAndWriteMessage([NotNull] ICommandRegistry registry, [NotNull] string globalCommandName)
        {
            try
            {
                // False from the registry means the command is refused. The generic refusal text
                // goes through the command adapter.
                if (!registry.CheckPermission(globalCommandName))
                {
                    CommandAdapter.WriteMessage(Resources.CommandNotPermitted);
                    return false;
                }
            }
            catch (CommandRegistryException regExp)
            {
                // Re-route the registry's message to the active document
                Document d = AcadApplication.DocumentManager.MdiActiveDocument;
                if (ReferenceEquals(null, d))
                    return false;

                d.Editor.WriteMessage(regExp.Message);
                return false;
            }
            // True is returned only when the registry allowed the command without throwing.
            return true;
        }

        /// <summary>
        /// Writes a message if the application has no active document.
        /// If there is no active document, the method returns ‘false’
        /// </summary>
        internal static bool CheckActiveDocumentAndWriteMessage([NotNull] Application application)
        {
            // Commands that work on the active document's desktop or connection need this check
            // first. Without it, app.Documents.Active would be dereferenced while null.
            if (application.Documents.Active == null)
            {
                CommandAdapter.WriteMessage(Resources.NoActiveDocument);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This forwards to the lazily cached adapter on Commands, so both classes share one
        /// instance.
        /// </summary>
        [NotNull]
        protected internal static ICommandAdapter CommandAdapter
        {
            get { return Commands.CommandAdapter; }
        }
    }

    /// <summary>
    /// A command executable for the TBDIGITIZE command that
    /// dispatches depending on the feature class type
    /// </summary>
    internal class DigitizeCommandExecutable : BaseCommandExecutable
        {
        /// <summary>
        /// The base is given the name TBDIGITIZE and null parameters. Params is filled in later by
        /// the caller, or the user is prompted in Execute.
        /// </summary>
        public DigitizeCommandExecutable([NotNull] CommandRegistry acadCommandRegistry, [NotNull] CommandExecute target)
            : base(acadCommandRegistry, "TBDIGITIZE", null, target)
        {}

        /// <summary>
        /// This runs after TBDIGITIZE has been turned into an executable. It repeats the lookup of
        /// application and registry because the active document may have changed since the
        /// executable was built.
        /// </summary>
        public override void Execute(bool asynch)
        {
            Application app = Commands.GetActiveApplication();
            if (app == null)
                return;

            ICommandRegistry cr = Commands.GetActiveRegistry();
            if (cr == null)
                return;

            ICommandAdapter ca = CommandsImpl.CommandAdapter;
            // The permission check comes before the active-document check. A user without
            // permission therefore sees only the permission message, even when no document is
            // open.
            if (CommandsImpl.CheckCommandPermissionAndWriteMessage(cr, @"TBDIGITIZE") == false)
                return;

            if (CommandsImpl.CheckActiveDocumentAndWriteMessage(app) == false)
                return;

            Data.FeatureClass layer;
            object[] currentParams = Params;
            // A layer passed in as the first parameter skips the prompt. A missing parameter
            // array, an empty one, or a first element that is not a Data.FeatureClass makes the
            // user enter a layer name instead. The assignment inside the condition only runs when
            // the first two checks pass, so layer is set on every path that reaches the dispatch
            // below.
            if (currentParams == null || currentParams.Length == 0 || (layer = currentParams[0] as Data.FeatureClass) == null)
            {
                // This prompt is only shown when no usable layer arrived through Params.
                string layerName = ca.GetCommandParameter(Resources.EnterFeatureClassName);
                if (string.IsNullOrEmpty(layerName))
                {
                    ca.WriteMessage(Resources.InvalidFeatureClassName);
                    return;
                }

                // The name typed by the user is looked up in the active document's connection. A
                // name with no matching feature class gives null and is reported with the same
                // message as an empty entry.
                layer = app.Documents.Active.Connection.FeatureClasses[layerName];
                if (layer == null)
                {
                    ca.WriteMessage(Resources.InvalidFeatureClassName);
                    return;
                }
                // Any extra parameters the caller supplied are dropped here. The dispatched
                // command then receives exactly one argument: the layer that was looked up.
                currentParams = new object[] { layer };
            }

            // The specific command TBDIGITIZEUTILITY is executed
            // when the layer is of FeatureClassType.UtilityNetwork
            if (layer.Type == Data.FeatureClassType.UtilityNetwork)
            {
                // Utility network layers go to a separate command name. Returning here keeps the
                // generic TBDIGITIZE from also running for the same layer.
                cr.Execute("TBDIGITIZEUTILITY", async: asynch, args: currentParams);
                return;
            }

            // Every other layer type falls through to the generic TBDIGITIZE. It gets the same
            // async flag and parameters as the utility branch.
            cr.Execute("TBDIGITIZE", async: asynch, args: currentParams);
        }
    }
}
