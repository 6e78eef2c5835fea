using System;
using System.Windows;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using JetBrains.Annotations;
using System.Windows.Input;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard {
    /// <summary>
    /// This controller adds two events for the pages to raise: reaching the export page and key
    /// presses.
    /// </summary>
    internal class TBExporterWizardController : DefaultWizardController {
        /// <summary>
        /// Constructs a new wizard controller for the export process
        /// </summary>
        /// <param name="dataObject">The data object that will be published by the Navigation Panel</param>
        public TBExporterWizardController([NotNull] TBExporterDataObject dataObject)
            : base((Autodesk.Map.IM.Forms.Application)null, dataObject) { }


        /// <summary>
        /// Triggers Export Page Reached.
        /// </summary>
        public event EventHandler ExportDwgPageReached;

        /// <summary>
        ///  Method called when user reaches export page
        /// </summary>
        public void OnExportDwgPageReached()
        {
            // The null check means no event is raised, and no exception occurs, when nothing has
            // subscribed.
            if (ExportDwgPageReached != null)
            {
                ExportDwgPageReached(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// To intercept to keyboard events
        /// </summary>
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// To intercept the keyboard events
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="e">Event Parameters.</param>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                // Subscribers receive the controller as the sender, not the object that first
                // raised the key event.
                KeyDown(this, e);
            }
        }
    }
}
