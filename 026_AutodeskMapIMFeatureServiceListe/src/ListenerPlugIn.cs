using System;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Ties the shared listener to the lifetime of each map document, in the full product only.
    /// </summary>
    public class ListenerPlugIn : DocumentPlugIn
    {
        /// <summary>
        /// Called when the document presents its toolstrips
        /// </summary>
        /// <param name="sender">Document object sender</param>
        /// <param name="e">Parameter is a ToolBarsEventArgs</param>
        public override void OnInitToolBars(object sender, ToolBarsEventArgs e)
        {
            // Registration happens only in the full product; in any other product the document is
            // never registered.
            if (ProductInfo.CurrentlyRunning == Product.Genuine)
            {
                RegisterDocument();
            }

            base.OnInitToolBars(sender, e);
        }

        /// <summary>
        /// Called when the map document is closing; cleanup your document objects
        /// </summary>
        /// <param name="sender">Document object sender</param>
        /// <param name="e">EventArgs e</param>
        public override void OnUnload(object sender, EventArgs e)
        {
            // Same product check as on registration, so only documents that were registered get
            // unregistered.
            if (ProductInfo.CurrentlyRunning == Product.Genuine)
            {
                UnregisterDocument();
            }

            base.OnUnload(sender, e);
        }

        /// <summary>
        /// Signout AutoCAD events and turn off Feature Service Listener
        /// </summary>
        private void UnregisterDocument()
        {
            // Goes through the factory's shared instance, so the first call here creates the
            // listener if no document has registered yet.
            FeatureServiceListenerFactory.Instance.UnRegisterDocument(Document);
        }

        /// <summary>
        /// Register events and turn on Feature Service Listener
        /// </summary>
        void RegisterDocument()
        {
            FeatureServiceListenerFactory.Instance.RegisterDocument(Document);
            // The application's services expose the listener's switch; a second document finds it registered.
            Application.Services.RegisterService(new FeatureServiceListenerControllerService(FeatureServiceListenerFactory.Instance));
        }
    }
}
