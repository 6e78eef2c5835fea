/*
 * Holds the per-document state for one AutoCAD document: its database, a GwsInterface built over
 * that database, the lists of highlighted feature and object ids, and a flag saying whether the
 * configuration was validated. The constructor creates the interface and subscribes to three of
 * its events, and all three handlers clear the flag. It then publishes the interface in the
 * document's UserData under MapGWSInterface.GwsInterfaceGuid, so other code can find the interface
 * through the document. Dispose undoes both steps and disposes the interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ADATASERVICES = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.GwsInterface;

using aDoc = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.MapConnector
{
    class AcadDocumentData : IDisposable
    {
        /// <summary>
        /// Starts false and becomes true only when a caller sets ConfigurationValidated; any layer
        /// source or destination coordinate system change from the interface sets it back to false.
        /// </summary>
        bool validated = false;

        List<long> _highlightedFeatures;
        ArrayList _highlightedObjectIds = new ArrayList();
        List<long> _highlightedObjects;

        aDoc             _document;
        ADATASERVICES.Database _database;
        GwsInterface.GwsInterface _gwsInterface;
        bool disposed;

        public AcadDocumentData(aDoc doc)
        {
            _document = doc;

            // Binds to the database of doc itself, whether or not doc is the working drawing.
            _database = doc.Database;
            if (null == _database)
            {
                throw new ACADDatabaseException("Could not get working data base");
            }

            // The interface is created and wired to its handlers before it is placed in UserData,
            // so UserData never holds an interface without these subscriptions.
            _gwsInterface = new GwsInterface.GwsInterface(_database);

            _highlightedFeatures = new List<long>();
            _highlightedObjects = new List<long>();

            _gwsInterface.LayerSourceAdded += new GwsLayerSourceEventHandler(LayerSourceAddedHandler);
            _gwsInterface.LayerSourceModified += new GwsLayerSourceEventHandler(LayerSourceModifierHandler);
            _gwsInterface.DestinationCsChanged += new GwsDestinationCsChangedEventHandler(DestinationCsChanged);

            Hashtable hashtable = doc.UserData;
            // Hashtable.Add throws on an existing key, so an earlier entry for the same document
            // is removed first; the newest AcadDocumentData's interface replaces it.
            if (hashtable.ContainsKey(MapGWSInterface.GwsInterfaceGuid))
            {
                hashtable.Remove(MapGWSInterface.GwsInterfaceGuid);
            }
            hashtable.Add(MapGWSInterface.GwsInterfaceGuid, _gwsInterface);
        }

        void DestinationCsChanged(object sender, GwsDestinationCsChangedEventArgs eventArgs)
        {
            validated = false;
        }

        void LayerSourceModifierHandler(object sender, GwsLayerSourceEventArgs e)
        {
            validated = false;
        }

        void LayerSourceAddedHandler(object sender, GwsLayerSourceEventArgs e)
        {
            validated = false;
        }

        public aDoc AutoCadDocument
        {
            get { return _document; }
        }

        public GwsInterface.GwsInterface GwsInterface
        {
            get { return _gwsInterface; }
        }

        #region highlighted features

        /// <summary>
        /// Returns the live list rather than a copy; callers add and remove ids on it directly.
        /// </summary>
        public List<long> HighlightedFeatures
        {
            get { return _highlightedFeatures; }
        }

        public List<long> HighlightedObjects
        {
            get { return _highlightedObjects; }
        }

        #endregion

        /// <summary>
        /// Indication wether the configuration has been validated, if so and connections or mapping have changed
        /// this property should be set to false
        /// </summary>
        public bool ConfigurationValidated
        {
            get { return validated; }
            set { validated = value; }
        }

        #region Dispose

        public void Dispose()
        {
            // Dispose(true) runs only on the first call; later calls only repeat the flag and
            // finalizer suppression.
            if (!disposed)
            {
                Dispose(true);
            }
            disposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false (the finalizer path) nothing is released, because the
            // referenced managed objects may already have been finalized.
            if (disposing)
            {
                Hashtable hashtable = (null == _document) ? null : _document.UserData;
                if (hashtable != null && hashtable.ContainsKey(MapGWSInterface.GwsInterfaceGuid))
                {
                    // remove API holder from document
                    hashtable.Remove(MapGWSInterface.GwsInterfaceGuid);
                }

                if (null != _gwsInterface)
                {
                    // Handlers are detached before disposal; nulling the field also makes a
                    // repeated Dispose(true) skip this block.
                    _gwsInterface.LayerSourceAdded -= LayerSourceAddedHandler;
                    _gwsInterface.LayerSourceModified -= LayerSourceModifierHandler;
                    _gwsInterface.DestinationCsChanged -= DestinationCsChanged;
                    _gwsInterface.Dispose();
                    _gwsInterface = null;
                }
            }
        }

        ~AcadDocumentData()
        {
            Dispose(false);
        }

        #endregion
    }
}
