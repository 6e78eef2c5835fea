using System;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.GwsInterface;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Api representation of a TB_PLOT row.
	/// </summary>
	public partial class PltPlotDwg : IEquatable<PltPlotDwg>, IDisposable
	{
		#region Static fields

		private static string gwsInterfaceGuid = GwsUtils.Instance.GetGwsClassGuid(typeof(GwsInterface.GwsInterface));

		#endregion

		#region Instance fields

		private IPlotBase dbPlot;

		private Document document;

		private int hashCode;

		private GwsInterface.GwsInterface gwsInterface = null;

		private bool regeneratingListenerAttached = false;

		private bool disposed = false;

		#endregion

		#region Constructors

		internal PltPlotDwg(IPlotBase plot, Document existingDocument)
		{
			this.dbPlot = plot;
			document = existingDocument;

			if (null == plot)
				throw new ArgumentNullException("plotBase");

			if (null == existingDocument)
				throw new ArgumentNullException("existingDocument");

			// The hash is taken from the document and fixed here, so two instances on the same
			// document hash alike, matching Equals; it stays valid after Dispose clears the
			// document.
			hashCode = document.GetHashCode();

			// The document field is already set, so InitializeAcadDocument sees no prior listener
			// to unhook and only looks for the workspace interface of this document.
			InitializeAcadDocument(existingDocument);
		}

		#endregion

		#region Private methods

		private void InitializeAcadDocument(Document acadDocument)
		{
			// Detach from the previous document's interface before switching, otherwise the old
			// interface keeps raising regenerate events into this instance.
			if (null != document && regeneratingListenerAttached && null != gwsInterface)
			{
				//  Unhook our "regenerate notification" connection from the old document ...
				gwsInterface.GwsRegeneratingFeatures -= HandleReneratingFeatures;
			}

			document = acadDocument;
			gwsInterface = null;
			regeneratingListenerAttached = false;

			// Without a registered workspace interface class there is nothing to look up, and the
			// instance runs with no regenerate listener.
			if (!String.IsNullOrEmpty(gwsInterfaceGuid))
			{
				//  Check for a global workspace interface objects for the new document ...
				GwsInterface.GwsInterface localGwsInterface = null;

				Hashtable docUserData = acadDocument.UserData;

				if (docUserData.ContainsKey(gwsInterfaceGuid))
				{
					// A user data entry of another type under the same key is ignored rather than
					// failing.
					localGwsInterface = docUserData[gwsInterfaceGuid] as GwsInterface.GwsInterface;

					if (null != localGwsInterface)
					{
						gwsInterface = localGwsInterface;

						gwsInterface.GwsRegeneratingFeatures += HandleReneratingFeatures;
						regeneratingListenerAttached = true;
					}
				}
			}
		}

		private void SetLayoutMetaData(Xrecord openXRecord, Layout openLayout, PltPaper plotPaper)
		{
			PltXDataWriter xDataWriter;

			if (null == openXRecord)
				throw new ArgumentNullException("openXRecord");

			if (null == openLayout)
				throw new ArgumentNullException("openLayout");

			xDataWriter = new PltXDataWriter(openXRecord);
			// The layout is stored by its handle value, so the link survives save and reopen,
			// unlike an ObjectId.
			xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_MAIN_LAYOUT", openLayout.ObjectId.Handle.Value);
			xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_FID", dbPlot.Feature.FID);

			if (null != plotPaper)
			{
				//  Overwrite meta plotter and paper information ...
				xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_PLOTTER", plotPaper.Plotter.PlotterName);
				xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_PAPER", plotPaper.PaperName);
			}
			else
			{
				//  No information about plotter and paper passed in (we are regenerating an existing plot DWG) ...
				//  Keep meta plotter and paper information from previous design ...
				PltXDataReader xDataReader = new PltXDataReader(openXRecord);

				String previousPlotter = null, previousPaper = null;

				// Both values must be present and non-empty; a half-filled pair is dropped rather
				// than carried forward.
				if (xDataReader.TryGetString("ADSK_TOPOBASE_PLOT_PLOTTER", ref previousPlotter) &&
					xDataReader.TryGetString("ADSK_TOPOBASE_PLOT_PAPER", ref previousPaper) &&
					!String.IsNullOrEmpty(previousPlotter) && !String.IsNullOrEmpty(previousPaper))
				{
					xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_PLOTTER", previousPlotter);
					xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_PAPER", previousPaper);
				}
			}

			xDataWriter.WriteXDataStack();
		}

		/// <summary>
		/// Refreshes the plot when the features regenerated in the drawing include the plot's own feature.
		/// </summary>
		private void HandleReneratingFeatures(object sender, GwsInterface.GwsRegeneratingFeaturesEventArgs e)
		{
			if (null != dbPlot && null != e.Fids && e.Fids.Contains(dbPlot.Feature.FID))
			{
				dbPlot.Refresh();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the resource is being disposed
		/// </summary>
		/// <returns>
		/// 1 (true) if the resource is being disposed, otherwise 0 (false)
		/// </returns>
		public Boolean IsDisposed
		{
			get { return disposed; }
		}

		/// <summary>
		/// Gets the MapGuide platform based feature underlaying this drawing representation.
		/// </summary>
		public IPlotBase PlotBase
		{
			get { return dbPlot; }
		}

		/// <summary>
		/// Sets a value indicating whether the drawing links an UCS and sets the views accordingly.
		/// </summary>
		public Boolean PlotUcsView
		{
			set
			{
				// The view and UCS can only be set in model space, so tiles are switched on first.
				SwitchView(true);

				using (PltDocumentLocker docLock = new PltDocumentLocker(document, false))
				{
					var editor = document.Editor;

					double viewRotationRadCw = 0.0;
					// With value false the UCS goes back to world and the twist to zero; with true
					// the twist is the plot rotation in radians, for example 90 degrees gives
					// about 1.5708.
					Matrix3d plotUcsMatrix = value ? this.GetUcsMatrix(ref viewRotationRadCw) : Matrix3d.Identity;
					var plotUcs = plotUcsMatrix.CoordinateSystem3d; // Just wrap matrix for convenience

					using (var currentView = editor.GetCurrentView())
					{
						currentView.SetViewDirection(OrthographicView.TopView);
						if (value)
							currentView.ViewTwist = viewRotationRadCw;
						else
							currentView.ViewTwist = 0;
						editor.SetCurrentView(currentView);

						// The UCS is set after the view so both reflect the same rotation;
						// IsUcsAlignedToPlot compares both.
						editor.CurrentUserCoordinateSystem = plotUcsMatrix;
					}
				}
			}
		}

		public Document AcadDocument
		{
			get { return document; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Switches to paper space or model space.
		/// </summary>
		/// <param name="toModelSpace">True to switch to model space, false to switch to paper space.</param>
		public void SwitchView(Boolean toModelSpace)
		{
			using(PltDocumentLocker docLock = new PltDocumentLocker(document))
			{
				Database db = document.Database;
				LayoutManager layoutMgr = LayoutManager.Current;
				
				try
				{
					if (toModelSpace)
					{
						// Writing TileMode only when it differs avoids a needless space switch and
						// regen.
						if (!db.TileMode)
							db.TileMode = true;
					}
					else
					{
						PltPlotLayout plotLayout = this.GetPlotLayout(false, null);

						if (null == plotLayout)
							throw new PlotLayoutNotFoundException();

						ObjectId layoutId = plotLayout.AcadLayout.ObjectId;
						TransactionManager trMgr = db.TransactionManager;

						using (Transaction tr = trMgr.StartTransaction())
						{
							String layoutName = ((Layout)trMgr.GetObject(layoutId, OpenMode.ForRead)).LayoutName;
							// The transaction only reads the layout name, so it is committed
							// before the layout switch, which works by name.
							tr.Commit();

							layoutMgr.CurrentLayout = layoutName;
						}
					}
				}
				catch (Autodesk.AutoCAD.Runtime.Exception)
				{
					// AutoCAD failures are turned into PlotViewportNotChangeableException; other
					// exceptions pass unchanged.
					throw new PlotViewportNotChangeableException();
				}
				catch (System.Exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Does a full document regen and updates all vports of the plot layout.
		/// </summary>
		/// <param name="regenInTileMode">True to switch to model space before completing the regen.</param>
		public void FullRegen(Boolean regenInTileMode)
		{
			// A disposed instance has no document, so the call does nothing instead of failing.
			if (!disposed)
			{
				// Regen and layout switches need the application context, not a command context.
				if (!Application.DocumentManager.IsApplicationContext)
					throw new NotInApplicationContextException();

				PltAutoCadConnector autocadConnector = PltAutoCadConnector.GetCurrent(dbPlot.Connection);

				if (null != autocadConnector)
				{
					// The connector must target this document before the editor calls below act on
					// it.
					autocadConnector.ActiveDocument = document;

					Boolean wasInTileMode = document.Database.TileMode;

					if (regenInTileMode || wasInTileMode)
					{
						SwitchView(true);
						document.Editor.Regen();
					}

					PltPlotLayout plotLayout = this.GetPlotLayout(false, null);

					if (null != plotLayout)
					{
						SwitchView(false);

						foreach (PltPlotViewport viewport in plotLayout.Viewports)
						{
							// Each viewport is activated in turn so that the following regen
							// updates that viewport's content.
							viewport.ModelSpaceActive = true;
							document.Editor.Regen();
						}

						document.Editor.SwitchToPaperSpace();
						document.Editor.Regen();
					}

					// The caller's space is restored: model space if it was active at entry,
					// otherwise paper space as left above.
					if (wasInTileMode)
						SwitchView(true);
				}
			}
		}

		/// <summary>
		/// Gets the current value of the specified system variable.
		/// </summary>
		/// <param name="variableName">The name of the system variable whose value is requested.</param>
		/// <param name="lockDocument">True to do the access due to document locking.</param>
		/// <returns>Object represents the system variable's value.</returns>
		public object GetVariable(String variableName, Boolean lockDocument)
		{
			// With lockDocument false no locker is made; a using block accepts null and skips
			// disposal.
			using (PltDocumentLocker docLocker = lockDocument ? new PltDocumentLocker(document, false, false) : null)
			{
				return Application.GetSystemVariable(variableName);
			}
		}

		/// <summary>
		/// Sets the current value of the specified system variable.
		/// </summary>
		/// <param name="variableName">the name of the system variable whose value is being set.</param>
		/// <param name="newVariableValue">the new value of the system variable whose value is being set.</param>
		/// <param name="lockDocument">True to do the access due to document locking.</param>
		public void SetVariable(String variableName, Object newVariableValue, Boolean lockDocument)
		{
			using (PltDocumentLocker docLocker = lockDocument ? new PltDocumentLocker(document, false, false) : null)
			{
				Application.SetSystemVariable(variableName, newVariableValue);
			}
		}
		/// <summary>
		/// Gets the paper space layout of this plot in the drawing: the layout whose plot record names the
		/// plot's feature. When there is none and createIfMissing is set, a new layout is made (named after
		/// the plot) with its plot record; a given paper sets the layout's plotter and paper and is stored in
		/// the record. Returns null when there is no layout and none is to be made.
		/// </summary>
		public PltPlotLayout GetPlotLayout(Boolean createIfMissing, PltPaper plotPaper)
		{
			if (disposed)
				throw new ObjectDisposedException("PltPlotDwg");

			if (Application.DocumentManager.MdiActiveDocument != document)
				Application.DocumentManager.MdiActiveDocument = document;

			using (PltDocumentLocker docLock = new PltDocumentLocker(document))
			{
				Database db = document.Database;
				TransactionManager trMgr = db.TransactionManager;
				using (Transaction tr = trMgr.StartTransaction())
				{
					Layout layout = null;
					Xrecord record = null;
					DBDictionary layouts = (DBDictionary)trMgr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
					foreach (DBDictionaryEntry entry in layouts)
					{
						Layout candidate = (Layout)trMgr.GetObject(entry.Value, OpenMode.ForRead);
						Xrecord candidateRecord = PltDwgInspector.GetPlotRecord(candidate, trMgr);
						long fid = 0;
						if (null != candidateRecord && new PltXDataReader(candidateRecord).TryGetLong("ADSK_TOPOBASE_PLOT_FID", ref fid) && fid == dbPlot.Feature.FID)
						{
							layout = candidate;
							record = candidateRecord;
							break;
						}
					}

					if (null == layout)
					{
						if (!createIfMissing)
						{
							tr.Commit();
							return null;
						}

						string layoutName = PltApiUtils.IsSymbolNameValid(dbPlot.Name ?? "x") && !String.IsNullOrEmpty(dbPlot.Name) ? dbPlot.Name : "Plot " + dbPlot.Feature.FID;
						string uniqueName = layoutName;
						for (int index = 1; LayoutManager.Current.LayoutExists(uniqueName); index++)
							uniqueName = layoutName + "_" + index;
						layout = (Layout)trMgr.GetObject(LayoutManager.Current.CreateLayout(uniqueName), OpenMode.ForWrite);
						layout.CreateExtensionDictionary();
						DBDictionary extension = (DBDictionary)trMgr.GetObject(layout.ExtensionDictionary, OpenMode.ForWrite);
						record = new Xrecord();
						extension.SetAt(PltDwgInspector.PlotLayoutRecordName, record);
						trMgr.AddNewlyCreatedDBObject(record, true);
					}

					if (null != plotPaper)
					{
						layout.UpgradeOpen();
						PlotSettingsValidator.Current.SetPlotConfigurationName(layout, plotPaper.Plotter.PlotterName, plotPaper.PaperName);
					}
					SetLayoutMetaData(record, layout, plotPaper);

					tr.Commit();
					return new PltPlotLayout(dbPlot, document, layout);
				}
			}
		}

		#endregion

		#region System.Object overrides

		public override Int32 GetHashCode()
		{
			return hashCode;
		}
		#endregion

		#region IEquatable<PltPlotDwg> Members

		public virtual Boolean Equals(PltPlotDwg other)
		{
			// Two wrappers are equal when they wrap the same document, whatever plot they hold.
			if (null != other && (this == other || document == other.document))
				return true;
			else
				return false;
		}

		public override Boolean Equals(Object other)
		{
			return Equals(other as PltPlotDwg);
		}

		#endregion

		#region IDisposable Members

		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
				this.DisposeManagedResources();
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManagedResources()
        {
			// Repeated Dispose calls are no-ops; the listener is removed once so the interface no
			// longer holds this instance.
			if (!disposed)
			{
				if (regeneratingListenerAttached && null != gwsInterface)
				{
					gwsInterface.GwsRegeneratingFeatures -= HandleReneratingFeatures;
				}
				regeneratingListenerAttached = false;

				dbPlot = null;
				document = null;
				gwsInterface = null;

				disposed = true;
			}
		}

		#endregion
	}
}
