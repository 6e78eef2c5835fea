/*
 * Implements the digitize service by asking the user to pick points or draw line strings in the
 * AutoCAD drawing and returning the geometry together with a MapPromptStatus. Each call reaches
 * the drawing through a MapGWSInterface, which is fetched lazily from the registered
 * MapGwsInterfaceService, and it works only while holding a document lock from that interface.
 * Line and polygon requests share DigitizeLineOrPolygon, which hands the collection of vertices to
 * a LineStringDigitizer. That digitizer receives this instance so it can raise AfterGetPoint for
 * each picked point.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.CoordinateSystem.Factory;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.MapGeometry;
using Autodesk.Map.IM.MapConnector.MapInterfaceService;
using Autodesk.Map.IM.MapConnector.Properties;
using Autodesk.Map.IM.Services;
using System;
using System.ComponentModel;

namespace Autodesk.Map.IM.MapConnector.ClassicDigitizeService
{
	public class ClassicDigitize : IDigitizeService, IMapService, IService, IDisposable
	{
		/// <summary>
		/// Carries a picked point to AfterGetPoint subscribers, who can set the inherited Cancel
		/// flag and a Message.
		/// </summary>
		public class AfterGetPointCancelEventArgs : CancelEventArgs
		{
			private Point point;

			private string message;

			public Point GetPoint
			{
				get
				{
					return this.point;
				}
			}

			public string Message
			{
				get
				{
					return this.message;
				}
				set
				{
					this.message = value;
				}
			}

			public AfterGetPointCancelEventArgs(Point point)
			{
				this.point = point;
			}
		}

		private Autodesk.Map.IM.Forms.Application application;

		private MapGWSInterface mapInterface;

		/// <summary>
		/// Defaults to false and is passed to LineStringDigitizer.DigitLineString when a line is
		/// digitized.
		/// </summary>
		private bool promptForHeight;

		public MapGWSInterface MapInterface
		{
			get
			{
				// The interface is cached after the first successful lookup; an unregistered
				// service throws ServiceNotRegisteredException. Because the cast uses 'as', a
				// non-MapGWSInterface result leaves the field null, so the lookup repeats on the
				// next access.
				if (this.mapInterface == null)
				{
					MapGwsInterfaceService mapInterfaceService = this.application.Services.GetService(typeof(MapGwsInterfaceService)) as MapGwsInterfaceService;
					if (mapInterfaceService == null)
					{
						throw new ServiceNotRegisteredException();
					}
					this.mapInterface = (mapInterfaceService.MapInterface as MapGWSInterface);
				}
				return this.mapInterface;
			}
		}

		public bool PromptForHeight
		{
			get
			{
				return this.promptForHeight;
			}
			set
			{
				this.promptForHeight = value;
			}
		}

		public ClassicDigitize(Autodesk.Map.IM.Forms.Application application)
		{
			this.application = application;
		}

		public PointResult DigitizePoint(int connectionHandle, string prompt, string featureTableName, int noDimensions)
		{
			Autodesk.AutoCAD.ApplicationServices.Document document;
			Point point = null;
			PointResult pointResult = new PointResult();
			using (DocumentLock documentLock = this.MapInterface.GetDocumentLock(out document, true, this.MapInterface.ValidConnections))
			{
				// A null lock means the document could not be locked, which is reported as
				// InvalidDocumentLockMode with no point.
				if (documentLock != null)
				{
					using (IMapEditor mapEditor = this.MapInterface.MapEditorProvider.GetEditor(this.MapInterface, this.MapInterface.Document, null))
					{
						MapEditorPointResult mapPell = mapEditor.GetPoint(this.GetPrompt(prompt));
						// The prompt status is copied whatever the outcome, but a point is built
						// only for OK; otherwise Point stays null.
						pointResult.MapPromptStatus = (MapPromptStatus)mapPell.Result.Status;
						if ((MapPromptStatus)mapPell.Result.Status == MapPromptStatus.OK)
						{
							Matrix3d currentUserCoordinateSystem = document.Editor.CurrentUserCoordinateSystem;
							// The editor returns picked coordinates in the current UCS, so
							// transforming by the UCS matrix gives world coordinates. For example,
							// with the UCS moved by (10,0,0), a pick at (1,2,0) becomes (11,2,0).
							Point3d point3d = mapPell.Result.Value.TransformBy(currentUserCoordinateSystem);
							point = new Point(point3d.X, point3d.Y, point3d.Z);
						}
					}
				}
				else
				{
					pointResult.MapPromptStatus = MapPromptStatus.InvalidDocumentLockMode;
				}
			}
			pointResult.Point = point;
			return pointResult;
		}

		public LineResult DigitizeLineString(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne)
		{
			Geometry geometry;
			// Line is null whenever the status is not OK, since geometry is then left null.
			return new LineResult
			{
				MapPromptStatus = this.DigitizeLineOrPolygon(out geometry, connectionHandle, prompt, noDimensions, onlyOne, false),
				Line = (geometry as LineString)
			};
		}

		public PolygonResult DigitizePolygon(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne)
		{
			Geometry geometry;
			return new PolygonResult
			{
				MapPromptStatus = this.DigitizeLineOrPolygon(out geometry, connectionHandle, prompt, noDimensions, false, true),
				Polygon = (geometry as Polygon)
			};
		}

		public bool CanExecute(Autodesk.Map.IM.Data.FeatureClass featureClass)
		{
			// Accepts every feature class.
			return true;
		}

		public bool IsCompatible(IService service)
		{
			return false;
		}

		public void RegisterRequiredServices()
		{
		}

		public void Dispose()
		{
		}

		private LineString DigitizeLine(string prompt, int noDimensions, ITransformation transformation)
		{
			LineStringDigitizer lineStringDigitizer = new LineStringDigitizer(this.MapInterface.Document, this.MapInterface, transformation);
			lineStringDigitizer.ClassicDigitize = this;
			return lineStringDigitizer.DigitLineString(prompt, noDimensions, this.promptForHeight);
		}

		/// <summary>
		/// Checks run in this order: accessibility first (which also shows the blocked message),
		/// then the connection handle, then the document lock.
		/// </summary>
		private MapPromptStatus DigitizeLineOrPolygon(out Geometry geom, int connectionHandle, string prompt, int noDimensions, bool onlyOne, bool isPolygon)
		{
			geom = null;
			if (!this.MapInterface.IsAccessible)
			{
				this.MapInterface.ShowIsBlockedMessage();
				return MapPromptStatus.InvalidDocumentLockMode;
			}
			Autodesk.Map.IM.Data.TBConnection tBConnection = this.MapInterface.GetTBConnection(connectionHandle);
			if (tBConnection == null)
			{
				return MapPromptStatus.ConnectionHandleNotValid;
			}
			LineString lineString = null;
			Autodesk.AutoCAD.ApplicationServices.Document document;
            using (DocumentLock documentLock = this.MapInterface.GetDocumentLock(out document, true, this.MapInterface.ValidConnections))
			{
				// Without a lock, lineString stays null, so the method reports Cancel rather than
				// InvalidDocumentLockMode.
				if (documentLock != null)
				{
					lineString = this.DigitizeLine(this.GetPrompt(prompt), noDimensions, null);
				}
			}
			// A null or empty line string counts as a cancelled input.
			if (lineString == null || lineString.Count == 0)
			{
				return MapPromptStatus.Cancel;
			}
			if (!isPolygon)
			{
				geom = lineString;
				return MapPromptStatus.OK;
			}
			Polygon polygon = new Polygon(lineString);
			for (int i = 0; i < polygon.Count; i++)
			{
				LinePoint linePoint = polygon[i];
				linePoint.Z = 0.0;
			}
			// An open outline is rejected with a message and Cancel, and geom stays null.
			if (!polygon.IsClosed)
			{
				this.MapInterface.WriteMessage(Resources.msgPolygonNotClosed, true);
				return MapPromptStatus.Cancel;
			}
			geom = polygon;
			return MapPromptStatus.OK;
		}

		private string GetPrompt(string prompt)
		{
			// The ending is stripped only when the prompt ends with ":\n", and TrimEnd then
			// removes every trailing ':' and '\n'. For example, "Start point:\n" becomes "Start
			// point", while "Start point:" and null are returned unchanged.
			if (prompt != null && prompt.EndsWith(":\n"))
			{
				return prompt.TrimEnd(new char[]
				{
					':',
					'\n'
				});
			}
			return prompt;
		}

		public event EventHandler<AfterGetPointCancelEventArgs> AfterGetPoint;

		internal void OnFireAfterGetPointEvent(AfterGetPointCancelEventArgs args)
		{
			// The event is raised with a null sender and does nothing when there are no
			// subscribers.
			if (this.AfterGetPoint != null)
			{
				this.AfterGetPoint(null, args);
			}
		}
	}
}
