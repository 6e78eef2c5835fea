using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Interop;

using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Plot.Data;

using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;

namespace Autodesk.Map.IM.Plot.Api
{
	public static class Extensions
	{
		/// <summary>
		/// Gets a matrix that transforms all points referring to the default plot based
		/// UCS to the drawing's model space.
		/// </summary>
		/// <param name="plotDwg">Object the method is invoked on.</param>
		/// <param name="plotRotationRadianCw">The double value represents plot rotation in radian of the matrix.</param>
		/// <returns>The matrix transforms points based on default plot UCS to model space.</returns>
		/// <exception cref="ArgumentNullException"><c>plotDwg</c> is <c>null</c>.</exception>
		public static Matrix3d GetUcsMatrix(this PltPlotDwg plotDwg, ref Double plotRotationRadianCw)
		{
			if (null == plotDwg)
				throw new ArgumentNullException("plotDwg");

			IPlotBase dbPlot = plotDwg.PlotBase;
			
			Double plotRotation = dbPlot.Rotation;

			plotRotationRadianCw = 0.0;

			// An exact zero rotation skips the unit lookup and leaves the out angle at 0.
			if (0.0 == plotRotation)
			{
				return Matrix3d.Identity;
			}
			else
			{
				Matrix3d plotUcsMatrix;

				//  Calculate the rotation matrix ...
				MeasuringUnit degreeUnit = dbPlot.Connection.Connection.GetUnit(MeasuringUnitType.Angle);
				// The stored rotation is in the connection's angle unit and is converted to
				// radians, for example 45 degrees gives about 0.7854.
				plotRotationRadianCw = Conversion.FromUnitToUnit(plotRotation, degreeUnit, MeasuringUnit.Radian);

				//  This is nothing more than a twisted UCS ...

				//  The UCS is not shifted, so we do not require a translation matrix ...
				Point3d origin = Point3d.Origin;
				Vector3d rotationAxis = Vector3d.ZAxis;

				// The angle is negated because it is clockwise, while a positive rotation about Z
				// is counterclockwise.
				plotUcsMatrix = Matrix3d.Rotation(-plotRotationRadianCw, rotationAxis, origin);

				return plotUcsMatrix;
			}
		}

		/// <summary>
		/// Gets a matrix that transforms all points referring to the default plot based
		/// UCS to the drawing's model space.
		/// </summary>
		/// <param name="plotDwg">Object the method is invoked on.</param>
		/// <returns>The matrix transforms points based on default plot UCS to model space.</returns>
		/// <exception cref="ArgumentNullException"><c>plotDwg</c> is <c>null</c>.</exception>
		public static Matrix3d GetUcsMatrix(this PltPlotDwg plotDwg)
		{
			Double plotRotationRadianCw = 0.0;

			return plotDwg.GetUcsMatrix(ref plotRotationRadianCw);
		}

		/// <summary>
		/// Determines whether the plot based UCS is linked with the current view and UCS.
		/// </summary>
		/// <param name="plotDwg">Object the method is invoked on.</param>
		/// <returns>True if UCS is linked correctly; false if the plot DWG is rotated with a different angle, or if the
		/// UCS is not at origin, or system is in paper space, or if an error happend while reading some variables.</returns>
		/// <exception cref="ArgumentNullException"><c>plotDwg</c> is <c>null</c>.</exception>
		public static Boolean IsUcsAlignedToPlot(this PltPlotDwg plotDwg)
		{
			Double twistAngle = 0.0;

			if (null == plotDwg)
				throw new ArgumentNullException("plotDwg");
			
			var document = plotDwg.AcadDocument;

			// Paper space always counts as not aligned.
			if (document.Database.TileMode)
			{
				// We need twist angle
				Matrix3d wantedUcsMatrix = plotDwg.GetUcsMatrix(ref twistAngle);
				try
				{
					var editor = document.Editor;
					using (ViewTableRecord currentView = editor.GetCurrentView())
					{
						// Both comparisons are exact, so a twist that differs only by rounding
						// reads as not aligned.
						if (twistAngle == currentView.ViewTwist &&
							editor.CurrentUserCoordinateSystem == wantedUcsMatrix)
						{
							return true;
						}
					}
				}
				catch (Autodesk.AutoCAD.Runtime.Exception)
				{ }
			}
			
			return false;
		}

		/// <summary>
		/// Stores the specified feature ID in the specified AutoCAD document.
		/// </summary>
		/// <param name="acMapMap">AutoCAD map object the method is invoked on. The map data is stored in this object.</param>
		/// <param name="document">AutoCAD document the feature ID is to be stored in.</param>
		/// <param name="tbFeatureFid">OTable ID of the plot map.</param>
		/// <exception cref="ArgumentNullException"><c>acMapMap</c> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">No AutoCAD document is currently open.</exception>
		public static void SetTbFeatureId(this AcMapMap acMapMap, Document document, Int64 tbFeatureFid)
		{
			if (null == acMapMap)
				throw new ArgumentNullException("acMapMap");

			ObjectId displayManagementMapId = AcMapDisplayManagementService.GetDMMapFromMap(acMapMap);
			// A map without a display management map is left unchanged with no error.
			if (!displayManagementMapId.IsNull)
			{
				Document activeAcDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				
				if (null == activeAcDocument)
					throw new InvalidOperationException("SetTbFeatureId must not be called, if no AutoCAD document is currently open");

				using (PltDocumentLocker docLocker = new PltDocumentLocker(document, false))
				{
					TransactionManager acTrMgr = activeAcDocument.TransactionManager;
					// A transaction is started only when none is open; an enclosing one is left
					// for its owner to commit.
					using (Transaction acTr = (null != acTrMgr.TopTransaction) ? null : acTrMgr.StartTransaction())
					{
						PltXDataWriter xDataWriter = new PltXDataWriter(acTrMgr.GetObject(displayManagementMapId, OpenMode.ForWrite));
						xDataWriter.AddValue("ADSK_TOPOBASE_PLOT_ACMAP_FID", tbFeatureFid);
						xDataWriter.WriteXDataStack();

						if (null != acTr)
							acTr.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Removes the Topobase specific X-Data information from an AutoCAD object.
		/// </summary>
		/// <param name="objectId">ID of the object the method is invoked on.</param>
		/// <param name="database">AutoCAD database that belongs to the document that also owns the object.</param>
		/// <returns>True if the object is now a regular AutoCAD object; false if the object is erased.</returns>
		/// <exception cref="ArgumentNullException"><c>database</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><c>objectId</c> empty.</exception>
		public static Boolean RemoveTopobaseInfo(this ObjectId objectId, Database database)
		{
			Boolean somethingChanged;

			if (null == database)
				throw new ArgumentNullException("database");

			if(objectId.IsNull)
				throw new ArgumentException("Parameter must not be an empty object ID", "objectId");

			TransactionManager acTrMgr = database.TransactionManager;
			using (Transaction acTr = (null != acTrMgr.TopTransaction) ? null : acTrMgr.StartTransaction())
			{
				// Erased objects are opened too, so an erased ID returns false instead of
				// throwing.
				DBObject dbObject = acTrMgr.GetObject(objectId, OpenMode.ForWrite, true, true);

				somethingChanged = !dbObject.IsErased;
				if (somethingChanged)
				{
					PltXDataWriter xDataWriter = new PltXDataWriter(dbObject);
					// Writing an empty stack clears the object's extended data.
					xDataWriter.WriteXDataStack();
				}

				if (null != acTr)
					acTr.Commit();

				return somethingChanged;
			}
		}

		/// <summary>
		/// Removes the Topobase specific X-Data information from an AutoCAD object.
		/// </summary>
		/// <param name="objectId">ID of the object the method is invoked on.</param>
		/// <param name="document">AutoCAD document the object is part of.</param>
		/// <returns>True if the object is now a regular AutoCAD object; false if the object is erased.</returns>
		/// <exception cref="ArgumentNullException"><c>document</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><c>objectId</c> empty.</exception>
		public static Boolean RemoveTopobaseInfo(this ObjectId objectId, Document document)
		{
			if (null == document)
				throw new ArgumentNullException("document");

			if (objectId.IsNull)
				throw new ArgumentException("Parameter must not be an empty object ID", "objectId");

			// The document is locked because the object is opened for write.
			using (PltDocumentLocker docLocker = new PltDocumentLocker(document, false))
			{
				return objectId.RemoveTopobaseInfo(document.Database);
			}
		}
	}
}
