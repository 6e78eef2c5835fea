using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Gis.Map.Platform;
using Handles;

using AcGe = Autodesk.AutoCAD.Geometry;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Wraps an AutoCAD layout viewport belonging to a plot map or layout object for reading. 
	/// </summary>
	/// <remarks>
	/// Instances of this class are subject to access errors if stored between transactions. The instance should
	/// be used to get information during a transaction and the instance discarded howsoever called 
	/// by the transaction manager. Eliminates need for calling code to test if the objects layout and 
	/// viewport remain intact. 
	/// </remarks>
	public class PltPlotViewport
	{
		private IPlotBase dbPlot;
		private IPlotMap plotMap;
		private Document document;
		private Layout layout;
		private AcMapMap dmMap;
		private ObjectId viewportObjectId;

		/// <summary>
		/// Rotation is 90 degrees only when plot and paper orientation differ; matching
		/// orientations give 0.
		/// </summary>
		private PlotRotation GetPlotRotation(bool plotIsLandscape, bool paperIsLandscape)
		{
			if (plotIsLandscape)
			{
				if (paperIsLandscape)
				{
					return PlotRotation.Degrees000;
				}
				else
				{
					return PlotRotation.Degrees090;
				}
			}
			else
			{
				if (paperIsLandscape)
				{
					return PlotRotation.Degrees090;
				}
				else
				{
					return PlotRotation.Degrees000;
				}
			}
		}

		/// <summary>
		/// Both constructors funnel here, so the null checks run once; plotMap and layout may be
		/// null, and dmMap starts null until DmMap is set.
		/// </summary>
		private void CtorInit(IPlotBase dbPlot, IPlotMap plotMap, Document document, Layout layout, ObjectId viewportObjectId)
		{
			//handle ctor invalid arguments 
			if (null == dbPlot)
			{
				throw new ArgumentNullException("dbPlot");
			}
			if (null == document)
			{
				throw new ArgumentNullException("document");
			}
			if (viewportObjectId.IsNull)
			{
				throw new ArgumentException("The viewport ObjectId must not be null", "viewportObjectId");
			}
			//ctor instance variables 
			this.dbPlot = dbPlot;
			this.plotMap = plotMap;
			this.document = document;
			this.layout = layout;
			this.viewportObjectId = viewportObjectId;
			this.dmMap = null;
		}

		/// <summary>
		/// With no plot map the layout's own viewport is looked up, otherwise the map's viewport
		/// within the layout given.
		/// </summary>
		private Viewport GetOpenViewport(Layout openLayout, bool throwExceptionsIfNotExistig)
		{
			Viewport viewport;
			PltPlotLayout plotLayout;
			IPlotMap pm;

			plotLayout = new PltPlotLayout(dbPlot, document, layout);
			pm = plotMap;
			if (null == pm)
			{
				viewport = plotLayout.GetPlotLayoutViewport(openLayout);
			}
			else
			{
				viewport = plotLayout.GetPlotMapViewport(pm, openLayout);
			}
			// A missing viewport is returned as null when throwing is off, so callers must check
			// for null.
			if (null == viewport && throwExceptionsIfNotExistig)
			{
				throw new PlotViewportNotFoundException();
			}
			return viewport;
		}

		internal PltPlotViewport(IPlotBase dbPlot, Document document, Layout layout, ObjectId viewportObjectId)
		{
			CtorInit(dbPlot, null, document, layout, viewportObjectId);
		}

		internal PltPlotViewport(IPlotMap plotMap, Document document, Layout layout, ObjectId viewportObjectId)
		{
			if (null == plotMap)
			{
				throw new ArgumentNullException("plotMap");
			}
			// The plot base comes from the map's parent, so it always matches the map passed in.
			CtorInit(plotMap.Parent, plotMap, document, layout, viewportObjectId);
		}

		/// <summary>
		/// DMmap model managed map instance. 
		/// </summary>
		internal AcMapMap DmMap
		{
			get
			{
				return dmMap;
			}
			set
			{
				dmMap = value;
			}
		}

		/// <summary>
		/// Returns the view extents from the model space that the current plot-able contributes to the plot. 
		/// </summary>
		/// <remarks>
		/// Model space view extents correspond to the current map in Map3D and are always orthogonal with origin at lower left and regardless of viewport twist.
		/// </remarks>
		internal Polygon ModelSpaceViewExtents
		{
			get
			{
				Viewport viewport;
				double scale, vpHeight, vpWidth;
				Polygon polygon;

				using (PltDocumentLocker locker = new PltDocumentLocker(document, false))
				{
					using (TransactionHandle trx = new TransactionHandle())
					{
						// An enclosing transaction is reused when one is open; only a transaction
						// started here is committed below.
						if (null == document.TransactionManager.TopTransaction)
						{
							trx.reset(document.TransactionManager.StartTransaction());
						}
						//reacquire the current layout object					
						Layout transactionLayout = (Layout)document.TransactionManager.GetObject(layout.ObjectId, OpenMode.ForRead);
						//get the open viewport
						viewport = GetOpenViewport(transactionLayout, true);

						//calculate half of the height and width 
						double aspect = viewport.Width / viewport.Height;
						AcGe.Point2d vpCenter = viewport.ViewCenter;
						vpHeight = viewport.ViewHeight;
						vpWidth = vpHeight * aspect;
						// Despite its name, scale holds the twist angle in radians.
						scale = viewport.TwistAngle;
						// Half the view size back from the center gives the lower left corner,
						// e.g. center (10,20) with size 100 by 50 gives (-40,-5).
						AcGe.Vector2d toOrigin = new AcGe.Vector2d(vpWidth * -0.5, vpHeight * -0.5);
						AcGe.Point2d testPoint = vpCenter + toOrigin;

						//test if the test point rotation must be ignored 						
						bool rotateTestPoint = (0.0 != scale);
						// With no twist the corner is used as is and no rotation is applied.
						if (rotateTestPoint)
						{
							//rotate around implicit origin 
							AcGe.Point2d origin = AcGe.Point2d.Origin;
							// The corner is turned about the model origin, not the view center, by
							// the negative twist.
							testPoint = testPoint.RotateBy(-scale, origin);
						}
						//dimensions established match view size in recent comparision 
						Point polyPt = new Point(testPoint.X, testPoint.Y);
						polygon = GeomUtils.BuildPolygon(polyPt, vpWidth, vpHeight);
						if (rotateTestPoint)
						{
							// The rectangle is built axis-aligned at the turned corner, then
							// turned about that corner by the same angle.
							polygon = GeomUtils.Rotate(polyPt, polygon, -scale);
						}
						if (null != trx.GetHandle())
						{
							//if Transaction locker was used to created the transaction commit the changes
							trx.GetHandle().Commit();
						}
					}
				}
				return polygon;
			}
		}

		/// <summary>
		/// AutoCAD entity identifier for the viewport instrument. 
		/// </summary>
		public ObjectId ViewportObjectId
		{
			get
			{
				return viewportObjectId;
			}
		}

		/// <summary>
		/// Reports if the viewport still exists. Will return false between the time a plotmap is changed resulting in 
		/// a viewport change until the file has been saved. 
		/// </summary>
		public bool ViewportExists
		{
			get
			{
				using (PltDocumentLockerHandle locker = new PltDocumentLockerHandle(new PltDocumentLocker(document)))
				{
					using (TransactionHandle trx =
						new TransactionHandle(document.TransactionManager.StartTransaction()))
					{
						Viewport viewport = null;
						// Opening without throwing lets a missing layout report false instead of
						// raising an error.
						Layout layout = new PltPlotLayout(dbPlot, document, this.layout).OpenLayout(OpenMode.ForRead, false);
						if (null != layout)
						{
							viewport = GetOpenViewport(layout, false);
						}
						trx.GetHandle().Commit();
						// The transaction is committed before the result is returned so the read
						// ends cleanly.
						return (null != viewport);
					}
				}
			}
		}

		/// <summary>
		/// Reports if the gis layers are visible in this layout and viewport. 
		/// </summary>
		public bool GisLayersVisible
		{
			get
			{
				using (PltDocumentLockerHandle locker = new PltDocumentLockerHandle(new PltDocumentLocker(document, false, false)))
				{
					using (TransactionHandle trx =
						new TransactionHandle(document.TransactionManager.StartTransaction()))
					{
						bool visible;

						LayerTableRecord ltr = PltApiUtils.GetGisEntitiesLayer(document);
						// With no GIS layer in the drawing there is nothing to hide, so the layers
						// count as visible.
						if (null == ltr)
						{
							visible = true;
						}
						else
						{
							Layout aclayout = new PltPlotLayout(dbPlot, document, this.layout).OpenLayout(OpenMode.ForRead, true);
							Viewport viewport = GetOpenViewport(aclayout, true);
							ObjectIdCollection frozenLayers = viewport.GetFrozenLayers();
							// A null frozen layer list is read as nothing frozen.
							if ((null != frozenLayers)
								&& (frozenLayers.Contains(ltr.ObjectId)))
							{
								visible = false;
							}
							else
							{
								visible = true;
							}
						}
						trx.GetHandle().Commit();
						return visible;
					}
				}
			}
		}

		/// <summary>
		/// Reports if the viewport is locked for pan and zoom adjustments. 
		/// </summary>
		public bool Locked
		{
			get
			{
				using (PltDocumentLockerHandle locker = new PltDocumentLockerHandle(new PltDocumentLocker(document)))
				{
					using (TransactionHandle trx =
						new TransactionHandle(document.TransactionManager.StartTransaction()))
					{
						Viewport viewport;

						PltPlotLayout plotLayout = new PltPlotLayout(dbPlot, document, this.layout);
						Layout aclayout = plotLayout.OpenLayout(OpenMode.ForRead);
						// Unlike ViewportExists, a missing layout or viewport raises an error
						// rather than returning false.
						if (null == aclayout)
						{
							throw new PlotLayoutNotFoundException();
						}
						IPlotMap pm = plotMap;
						if (null == pm)
						{
							viewport = plotLayout.GetPlotLayoutViewport(aclayout);
						}
						else
						{
							viewport = plotLayout.GetPlotMapViewport(pm, aclayout);
						}
						if (null == viewport)
						{
							throw new PlotViewportNotFoundException();
						}
						// The flag is read before the commit while the viewport is still open.
						bool result = viewport.Locked;
						trx.GetHandle().Commit();
						return result;
					}
				}
			}			set
			{
				using (PltDocumentLockerHandle locker = new PltDocumentLockerHandle(new PltDocumentLocker(document)))
				{
					using (TransactionHandle trx =
						new TransactionHandle(document.TransactionManager.StartTransaction()))
					{
						Layout aclayout = new PltPlotLayout(dbPlot, document, this.layout).OpenLayout(OpenMode.ForRead);
						if (null == aclayout)
						{
							throw new PlotLayoutNotFoundException();
						}
						Viewport viewport = GetOpenViewport(aclayout, true);
						viewport.UpgradeOpen();
						viewport.Locked = value;
						trx.GetHandle().Commit();
					}
				}
			}
		}

		/// <summary>
		/// Whether the viewport is the active one of its layout (the layout's model space is worked in
		/// through it). Setting true activates it; false goes back to the layout's paper space.
		/// </summary>
		public bool ModelSpaceActive
		{
			get
			{
				return document.Editor.CurrentViewportObjectId == viewportObjectId;
			}
			set
			{
				int number;
				using (PltDocumentLocker locker = new PltDocumentLocker(document, false))
				{
					using (TransactionHandle trx = new TransactionHandle(document.TransactionManager.StartTransaction()))
					{
						Layout aclayout = new PltPlotLayout(dbPlot, document, this.layout).OpenLayout(OpenMode.ForRead, true);
						number = GetOpenViewport(aclayout, true).Number;
						trx.GetHandle().Commit();
					}
				}
				if (value)
				{
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("CVPORT", number);
				}
				else
				{
					document.Editor.SwitchToPaperSpace();
				}
			}
		}

		/// <summary>
		/// Freezes all autoCAD layers visible in the viewport except a support required by the viewport implementation. The optional exclude list 
		/// holds an array of layer ids that will be not be frozen or thawed automatically. If forceExcludedThawed is <b>true</b> layers in the 
		/// optional exclude list will be thawed in the viewport. 
		/// </summary>
		public void FreezeAutoCadLayers(bool freezeGisLayer, ObjectIdCollection excludeList, bool forceExcludedThawed)
		{
			using (PltDocumentLocker locker = new PltDocumentLocker(document, false))
			{
				using (TransactionHandle trx = new TransactionHandle())
				{
					// The freeze joins an outer transaction if present, so its changes are
					// committed by that caller.
					if (null == document.TransactionManager.TopTransaction)
					{
						trx.reset(document.TransactionManager.StartTransaction());
					}
					System.Collections.Generic.IDictionary<string, ObjectId> ids
						= PltApiUtils.GetAutoCadLayerNames(document, freezeGisLayer, true, false);
					// A null or empty exclude list means every listed layer is frozen.
					bool useExcludeList = ((null != excludeList) && excludeList.Count > 0);
					Layout layout = new PltPlotLayout(dbPlot, document, this.layout)
						.VerifyOpen(OpenMode.ForRead, true);
					Viewport viewport = GetOpenViewport(layout, true);
					// Freeze and thaw change the viewport, so it must be open for write.
					viewport.UpgradeOpen();
					ObjectIdCollection thawed = new ObjectIdCollection();
					ObjectIdCollection freeze = new ObjectIdCollection();
					foreach (ObjectId id in ids.Values)
					{
						if (useExcludeList && excludeList.Contains(id))
						{
							// Excluded layers are left alone unless thawing is forced; they are
							// never frozen.
							if (forceExcludedThawed)
							{
								thawed.Add(id);
							}
						}
						else
						{
							freeze.Add(id);
						}
					}
					// Thawing runs before freezing, and empty sets are skipped to avoid calls with
					// no layers.
					if (0 != thawed.Count)
					{
						viewport.ThawLayersInViewport(thawed.GetEnumerator());
					}
					if (0 != freeze.Count)
					{
						viewport.FreezeLayersInViewport(freeze.GetEnumerator());
					}
					if (null != trx.GetHandle())
					{
						//if Transaction locker was used to created the transaction commit the changes
						trx.GetHandle().Commit();
					}
				}
			}
		}

	}
	
}
