/*
 * Registers the MAPCONVERTTOMODEL map command, which opens the add-data dialog against the
 * industry-model target plug-in supplied at construction. AddDataCommand temporarily replaces the
 * plug-in manager's active target with that plug-in's data target. It shows the dialog modally
 * only when the target has data models and a connection, and restores the previous target in its
 * finally block whatever happens. Errors inside the command are pushed onto the error stack.
 * Exceptions reaching UnhandledException are passed to HandleException together with a custom
 * handler that shows dialogs for a few known exception types.
 */
using System;
using System.Windows.Markup;
using Autodesk.Gis.UI.ExpressionEditor;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM;
using Autodesk.Map.IM.CIP.Waypoints;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.CommandRegistry.API.Util;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.ModelEnabling;
using JetBrains.Annotations;
using ManagedInternal;
using System.Windows;
using Autodesk.Map.IM.ExceptionDialog;
using System.Windows.Forms;
using Application = Autodesk.Map.IM.Forms.Application;
using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public class MapCommands : DocumentMapCommands
    {
        public const string MapCommandAddData = "MAPCONVERTTOMODEL";

        readonly PluginManager pluginManager;
        readonly AddDataTargetPlugIn topobaseTargetPlugIn;

        public MapCommands(Document industryModel, PluginManager pluginManager, AddDataTargetPlugIn topobaseTargetPlugIn)
            : base(industryModel)
        {
            this.pluginManager = pluginManager;
            this.topobaseTargetPlugIn = topobaseTargetPlugIn;
        }

        protected override void UnhandledException(Autodesk.Map.IM.CommandRegistry.API.UnhandledExceptionEventArgs args)
        {
            if (args.Handled)
                return;

            // HandleException receives the document, the AddData resource title and
            // CustomExceptionHandler; the event is marked handled only when it reports success.
            if (args.Exception.HandleException(args.Document, Resources.AddData, CustomExceptionHandler))
                args.Handled = true;
        }
        [TBCommand("MAPCONVERTTOMODEL", "MapCommandAddData", TBCommandFlags.Modal,
            "{5C4EFEF6-E650-4E2A-858A-E8493DD25BD0}", MapCommandFlags.DisableCommandOnEmptyMap, false)]
        [UsedImplicitly]
        public void AddDataCommand([CanBeNull] params object[] parameters)
        {
            AddDataWP.SetWaypoint(@"CONVERTTOMODEL");
            AddDataDialog addDataDialog = null;            
            // Saved so the finally block can put the plug-in manager back to its previous target.
            IAddDataTarget originalTarget = pluginManager.ActiveTarget;
			var progress = new ProgressIndicator();
            progress.Start(Resources.ConvertToIndustryModel, Resources.Loading, 2);
            try
            {
                // A missing target plug-in becomes an exception whose message ends up on the error
                // stack below.
                if (topobaseTargetPlugIn == null)
                {
                    throw new System.Exception(Resources.TargetPluginUnavailable);
                }
                pluginManager.ActiveTarget = topobaseTargetPlugIn.DataTarget;
                // Without data models or a connection no dialog is shown and the command ends
                // without a message.
                if (pluginManager.ActiveTarget.DataModels != null && pluginManager.ActiveTarget.Connection != null)
                {
                    addDataDialog = new AddDataDialog();
                    // The progress indicator is closed before the modal window opens and set to
                    // null so the finally block does not end it a second time.
                    progress.End();
                    progress.Dispose();
                    progress = null;
                    addDataDialog.AddDataContext.NeedMergeBack = false;
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(addDataDialog);
                }
            }
            catch (XamlParseException)
            {
                ManagedInternal.ErrorStackWrapper.ErrorStack.Push(Resources.FailureInitializingConvertToDataModelUI);
            }
            catch (System.Exception exception)
            {
                ManagedInternal.ErrorStackWrapper.ErrorStack.Push(exception.Message);
            }
            finally
            {
                if (progress != null)
                {
                    progress.End();
                    progress.Dispose();
                    progress = null;
                }
                // The active target is restored even after failures; OnClosed runs only if the
                // dialog was built.
                pluginManager.ActiveTarget = originalTarget;
                if (addDataDialog != null)
                    addDataDialog.OnClosed();
            }
        }

        // ReSharper disable once RedundantAssignment
        private static bool CustomExceptionHandler(System.Exception ex, CanHandleExceptionResult result,
                                                   Response action, string title)
        {
			// Returns true only when something was shown: MapGuide unclassified exceptions get the
			// exception dialog, and model-enabler and add-data failures get an error message in
			// the active application. With no active application, or any other exception type, it
			// returns false and the exception stays unhandled.
			bool handled = false;
            // ReSharper disable once RedundantAssignment
            if (ex is OSGeo.MapGuide.MgUnclassifiedException)
            {                
                Dialog.ShowExceptionDialog(null, ex, false, true);
                handled = true;
            }
            else if (ex is ModelEnablerInitializationFailedException || ex is AddDataException)
            {
				Application application = Application.Active;
				if (!ReferenceEquals(null, (application)))
				{
					application.ShowErrorMessage(ex, null, ex.Message);
					handled = true;
				}
            }
            
            return handled;
        }
    }
}
