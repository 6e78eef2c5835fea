/*
 * Keeps one GwsEvents listener per open AutoCAD drawing. Setup creates a single instance, which
 * subscribes to drawing creation, drawing destruction and application quit, and registers the
 * drawings already open. Each listener cancels edit-set saves on Topobase layers. It also cancels
 * switching to offline mode when any affected layer is Topobase-based, and pushes a warning onto
 * the error stack. On quit all listeners are disposed. Errors there go to the active application's
 * handler, which shows MapGuide unclassified exceptions through a custom dialog, or else to a
 * generic exception dialog.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Loader.Properties;
using JetBrains.Annotations;
using Application=Autodesk.Map.IM.Forms.Application;
using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;
using Document=Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Loader.Initialization
{
    using Autodesk.Map.IM.Exception;

    /// <summary>
    /// Interact with GWS and register event listeners
    /// </summary>
    internal class GwsIntegration
    {
        private static volatile GwsIntegration singletonGwsIntegration;

        internal static void Setup()
        {
            // Only the first call creates the instance and its event subscriptions. Later calls do
            // nothing.
            if(singletonGwsIntegration == null)
            {
                singletonGwsIntegration = new GwsIntegration();
            }
        }

        /// <summary>
        /// Keyed by AutoCAD document. Entries are added on register and removed and disposed on
        /// deregister.
        /// </summary>
        private readonly Dictionary<Document, GwsEvents> gwsEventListeners = new Dictionary<Document, GwsEvents>();

        internal GwsIntegration()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += HandleDocumentCreated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed += HandleDocumentToBeDestroyed;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.BeginQuit += HandleBeginQuit;

            // Drawings that were open before Setup get listeners here, because DocumentCreated
            // fires only for later ones.
            foreach (Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                RegisterAcadDrawing(doc);
            }
        }

        private void HandleDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            DeregisterAcadDrawing(e.Document);
        }

        private void HandleDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            RegisterAcadDrawing(e.Document);
        }

        private void HandleBeginQuit(object sender, EventArgs e)
        {
            try
            {
                // Disposes every listener on quit and empties the map.
                foreach (var evt in gwsEventListeners.Values)
                {
                    evt.Dispose();
                }
                gwsEventListeners.Clear();
            }
            catch (System.Exception ex)
            {
                Application application = Application.Active;
                // Falls back to the generic dialog when no application is active or its handler
                // does not take the exception.
                if (ReferenceEquals(null, application) || !ex.HandleException(application, null, CustomExceptionHandler))
                {
                    Dialog.ShowExceptionDialog(ex, true, false);
                }
            }
        }

        private void HandleBeforeEditSetSave(object sender, BeforeEditSetSaveEventArgs e)
        {
            // A save another handler already cancelled stays cancelled.
            if (e.Cancel)
            {
                return;
            }
            e.Cancel = e.IsTopobaseLayer;
        }

        private void HandleOfflineModeToBeChanged(object sender, OfflineModeToBeChangedCancelEventArgs e)
        {
            // Only a pending switch to offline that is not yet cancelled is checked.
            if (e.Cancel || !e.Offline)
            {
                return;
            }
            //In this case, we have to check if there is any project that is industries based, if thats the case, cancel,
            // throw error
            bool hasIndustriesLayers = false;
            foreach (LayerInfo layerInfo in e.GwsLayerInfos)
            {
                if (layerInfo.IsTopobaseLayer)
                {
                    hasIndustriesLayers = true;
                }
            }
            if (hasIndustriesLayers)
            {
                // A warning is pushed onto the error stack before the switch is cancelled.
                ManagedInternal.ErrorStackWrapper.ErrorStack.Push(Resources.ErrorStack_Warning_IndustriesModelBasedLayersCannotBeTakenOffline);
                e.Cancel = true;
            }
        }

        private void RegisterAcadDrawing([NotNull] Document acadDocument)
        {
            // A drawing registered twice gets its old listener disposed first, so the Add below
            // cannot hit a duplicate key.
            if (gwsEventListeners.ContainsKey(acadDocument))
            {
                DeregisterAcadDrawing(acadDocument);
            }

            var newListener = new GwsEvents(acadDocument.Database);
            gwsEventListeners.Add(acadDocument, newListener);

            newListener.BeforeEditSetSave += HandleBeforeEditSetSave;
            newListener.OfflineModeToBeChanged += HandleOfflineModeToBeChanged;
        }

        private void DeregisterAcadDrawing([NotNull] Document acadDocument)
        {
            GwsEvents evt;
            bool isRegistered = gwsEventListeners.TryGetValue(acadDocument, out evt);

            if (!isRegistered)
            {
                return;
            }

            // Removed from the map before disposal. Unknown drawings are ignored.
            gwsEventListeners.Remove(acadDocument);
            evt.Dispose();
        }

        private static bool CustomExceptionHandler(System.Exception ex, CanHandleExceptionResult result,
            Response action, string title)
        {
            bool handled = false;
            // Only MapGuide unclassified exceptions are handled here. Returning false leaves
            // everything else to the default handling.
            if (ex is OSGeo.MapGuide.MgUnclassifiedException)
            {
                Dialog.ShowExceptionDialog(null, ex, false, true);
                handled = true;
            }

            return handled;
        }
    }
}
