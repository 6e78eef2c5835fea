using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;

using Autodesk.Map.IM.PlaneGeometry;
using Autodesk.Map.IM.CoordinateSystem.Factory;

namespace Autodesk.Map.IM.Plot.Api
{
//     <summary>
//     The <see cref="PltAutoCadConnector"/> class serves as a connector between the Autodesk.Map.Plot
//     toolset API and the AutoCAD .NET API. This class implements the Singleton design pattern,
//     meaning only a single instance of an object represents a designated document. The instance
//     is obtained through the static <see cref="PltAutoCadConnector.GetCurrent"/> method.
// 
//     The <see cref="PltAutoCadConnector"/> class provides various AutoCAD specific information about
//     the current document (which this instance represents) including a property indicating whether
//     the design document is a valid AutoCAD document, its corresponding design document filename,
//     etc.


//     The class serves as the connector which connects the PlotToolset API to AutoCAD specific elements.
//     It also serves as a manager which manages the creation and destruction of all the PltPlotDwgs
//     which are used to display embedded AutoCAD documents in the mapping session.
// 
//     The class provides methods to assit in creating PltPlotDwgs including ShowPlotDialog, OpenNewPlotDwg
//     and SetModelSpaceActive.
// 
//     @sa Autodesk::Map::Plot::Entity::PltPlotDwg
//     </summary>
    public partial class PltAutoCadConnector
    {
//         <summary>
//         The <see cref="PltAutoCadConnector"/> object instances. There will be only one instance for each designated document.
//         </summary>
        private static Dictionary<string, PltAutoCadConnector> currentConnectors;
        private static object connectorsLockObject;

        private List<PltPlotter> plotters;
        private List<PltStyleSheet> styleSheets;

//         <summary>
//         Contains a set of PltPlotDwgs which the PltAutoCadConnector has created.
//         </summary>
        private HashMap<long, ICollection<PltPlotDwg>> createdDocuments;

//         <summary>
//         The current IPlotConnection associated with the design document.
//         </summary>
        private Autodesk.Map.IM.Plot.Data.IPlotConnection plotConnection;

//         <summary>
//         The design document filename which this instance of the PltAutoCadConnector represents.
//         </summary>
        private string documentName;

        private PlotRenderingEventHandler plotRenderingHandler;
        private PlotRenderedEventHandler plotRenderedHandler;
        private PlotRenderingCanceledEventHandler plotRenderingCanceledHandler;

        private static int viewChangedListeners;
        private static unsafe EditorReactor *editorReactor;
        private static EventHandler viewChangedHandler;
        private static GCHandle gch;

        /// <summary>
        /// Only GetCurrent calls this constructor, while holding the shared lock, so at most one
        /// connector exists per document name.
        /// </summary>
        private PltAutoCadConnector(IPlotConnection plotConnection)
        {
            if (null == plotConnection)
            {
                throw new ArgumentNullException("plotConnection");
            }
            if (!plotConnection.Valid)
            {
                throw new ArgumentException(
                    "Connection has already been invalidated",
                    "plotConnection"
                );
            }

            this.plotConnection = plotConnection;
            this.documentName = plotConnection.Connection.DocumentName;

            // These subscriptions tie the connector's lifetime to the connection and to the host
            // document manager; ConnectionInvalidated removes the last two, and the
            // capture-updated one is not removed there.
            this.plotConnection.Library.PlotMapCaptureUpdated +=
                new EventHandler<PlotMapCaptureUpdatedEventArgs>(HandlePlotMapCaptureUpdated);

            this.plotConnection.Invalidated += new EventHandler(ConnectionInvalidated);

            Application.DocumentManager.DocumentToBeDestroyed +=
                new DocumentCollectionEventHandler(OnDocumentToBeDestroyed);

            createdDocuments = new HashMap<long, ICollection<PltPlotDwg>>();
        }

        private static void ViewChangedCallback()
        {
            EventArgs viewArgs = new EventArgs();
            raise_ViewChanged(typeof(PltAutoCadConnector), viewArgs);
        }

        private void ClearEvents()
        {
            plotRenderingHandler = null;
            plotRenderedHandler = null;
            plotRenderingCanceledHandler = null;
        }

        private void ConnectionInvalidated(object sender, EventArgs eventArgs)
        {
            using (new PltSyncLock(connectorsLockObject))
            {
                this.ClearEvents();
                // The handler removed here is a new delegate over the same method and target,
                // which delegate equality treats as equal, so the subscription from the
                // constructor is dropped.
                this.plotConnection.Invalidated -= new EventHandler(ConnectionInvalidated);

                Application.DocumentManager.DocumentToBeDestroyed -=
                        new DocumentCollectionEventHandler(OnDocumentToBeDestroyed);

                // The entry is removed under the shared lock so a later GetCurrent for the same
                // document name builds a fresh connector instead of returning this invalidated
                // one.
                currentConnectors.Remove(documentName);

                // Every drawing recorded for every feature is disposed here, so a PltPlotDwg must
                // not be used after its connection has been invalidated.
                HashMap<long, ICollection<PltPlotDwg>>.Enumerator mapEnum = createdDocuments.GetEnumerator();
                while (mapEnum.MoveNext())
                {
                    KeyValuePair<long, ICollection<PltPlotDwg>> pair = mapEnum.Current;
                    foreach (PltPlotDwg plotDwg in pair.Value)
                    {
                        plotDwg.Dispose();
                    }
                }

                createdDocuments.Clear();

                ReleasePlotters();

                // The fields are nulled last, after all cleanup that still reads them; any member
                // called on this instance afterwards will meet null references.
                this.documentName = null;
                this.plotConnection = null;
                this.createdDocuments = null;
                this.styleSheets = null;
            }
        }

        private void HandlePlotMapCaptureUpdated(object sender, PlotMapCaptureUpdatedEventArgs eventArgs)
        {
            PltPlotDwg plotDwg;
            // The drawing is found through the parent plot base of the updated entity, so a
            // capture update refreshes the drawing opened for that parent's feature.
            IPlotBase dwgBase = eventArgs.PlotEntity.Parent;

            // GetPlotDwg throws if the parent's connection is invalid or belongs to another
            // connector.
            plotDwg = GetPlotDwg(dwgBase);
            if (null != plotDwg && null != plotDwg.PlotBase)
            {
                plotDwg.PlotBase.Refresh();
            }
        }

        private void OnDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            Document doc = e.Document;

            // Overrules for the document are cleared before its drawing is dropped from the
            // created list, while the document is still alive.
            PltMapBlockOverruleController.ClearOverrules(doc);
            RemoveDwgFromCreatedList(doc);
        }

        /// <summary>
        /// Drawings are grouped by feature FID; the collection for a feature is created on its
        /// first drawing.
        /// </summary>
        private void AddDwgToCreatedList(long fid, PltPlotDwg plotDwg)
        {
            ICollection<PltPlotDwg> dwgCollection = null;

            if (!createdDocuments.TryGetValue(fid, out dwgCollection))
            {
                dwgCollection = new List<PltPlotDwg>();
                createdDocuments.Add(fid, dwgCollection);
            }

            dwgCollection.Add(plotDwg);
        }

        private bool RemoveDwgFromCreatedList(Document acadDocument)
        {
            return RemoveDwgFromCreatedList(acadDocument, true);
        }

        /// <summary>
        /// Opens an empty document when none exists, so callers can rely on a document being
        /// present; otherwise returns the active one, which can still be null.
        /// </summary>
        private Document VerifyDocumentOpen()
        {
            return (0 == Application.DocumentManager.Count)
                    ? Application.DocumentManager.Add(string.Empty)
                    : Application.DocumentManager.MdiActiveDocument;
        }
    
        /// <summary>
        /// Plotters are disposed before the list is dropped; a null list means GetPlotters rebuilds
        /// it on the next call.
        /// </summary>
        private void ReleasePlotters()
        {
            if (null != plotters)
            {
                foreach (PltPlotter plotter in plotters)
                {
                    plotter.Dispose();
                }
            }

            plotters = null;
        }

        internal void OnPlotRendering(PltPlotRenderingEventArgs eventArgs)
        {
            raise_PlotRendering(this, eventArgs);
        }

        internal void OnPlotRendered(PltPlotRenderedEventArgs eventArgs)
        {
            raise_PlotRendered(this, eventArgs);
        }

        internal void OnPlotRenderingCanceled(PltPlotRenderingCanceledEventArgs eventArgs)
        {
            raise_PlotRenderingCanceled(this, eventArgs);
        }

        internal static void OnViewChanged(EventArgs eventArgs)
        {
            raise_ViewChanged(typeof(PltAutoCadConnector), eventArgs);
        }

//         <summary>
//         Gets a property value from the current AutoCAD environment.
//         </summary>
//         <param name="acadDocument"> The <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/>
//         which potentially holds the variable associated with the variableName </param>        
//         <param name="variableName"> Specifies the AutoCAD system variable name </param>
//         <returns> The value of the AutoCAD system </returns>
//         <exception cref="ArgumentNullException"> Thrown if any of the parameters is null </exception>
//         <exception cref="ArgumentException"> Thrown if the variableName parameter is an empty string </exception>
        public object GetVariable(Document acadDocument, string variableName)
        {
            return GetVariable(acadDocument, variableName, true);
        }

        /// <summary>
        /// With lockDocument false the caller must already hold the document lock; the lock here is
        /// released in the finally block even if the read throws.
        /// </summary>
        internal object GetVariable(Document acadDocument, string variableName, 
            bool lockDocument)
        {
            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }
            if (null == variableName)
            {
                throw new ArgumentNullException("variableName");
            }
            if (0 == variableName.Length)
            {
                throw new ArgumentException(
                    "Parameter must not be an empty string", 
                    "variableName");
            }


            object returnValue;

            PltDocumentLocker docLocker = null;
            try
            {
                docLocker = (lockDocument) 
                    ? new PltDocumentLocker(acadDocument, false, false)
                    : null;

                // The variable is read from the application, so acadDocument only selects which
                // document is locked.
                returnValue = Application.GetSystemVariable(variableName);
            }
            finally
            {
                if (null != docLocker)
                {
                    docLocker.Dispose();
                }
            }

            return returnValue;
        }

//         <summary>
//         Sets a property value in the current AutoCAD environment.
//         </summary>
//         <param name="acadDocument"> The <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/>
//         which potentially holds the variable associated with the variableName </param>  
//         <param name="variableName"> Specifies the AutoCAD system variable name </param>
//         <param name="newVariableValue"> Specified the AutoCAD system variable value. </param>
//         <exception cref="ArgumentNullException"> Thrown if any of the parameters is null </exception>
//         <exception cref="ArgumentException"> Thrown if the variableName parameter is an empty string </exception>
        public void SetVariable(Document acadDocument, string variableName, 
            object newVariableValue)
        {
            SetVariable(acadDocument, variableName, newVariableValue, true);
        }

        /// <summary>
        /// With lockDocument false the caller must already hold the document lock; null values are
        /// rejected before the lock is taken.
        /// </summary>
        internal void SetVariable(Document acadDocument, string variableName, 
            object newVariableValue, bool lockDocument)
        {
            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }
            if (null == variableName)
            {
                throw new ArgumentNullException("variableName");
            }
            if (0 == variableName.Length)
            {
                throw new ArgumentException(
                    "Parameter must not be an empty string", 
                    "variableName");
            }
            if (null == newVariableValue)
            {
                throw new ArgumentNullException("newVariableValue");
            }
            
            PltDocumentLocker docLocker = null;
            try
            {
                docLocker = (lockDocument) 
                    ? new PltDocumentLocker(acadDocument, false, false)
                    : null;

                Application.SetSystemVariable(variableName, newVariableValue);
            }
            finally
            {
                if (null != docLocker)
                {
                    docLocker.Dispose();
                }
            }
        }

//         <summary>
//         Informs the PltAutoCadConnector instance that it needs to watch a PltPlotDwg.
//         </summary>
//         <param name="plotDwg"> The <see cref="PltPlotDwg"/> to attach to the PltAutoCadConnector. </param>
//         <exception cref="ArgumentNullException"> Thrown if the plotDwg parameter is null</exception>
//         <exception cref="ArgumentException"> Thrown if either the plotDwg parameter has already been
//         disposed or if the <see cref="Autodesk.Map.IM.Plot.Data.IPlotBase"/> object passed with 
//         plotDwg is not associated with this instance of the PltAutoCadConnector. </exception>
        internal void AttachPlotDwg(PltPlotDwg plotDwg)
        {
            if (null == plotDwg)
            {
                throw new ArgumentNullException("plotDwg");
            }
            if (plotDwg.IsDisposed)
            {
                throw new ArgumentException(
                    "The PltPlotDwg passed has already been disposed", 
                    "plotDwg");
            }
            
            // A drawing already tracked for the same document is removed first so it is not listed
            // twice.
            if (IsAttachedPlotDwg(plotDwg))
            {
                // if we already know about this one, just reattach it
                DetachPlotDwg(plotDwg);
            }

            IPlotBase dwgBase = plotDwg.PlotBase;
            // Checked after any detach, so a mismatched drawing that was attached is left detached
            // when this throws.
            if (!dwgBase.Connection.Equals(this.plotConnection))
            {
                throw new ArgumentException(
                    "The IPlotConnection of this PltAutoCadConnector doesn't match that of the " + 
                    "IPlotBase passed along with the PltPlotDwg");
            }

            long fid = dwgBase.Feature.FID;
            AddDwgToCreatedList(fid, plotDwg);
            return;
        }

//         <summary>
//         Determines if a <see cref="PltPlotDwg"/> is one of the objects which the 
//         PltAutoCadConnector is watching.        
//         </summary>
//         <param name="plotDwg"> The <see cref="PltPlotDwg"/> to check. </param>
//         <returns> true if this is one of the PltAutoCadConnector's PltPlotDwgs, false otherwise.</returns>
//         <exception cref="ArgumentNullException"> Thrown if the plotDwg parameter is null </exception>
        internal bool IsAttachedPlotDwg(PltPlotDwg plotDwg)
        {
            if (null == plotDwg)
            {
                throw new ArgumentNullException("plotDwg");
            }

            // Looks up by the drawing's AutoCAD document, not by its plot base.
            return (null != GetPlotDwg(plotDwg.AcadDocument));
        }

//         <summary>
//         The event is raised just before the plot dwg is rendered.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        public event PlotRenderingEventHandler PlotRendering
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            add
            {
                plotRenderingHandler = (PlotRenderingEventHandler)Delegate.Combine(plotRenderingHandler, value);
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            remove
            {
                plotRenderingHandler = (PlotRenderingEventHandler)Delegate.Remove(plotRenderingHandler, value);
            }
        }

//         <summary>
//         Raises the <see cref="PlotRendering"/> event.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        protected internal void raise_PlotRendering(object sender, PltPlotRenderingEventArgs e)
        {
            if (null != plotRenderingHandler)
            {
                plotRenderingHandler(sender, e);
            }
        }

//         <summary>
//         The event is raised just after the plot dwg has rendered.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguemnts pertaining to the event raised. </param>
        public event PlotRenderedEventHandler PlotRendered
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            add
            {
                plotRenderedHandler = (PlotRenderedEventHandler)Delegate.Combine(plotRenderedHandler, value);
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            remove
            {
                plotRenderedHandler = (PlotRenderedEventHandler)Delegate.Remove(plotRenderedHandler, value);
            }
        }

//         <summary>
//         Raises the <see cref="PlotRendered"/> event.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        protected internal void raise_PlotRendered(object sender, PltPlotRenderedEventArgs e)
        {
            if (null != plotRenderedHandler)
            {
                plotRenderedHandler(sender, e);
            }
        }

//         <summary>
//         The event is raised when plot dwg rendering is canceled.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        public event PlotRenderingCanceledEventHandler PlotRenderingCanceled
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            add
            {
                plotRenderingCanceledHandler = (PlotRenderingCanceledEventHandler)Delegate.Combine(plotRenderingCanceledHandler, value);
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            remove
            {
                plotRenderingCanceledHandler = (PlotRenderingCanceledEventHandler)Delegate.Remove(plotRenderingCanceledHandler, value);
            }
        }

//         <summary>
//         Raises the <see cref="PlotRenderingCanceled"/> event.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        protected internal void raise_PlotRenderingCanceled(object sender, PltPlotRenderingCanceledEventArgs e)
        {
            if (null != plotRenderingCanceledHandler)
            {
                plotRenderingCanceledHandler(sender, e);
            }
        }

//         <summary>
//         The event is raised just before an AutoCAD view is changed.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        public static event EventHandler ViewChanged
        {
            // Each subscription bumps the listener count before the handler is combined;
            // unsubscribing decrements it even if the handler was never added.
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            add
            {
                IncrementViewChangedListenersCount();
                viewChangedHandler = (EventHandler)Delegate.Combine(viewChangedHandler, value);
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
            remove
            {
                DecrementViewChangedListenersCount();
                viewChangedHandler = (EventHandler)Delegate.Remove(viewChangedHandler, value);
            }
        }

//         <summary>
//         Raises the <see cref="ViewChanged"/> event.
//         </summary>
//         <param name="sender"> The object raising this event. </param>
//         <param name="e"> The arguments pertaining to the event raised. </param>
        protected internal static void raise_ViewChanged(object sender, EventArgs e)
        {
            if (null != viewChangedHandler)
            {
                viewChangedHandler(sender, e);
            }
        }

//         <summary>
//         Gets whether a document is currently open in AutoCAD.
//         </summary>
        public bool DocumentOpen
        {
            get
            {
                return (0 != Application.DocumentManager.Count);
            }
        }

//         <summary>
//         Gets or sets the AutoCAD document which is currently active.
//         </summary>
//         <exception cref="ArgumentNullException"> Thrown if the value SET operation's newActiveDocument
//         parameter is a null value.</exception>
        public Document ActiveDocument
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("newActiveDocument");
                }

                if (Application.DocumentManager.MdiActiveDocument != value)
                {
                    Application.DocumentManager.MdiActiveDocument = value;
                }
            }
        }

//         <summary>
//         Gets whether the model space tab of the current Document is active. Returns false if
//         there's no current Document.
//         </summary>
        public bool ModelSpaceActive
        {
            get
            {
                Document currentDoc = Application.DocumentManager.MdiActiveDocument;
                if (null == currentDoc)
                {
                    return false;
                }

                // TILEMODE is 1 when the model space tab is active; any other value counts as
                // paper space.
                object variable = GetVariable(currentDoc, "TILEMODE");
                return (1 == Convert.ToInt32(variable)) ? true : false;
            }
        }

//         <summary>
//         Gets whether AutoCAD is currently in the application context or if it is currently
//         in another context (For instance, plotting). Not many operations can be performed
//         while AutoCAD is not in the application context
//         </summary>
//         <returns> Returns true if the AutoCAD is in the application context, false otherwise. </returns>
        public bool ApplicationContext
        {
            get
            {
                return Application.DocumentManager.IsApplicationContext;
            }
        }

//         <summary>
//         Gets the single <see cref="PltAutoCadConnector"/> instance for the given design document.
//         </summary>
//         <param name="plotConnection"> The IPlotConnection object associated with the current design document. </param>
//         <returns> The PltAutoCadConnector singleton object for the given design document. </returns>
//         <exception cref="ArgumentNullException"> Thrown if plotConnection is a null object. </exception>
//         <exception cref="ArgumentException"> Thrown if the parameters passed are not associated
//         with an active AutoCAD design document</exception>
        public static PltAutoCadConnector GetCurrent(IPlotConnection plotConnection)
        {
            PltAutoCadConnector connector = null;

            if (null == plotConnection)
            {
                throw new ArgumentNullException("plotConnection");
            }

            if (!plotConnection.Valid)
            {
                throw new ArgumentException(
                    "The plot connection has already been invalidated");
            }

            // The lookup and insert happen under one lock so two callers for the same document
            // name cannot both create a connector.
            using (new PltSyncLock(connectorsLockObject))
            {
                connector = null;
                if (!currentConnectors.TryGetValue(plotConnection.Connection.DocumentName, out connector))
                {
                    connector = new PltAutoCadConnector(plotConnection);
                    currentConnectors.Add(plotConnection.Connection.DocumentName, connector);
                }
                
                return connector;
            }
        }

//         <summary>
//         Invalidates the current list of plotters.
//         This forces the PltAutoCadConnector to refresh this list the next time
//         it's properties are queried.
//         </summary>
        public void ResetPlotters()
        {
            ReleasePlotters();
        }

//         <summary>
//         Gets the list of plotters available for the current AutoCAD design document.
//         @n
//         The IEnumerator created from this collection will always refresh the list if refreshList is true.
//         @n
//         The IEnumerator.MoveNext will always refresh the list if refreshList is true and MoveNext 
//         is called the first time.
//         @n
//         Calling IEnumerator.Reset() resets the refreshList back to its initial set value.
//         </summary>
//         <param name="refreshList"> Will refresh the list of plotters before enumerating over the list if true.
//         Otherwise will not refresh the list if it has previously been retrieved. Calling IEnumerator.Reset()
//         resets the refreshList back to its initial set value.</param>
//         <returns> The enumerable collection of <see cref="PltPlotter"/> objects. </returns>
        public ICollection<PltPlotter> GetPlotters(bool refreshList)
        {
            PlotSettings acadPlotSettings = null;
            bool plottersInitialized;

            // Called only for its side effect of opening an empty document when none is open.
            VerifyDocumentOpen();

            // Releasing first means a refresh always disposes the previous plotters, even though
            // the list is rebuilt just below.
            if (refreshList)
            {
                // Delete the existing list items
                ReleasePlotters();
            }

            plottersInitialized = (null != plotters);
            if (refreshList || !plottersInitialized)
            {
                List<PltPlotter> newPlotterList = new List<PltPlotter>();
                using (acadPlotSettings = new PlotSettings(false))
                {
					// RefreshLists loads the device list into the validator before
					// GetPlotDeviceList reads it.
					PlotSettingsValidator validator = PlotSettingsValidator.Current;
                    validator.RefreshLists(acadPlotSettings);

                    StringCollection deviceList = validator.GetPlotDeviceList();
                    // Only the first device in the list is flagged as the none plotter; every
                    // later one is cleared.
                    bool nonePlotter = true;

                    foreach (string plotter in deviceList)
                    {
                        PltPlotter pltPlotter = new PltPlotter(plotter);
                        pltPlotter.IsNonePlotter = nonePlotter;
                        nonePlotter = false;

                        newPlotterList.Add(pltPlotter);
                    }

                    plotters = newPlotterList;
                }
            }

            return plotters;
        }

//         <summary>
//         Gets a plotter of the given name if found.
//         @n
//         The IEnumerator created from this collection will always refresh the list if refreshList is true.
//         @n
//         The IEnumerator.MoveNext will always refresh the list if refreshList is true and MoveNext 
//         is called the first time.
//         @n
//         Calling IEnumerator.Reset() resets the refreshList back to its initial set value.
//         </summary>
//         <param name="plotterName"> The name of the plotter to find. </param>
//         <param name="refreshList"> Will refresh the list of plotters before enumerating over the list if true.
//         Otherwise will not refresh the list if it has previously been retrieved. Calling IEnumerator.Reset()
//         resets the refreshList back to its initial set value.</param>
//         <returns> The <see cref="PltPlotter"/> whose name corresponds to the name passed as the plotterName
//         parameter. </returns>
//         <exception cref="ArgumentNullException"> Thrown if the plotter name is a null string. </exception>
//         <exception cref="ArgumentException"> Thrown if the plotter name is an empty string. </exception>
//         <exception cref="DocumentNotOpenException"> Thrown if there is no document currently open. </exception>
        public PltPlotter GetPlotter(string plotterName, bool refreshList)
        {
            if (null == plotterName)
            {
                throw new ArgumentNullException("plotterName");
            }
            
            if (0 == plotterName.Length)
            {
                throw new ArgumentException(
                    "Parameter must not be an empty string", "plotterName");
            }

            // VerifyDocumentOpen opens a document when there are none, so this throws only if a
            // document exists yet none is active.
            if (null == VerifyDocumentOpen())
            {
                throw new DocumentNotOpenException();
            }

            foreach (PltPlotter plotter in GetPlotters(refreshList))
            {
                // Names are matched with ordinal, case-sensitive equality.
                if (plotter.PlotterName.Equals(plotterName))
                {
                    return plotter;
                }
            }

            return null;
        }

//         <summary>
//         Gets the list of style sheets available for the current AutoCAD design document.
//         @n
//         The IEnumerator created from this collection will always refresh the list if refreshList is true.
//         @n
//         The IEnumerator.MoveNext will always refresh the list if refreshList is true and MoveNext 
//         is called the first time.
//         @n
//         Calling IEnumerator.Reset() resets the refreshList back to its initial set value.
//         </summary>
//         <param name="refreshList"> Will refresh the list of style sheets before enumerating over the list if true.
//         Otherwise will not refresh the list if it has previously been retrieved. Calling IEnumerator.Reset()
//         resets the refreshList back to its initial set value.</param>
//         <returns> The enumerable collection of <see cref="PltStyleSheet"/> objects. </returns>
        public ICollection<PltStyleSheet> GetStyleSheets(bool refreshList)
        {
            PlotSettings acadPlotSettings = null;

            VerifyDocumentOpen();

            if (null == styleSheets || refreshList)
            {
                List<PltStyleSheet> newStyleSheets = new List<PltStyleSheet>();
				PlotSettingsValidator validator = PlotSettingsValidator.Current;
                // The validator's lists are reloaded only on refresh; otherwise the sheet list is
                // read from whatever the validator last loaded.
                if (refreshList)
                {
                    using (acadPlotSettings = new PlotSettings(false))
                    {
                        validator.RefreshLists(acadPlotSettings);
                    }
                }

                StringCollection styleSheetList = validator.GetPlotStyleSheetList();
                // A null list from the validator leaves an empty cached collection rather than
                // null, so the next call without refresh does not rebuild.
                if (null != styleSheetList)
                {
                    foreach (string styleSheet in styleSheetList)
                    {
                        PltStyleSheet pltStyleSheet = new PltStyleSheet(styleSheet);
                        newStyleSheets.Add(pltStyleSheet);
                    }
                }

                this.styleSheets = newStyleSheets;
            }

            return styleSheets;
        }

//         <summary>
//         Gets a style sheet of the given name if found.
//         @n
//         The IEnumerator created from this collection will always refresh the list if refreshList is true.
//         @n
//         The IEnumerator.MoveNext will always refresh the list if refreshList is true and MoveNext 
//         is called the first time.
//         @n
//         Calling IEnumerator.Reset() resets the refreshList back to its initial set value.
//         </summary>
//         <param name="styleSheetName"> The name of the style sheet to find. </param>
//         <param name="refreshList"> Will refresh the list of style sheets before enumerating over the list if true.
//         Otherwise will not refresh the list if it has previously been retrieved. Calling IEnumerator.Reset()
//         resets the refreshList back to its initial set value.</param>
//         <returns> The <see cref="PltStyleSheet"/> whose name corresponds to the name passed as the styleSheetName
//         parameter. </returns>
//         <exception cref="ArgumentNullException"> Thrown if the style sheet is a null string. </exception>
//         <exception cref="ArgumentException"> Thrown if the style sheet name is an empty string. </exception>
        public PltStyleSheet GetStyleSheet(string styleSheetName, bool refreshList)
        {
            if (null == styleSheetName)
            {
                throw new ArgumentNullException("styleSheetName");
            }

            if (0 == styleSheetName.Length)
            {
                throw new ArgumentException(
                    "Paramater must not be an empty string",
                    "styleSheetName");
            }

            VerifyDocumentOpen();

            foreach (PltStyleSheet styleSheet in GetStyleSheets(refreshList))
            {
                // Names are matched with ordinal, case-sensitive equality.
                if (styleSheet.Name.Equals(styleSheetName))
                {
                    return styleSheet;
                }
            }

            return null;
        }

//         <summary>
//         Opens a new Document.
//         </summary>
//         <returns> The opened document. </returns>
        public Document OpenDocument()
        {
            return Application.DocumentManager.Add(string.Empty);
        }

//         <summary>
//         Determines whether the given document is valid.
//         </summary>
//         <param name="document"> The document to check for validity </param>
//         <returns> true if the document passed is a valid Document, false otherwise. </returns>
//         <exception cref="ArugmentNullException"> Thrown if the document parameter is null </exception>
        public bool IsDocumentValid(Document document)
        {
            if (null == document)
            {
                throw new ArgumentNullException("document");
            }

            // Reference identity against the open documents decides validity, so a closed Document
            // object returns false.
            foreach (Document doc in Application.DocumentManager)
            {
                if (object.ReferenceEquals(doc, document))
                {
                    return true;
                }
            }

            return false;
        }

//         <summary>
//         Clears all implied selection in the active Document.
//         </summary>
//         <exception cref="DocumentNotUnselectable"> Thrown if the Document isn't in a state which allows implied
//         selection to be removed.</exception>
        public void ClearImpliedSelection()
        {
            try
            {
                Document activeDocument = this.ActiveDocument;
                if (null != activeDocument)
                {
                    // A null id array clears the implied selection; host failures are rethrown as
                    // DocumentNotUnselectableException.
                    activeDocument.Editor.SetImpliedSelection((ObjectId[])null);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                throw new DocumentNotUnselectableException();
            }
        }

//         <summary>
//         Sets the model space tab of the active Document if it's not already active.
//         </summary>
        public void SetModelSpaceActive()
        {
            Document currentDoc = Application.DocumentManager.MdiActiveDocument;
            if (null != currentDoc)
            {
                // set to model space tab if not there already.
                if (!this.ModelSpaceActive)
                {
                    // Setting TILEMODE to 1 switches the document to the model space tab.
                    SetVariable(currentDoc, "TILEMODE", 1);
                }
            }
        }

//         <summary>
//         Opens a new PltPlotDwg and associates it with this instance of the PltAutoCadConnector.
//         @n@n
//         @note At any given time there is only one designated design document, yet various PltPlotDwgs
//         can be created. Each one corresponds to a different entity of interest, which embeds an AutoCAD 
//         design document. In order not to have to 'OpenDocument' each time you need to work on a different
//         entity of interest, you can have multiple PltPlotDwgs open at any given time.
//         </summary>
//         <param name="plotBase"> The <see cref="Autodesk.Map.IM.Plot.Data.IPlotBase"/> object associated with the PltPlotDwg. </param>
//         <returns> The PltPlotDwg created </returns>
//         <exception cref="ArgumentNullException"> Thrown if the plotBase parameter is a null object </exception>
//         <exception cref="ArgumentException"> Thrown if the plotBase object passed is not associated with
//         with this PltAutoCadConnector instance.</exception>
//         <exception cref="NotInApplicationContextException"> Thrown if AutoCAD is not in the proper context
//         to open a new document.</exception>
        public PltPlotDwg OpenNewPlotDwg(IPlotBase plotBase)
        {
            if (null == plotBase)
            {
                throw new ArgumentNullException("plotBase");
            }

            if (!plotBase.Connection.Valid)
            {
                throw new ArgumentException(
                    "The IPlotConnection of parameter plotBase has already been invalidated"
                );
            }

            // Reference comparison is used here, while AttachPlotDwg uses Equals for the same
            // check.
            if (plotBase.Connection != this.plotConnection)
            {
                throw new ArgumentException(
                    "The parameter passed is not associated with this PltAutoCadConnector's " + 
                    "IPlotConnection instance", "plotBase");
            }

            // Documents can only be added or closed from the application context.
            if (!Application.DocumentManager.IsApplicationContext)
            {
                throw new NotInApplicationContextException();
            }

            PltPlotDwg plotDwg = null;
            Document acadDocument = null;

            long fid = plotBase.Feature.FID;
            // An existing drawing for the same feature has its document closed and discarded
            // without saving, so only the new one is kept for this feature.
            PltPlotDwg oldPlotDwg = GetPlotDwg(plotBase);

            if (null != oldPlotDwg)
            {
                // Closing raises DocumentToBeDestroyed, whose handler removes the old drawing from
                // the created list before the new one is added.
                oldPlotDwg.AcadDocument.CloseAndDiscard();
            }

            acadDocument = Application.DocumentManager.Add(string.Empty);
            plotDwg = new PltPlotDwg(plotBase, acadDocument);

            AddDwgToCreatedList(fid, plotDwg);
            return plotDwg;
        }

//         <summary>
//         Retrieves an AutoCAD design document, indexed by the AutoCAD document file name below.
//         </summary>
//         <param name="plotBase"> The <see cref="Autodesk.Map.IM.Plot.Data.IPlotBase"/> object associated with the PltPlotDwg. </param>
//         <returns> The opened design document the PltPlotDwg branch representatin </returns>
//         <exception cref="ArgumentNullException"> Thrown if the plotBase parameter is a null object </exception>
//         <exception cref="ArgumentException"> Thrown if the plotBase object passed is not associated with
//         with this PltAutoCadConnector instance. </exception>
        public PltPlotDwg GetPlotDwg(IPlotBase plotBase)
        {
            if (null == plotBase)
            {
                throw new ArgumentNullException("plotBase");
            }

            if (!plotBase.Connection.Valid)
            {
                throw new ArgumentException(
                    "The IPlotConnection of parameter plotBase has already been invalidated"
                );
            }

            if (plotBase.Connection != this.plotConnection)
            {
                throw new ArgumentException(
                    "The parameter passed is not associated with this PltAutoCadConnector's " +
                    "IPlotConnection instance", "plotBase");
            }

            // Drawings are looked up by the feature's FID, so different plot bases on the same
            // feature share one entry.
            long fid = plotBase.Feature.FID;
            ICollection<PltPlotDwg> dwgCollection = null;
            if (!createdDocuments.TryGetValue(fid, out dwgCollection))
            {
                return null;
            }

            foreach (PltPlotDwg plotDwg in dwgCollection)
            {
                // Only the first drawing stored under the FID is returned; any later entries in
                // the same collection are never reached here.
                return plotDwg;
            }

            return null;
        }

//         <summary>
//         Detaches a PltPlotDwg from a PltAutoCadConnector. If successful, this will enable the PltPlotDwg 
//         to be attached to another instance of the PltAutoCadConnector via its AttachPlotDwg() method.
//         @n@n
//         @note PltPlotDwgs will automatically be detached in the PltAutoCadConnector's destructor *normally*.
//         This however won't occur if a user of the toolset ends AutoCAD by calling a certain AutoCAD API
//         which forces the application to end. In this scenario, the PltAutoCadConnector can't detach the 
//         PltPlotDwg objects it manages and they become stagnant. They won't be destructed upon the next
//         instantiation of Ltaut.lsp nor upon ending AutoCAD itself. It is therefore recommended that you
//         perform this operation manually before calling such an ending API.
//         </summary>
//         <param name="plotDwg"> The <see cref="PltPlotDwg"/> to detach from the PltAutoCadConnector </param>
//         <returns> true if the PltPlotDwg was successfully detached, false otherwise </returns>
//         <exception cref="ArgumentNullException"> Thrown if the plotDwg parameter is a null object </exception>
        public bool DetachPlotDwg(PltPlotDwg plotDwg)
        {
            if (null == plotDwg)
            {
                throw new ArgumentNullException("plotDwg");
            }

            // A disposed drawing is treated as already detached.
            if (plotDwg.IsDisposed)
            {
                return false;
            }

            // Unlike the document-destroyed path, the drawing is removed without the flag set
            // there.
            return RemoveDwgFromCreatedList(plotDwg.AcadDocument, false);
        }

        /// <summary>
        /// The connectors are kept by the name of their design document; the lock guards the map.
        /// </summary>
        static PltAutoCadConnector()
        {
            currentConnectors = new Dictionary<string, PltAutoCadConnector>(StringComparer.OrdinalIgnoreCase);
            connectorsLockObject = new object();
        }

//         <summary>
//         Retrieves the PltPlotDwg watched by this connector that shows the given AutoCAD document.
//         </summary>
//         <param name="acadDocument"> The document to look for. </param>
//         <returns> The PltPlotDwg of the document, or null if this connector watches none. </returns>
        public PltPlotDwg GetPlotDwg(Document acadDocument)
        {
            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            foreach (ICollection<PltPlotDwg> dwgCollection in createdDocuments.Values)
            {
                foreach (PltPlotDwg plotDwg in dwgCollection)
                {
                    if (!plotDwg.IsDisposed && object.ReferenceEquals(plotDwg.AcadDocument, acadDocument))
                    {
                        return plotDwg;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Stops watching the drawings of the document; with disposePlotDwgs (the document is being
        /// destroyed) they are disposed too. Returns whether a drawing was watched.
        /// </summary>
        private bool RemoveDwgFromCreatedList(Document acadDocument, bool disposePlotDwgs)
        {
            if (null == createdDocuments)
            {
                return false;
            }

            bool removed = false;
            List<long> emptyFids = new List<long>();
            foreach (KeyValuePair<long, ICollection<PltPlotDwg>> pair in createdDocuments)
            {
                List<PltPlotDwg> toRemove = new List<PltPlotDwg>();
                foreach (PltPlotDwg plotDwg in pair.Value)
                {
                    if (plotDwg.IsDisposed || object.ReferenceEquals(plotDwg.AcadDocument, acadDocument))
                    {
                        toRemove.Add(plotDwg);
                    }
                }
                foreach (PltPlotDwg plotDwg in toRemove)
                {
                    pair.Value.Remove(plotDwg);
                    removed |= !plotDwg.IsDisposed;
                    if (disposePlotDwgs)
                    {
                        plotDwg.Dispose();
                    }
                }
                if (0 == pair.Value.Count)
                {
                    emptyFids.Add(pair.Key);
                }
            }
            foreach (long fid in emptyFids)
            {
                createdDocuments.Remove(fid);
            }
            return removed;
        }

        /// <summary>
        /// The first listener of ViewChanged installs the editor reactor: from then on a view change of any
        /// open drawing calls ViewChangedCallback.
        /// </summary>
        private static unsafe void IncrementViewChangedListenersCount()
        {
            if (1 != ++viewChangedListeners)
            {
                return;
            }

            gch = GCHandle.Alloc(new Action(ViewChangedCallback));
            editorReactor = (EditorReactor*)Marshal.AllocHGlobal(sizeof(EditorReactor));
            editorReactor->Callback = GCHandle.ToIntPtr(gch);

            foreach (Document document in Application.DocumentManager)
            {
                document.ViewChanged += OnDocumentViewChanged;
            }
            Application.DocumentManager.DocumentCreated += OnDocumentCreatedWatchView;
        }

        /// <summary>
        /// The last listener leaving ViewChanged removes the editor reactor again.
        /// </summary>
        private static unsafe void DecrementViewChangedListenersCount()
        {
            if (0 != --viewChangedListeners || null == editorReactor)
            {
                return;
            }

            foreach (Document document in Application.DocumentManager)
            {
                document.ViewChanged -= OnDocumentViewChanged;
            }
            Application.DocumentManager.DocumentCreated -= OnDocumentCreatedWatchView;

            Marshal.FreeHGlobal((IntPtr)editorReactor);
            editorReactor = null;
            gch.Free();
        }

        private static void OnDocumentCreatedWatchView(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.ViewChanged += OnDocumentViewChanged;
        }

        private static unsafe void OnDocumentViewChanged(object sender, EventArgs e)
        {
            // The reactor's callback handle leads back to the managed callback.
            if (null != editorReactor)
            {
                ((Action)GCHandle.FromIntPtr(editorReactor->Callback).Target)();
            }
        }

//         <summary>
//         Displays the AutoCAD plot dialog of the AutoCAD document currently being represented by
//         the PltAutoCadConnector.
//         </summary>
        public void ShowPlotDialog()
        {
            Document acadDocument = VerifyDocumentOpen();
            if (null != acadDocument)
            {
                // The plot command is queued in the host command line and runs after this method
                // returns.
                acadDocument.SendStringToExecute("_PLOT\n", false, false, false);
            }
        }
    }
}
