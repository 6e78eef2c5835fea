/*
 * Holds the editable state of one map viewport and writes it back to storage through a
 * Doc.Viewport. An instance starts either from a stored viewport, whose geometry bounds become
 * InitialValues, or from a name alone. Edits arrive through FormValues, SetPolygon and
 * ViewportName, and each one sets a change flag. Save and MakePublic then build a polygon, either
 * the kept non-rectangular one or a rectangle around the center held in FormValues, create or
 * update the stored viewport, and move the pending values into InitialValues. The static Empty
 * instance is a placeholder, and most members throw IllegalStateException when called on it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Map.IM.Graphic;
using ResourceF = Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Display.Settings;
using Doc = Autodesk.Map.IM.Data.Doc;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic
{
	// Inside the namespace, so that Sys names the data layer's namespace, not Autodesk.Map.IM.Sys.
	using Sys = Autodesk.Map.IM.Data.Sys;

	public class ViewportInformation
	{
		public const double DefaultNorthing = 0.0;
		public const double DefaultEasting = 0.0;
		public const double DefaultWidth = 0.0;
		public const double DefaultHeight = 0.0;
		public const int DefaultZoom = 50;

		public delegate void NameChangedHandler(ViewportInformation viewport, string newName);
		/// <summary>
		/// Sentinel compared by reference: ToString shows the prompt for entering new coordinates,
		/// and members guarded by TestAndFailOnEmpty throw on it.
		/// </summary>
		public static readonly ViewportInformation Empty = new ViewportInformation();

		private string viewportName = string.Empty;
		private Doc.Viewport underlyingViewport;
		private string documentName = string.Empty;
		/// <summary>
		/// Pending values in the order center easting, center northing, width, height; null when
		/// nothing is pending, and cleared after each successful write.
		/// </summary>
		private double[] changedValues;
		/// <summary>
		/// Values as last loaded or saved, in the same order; stays null for instances made by the
		/// name-only constructor until they are saved.
		/// </summary>
		private double[] initialFormValues;
		/// <summary>
		/// Kept only for a non-rectangular stored geometry or for a polygon set at zoom 0 or 100;
		/// when null, the rectangle described by the form values is used instead.
		/// </summary>
		private Polygon polygon;
		private TBConnection conn;
		/// <summary>
		/// Percentage: SetPolygon scales sizes by 100 divided by it, so a factor of 50 doubles
		/// them.
		/// </summary>
		private double viewportZoomFactor;
		private bool nameHasChanged = false;
		private bool formValuesHaveChanged = false;
		private bool acceptChanging = false;
		private NameChangedHandler nameChangedHandler;

		private ViewportInformation()
		{
		}

		/// <summary>
		/// Builds an unsaved viewport with no underlying Doc.Viewport and no initial values;
		/// docNameArg must be non-empty or ArgumentException is thrown.
		/// </summary>
		public ViewportInformation(string viewportNameArg, string docNameArg, double viewportZoomFactor, TBConnection conn)
		{
			if (viewportName != null && docNameArg != null && docNameArg.Length > 0)
			{
				viewportName = viewportNameArg;
				documentName = docNameArg;
				this.viewportZoomFactor = viewportZoomFactor;
				this.conn = conn;
			}
			else
			{
				throw new ArgumentException("viewportName must not be null and docNameArg must neither be null nor an emtpy string, respectively");
			}
		}

		public ViewportInformation(Doc.Viewport viewport, string documentName, double viewportZoomFactor, TBConnection conn, bool force)
		{
			if (viewport != null)
			{
				this.viewportName = viewport.Name;
				this.documentName = documentName;
				this.underlyingViewport = viewport;
				this.viewportZoomFactor = viewportZoomFactor;
				this.conn = conn;
				if (viewport.Geometry != null)
				{
					bool bPolygonCreated = false;
					bool bBoundsDetermined = false;
					try
					{
						// A non-rectangular polygon is kept as drawn; a rectangle needs no copy
						// because the bounds taken below describe it exactly.
						if (viewport.Geometry is Polygon)
						{
							Polygon candidatePolygon = (Polygon)(viewport.Geometry as Polygon);
							if (false == this.IsPolygonRectangle(candidatePolygon))
							{
								this.polygon = candidatePolygon;
							}
						}
						// Built from the bounds of any geometry type; TestIntegrity and Bounds may
						// then throw, and the catch below tells those failures apart from a
						// failure while building.
						Polygon polyFromGeom = BuildBoundingPolygonFromGeometry(viewport.Geometry);
						bPolygonCreated = true;
						polyFromGeom.TestIntegrity();
						BoundingCube bounds = polyFromGeom.Bounds;
						bBoundsDetermined = true;
						// Initial values are ordered easting, northing, width, height, like the
						// FormValues that SetPolygon fills with X before Y.
						this.initialFormValues = new double[]
						{
							bounds.CenterPoint.X,
							bounds.CenterPoint.Y,
							bounds.Width,
							bounds.Height
						};
					}
					catch (Autodesk.Map.IM.Exception.IMException e)
					{
						// Only a failure after the bounding polygon existed counts as an invalid
						// polygon: force falls back to zeros, otherwise InvalidPolygonException
						// wraps it. Any other failure is rethrown unchanged.
						if (bPolygonCreated && !bBoundsDetermined)
						{
							if (force)
							{
								this.initialFormValues = new double[] { 0.0, 0.0, 0.0, 0.0 };
							}
							// throw an exception if polygon could not build. The caller must do something
							// with this exception to determine resolution.
							else
							{

								throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.InvalidPolygonException("The bounding polygon could not be created for this viewport", e);
							}
						}
						else
						{
							throw;
						}
					}
				}
				else //if Geometry == null:
				{
					// No geometry: zero center and zero size.
					this.initialFormValues = new double[] { 0.0, 0.0, 0.0, 0.0 };
				}

			}
			else
			{
				throw new ArgumentNullException("viewport");
			}
		}

		public bool IsRectangle
		{
			get
			{
				if (null == this.polygon)
				{
					return true;
				}
				else
				{
					return this.IsPolygonRectangle(this.polygon);
				}
			}
		}

		/// <summary>
		/// True for null, or for a five-point ring whose every vertex lies on a corner coordinate
		/// of the bounds. Example: (0,0),(2,0),(2,1),(0,1),(0,0) has every X in {0,2} and every Y
		/// in {0,1}, so it passes; a point at (1,1) fails it. A ring with any other point count
		/// fails even if it looks rectangular.
		/// </summary>
		public bool IsPolygonRectangle(Polygon polygon)
		{
			if (null == polygon)
			{
				return true;
			}
			else
			{

				if (5 != polygon.Count)
				{
					return false;
				}
				double dMaxX = polygon.Bounds.MaxX;
				double dMaxY = polygon.Bounds.MaxY;
				double dMinX = polygon.Bounds.MinX;
				double dMinY = polygon.Bounds.MinY;
				foreach (LinePoint linePoint in polygon)
				{
					if ((linePoint.X != dMinX && linePoint.X != dMaxX) || (linePoint.Y != dMinY && linePoint.Y != dMaxY))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same as the forcing constructor with force false, so a bounds failure throws
		/// InvalidPolygonException.
		/// </summary>
		public ViewportInformation(Doc.Viewport viewport, string documentName, long viewportZoomFactor, TBConnection conn)
			: this(viewport, documentName, (double)viewportZoomFactor, conn, false)
		{
		}

		/// <summary>
		/// At zoom 0 or 100 the polygon is kept, turned counter-clockwise first, and its bounds
		/// become the form values. At any other zoom only its bounds are used and the polygon is
		/// dropped; with zoom true the size is divided by the factor over 100, so width 40 at
		/// factor 50 becomes 80. A null polygon clears the kept polygon and leaves FormValues as
		/// they are.
		/// </summary>
		public void SetPolygon(Polygon polygon, bool zoom)
		{
			if (polygon != null)
			{
				if (this.viewportZoomFactor == 0.0 || this.viewportZoomFactor == 100.0)
				{
					if (polygon.IsClockwise)
					{
						polygon.Reverse();
					}
					this.polygon = polygon;
					this.FormValues = new double[]
						{
							polygon.Bounds.CenterPoint.X,
							polygon.Bounds.CenterPoint.Y,
							polygon.Bounds.Width,
							polygon.Bounds.Height
						};
				}
				else
				{
					double width = polygon.Bounds.Width;
					double height = polygon.Bounds.Height;
					if (zoom)
					{
						width = width * 100.0 / this.viewportZoomFactor;
						height = height * 100.0 / this.viewportZoomFactor;
					}
					this.FormValues = new double[]
						{
							polygon.Bounds.CenterPoint.X,
							polygon.Bounds.CenterPoint.Y,
							width,
							height
						};

					this.polygon = null;
				}
			}
			else
			{
				this.polygon = null;
			}
		}

		/// <summary>
		/// Lock-free add and remove: the delegate is recombined and swapped in with
		/// CompareExchange, and the step is retried if another thread replaced it in between.
		/// </summary>
		public event NameChangedHandler NameChanged
		{
			add
			{
				NameChangedHandler oldHandler, newHandler;
				do
				{
					oldHandler = this.nameChangedHandler;
					newHandler = (NameChangedHandler)Delegate.Combine(oldHandler, value);
				} while (oldHandler != System.Threading.Interlocked.CompareExchange(ref this.nameChangedHandler, newHandler, oldHandler));
			}
			remove
			{
				NameChangedHandler oldHandler, newHandler;
				do
				{
					oldHandler = this.nameChangedHandler;
					newHandler = (NameChangedHandler)Delegate.Remove(oldHandler, value);
				} while (oldHandler != System.Threading.Interlocked.CompareExchange(ref this.nameChangedHandler, newHandler, oldHandler));
			}
		}

		public string ViewportName
		{
			get
			{
				TestAndFailOnEmpty();
				return this.viewportName;
			}
			// Throws on a null or empty value; a valid value sets the name-changed flag and raises
			// NameChanged with the new name, even when it equals the old one.
			set
			{
				TestAndFailOnEmpty();
				if (value != null && value.Length > 0)
				{
					this.viewportName = value;
					this.nameHasChanged = true;
					// Raised only when a NameChanged handler is attached.
					NameChangedHandler handler = this.nameChangedHandler;
					if (handler != null) handler(this, value);
				}
				else
				{
					throw new ArgumentException("ViewportName must neither be null nor an empty string");
				}
			}
		}

		public string DocumentName
		{
			get
			{
				TestAndFailOnEmpty();
				return this.documentName;
			}
		}

		public Doc.Viewport SystemViewport
		{
			get
			{
				TestAndFailOnEmpty();
				return this.underlyingViewport;
			}
			set
			{
				this.underlyingViewport = value;
			}
		}

		/// <summary>
		/// An unsaved viewport counts as private.
		/// </summary>
		public bool IsPrivate
		{
			get
			{
				TestAndFailOnEmpty();
				return this.underlyingViewport == null || this.underlyingViewport.IsPrivate;
			}
		}

		/// <summary>
		/// No Empty check here, unlike most members; null means the rectangle from the form values
		/// is the shape.
		/// </summary>
		public Polygon Polygon
		{
			get
			{
				return this.polygon;
			}
		}

		public double[] FormValues
		{
			get
			{
				TestAndFailOnEmpty();
				return this.changedValues;
			}
			// Requires exactly four values. The given array is stored by reference, and the
			// changed flag is set only when no values were pending or at least one element
			// differs; assigning equal values leaves the flag as it was.
			set
			{
				if (value != null && value.Length == 4)
				{
					bool differentValues;
					if (!(differentValues = (this.changedValues == null)))
					{
						for (int i = 0; i < this.changedValues.Length; i++)
						{
							if (differentValues = (this.changedValues[i] != value[i]))
							{
								break;
							}
						}
					}
					if (differentValues)
					{
						this.changedValues = value;
						this.formValuesHaveChanged = true;
					}
				}
				else
				{
					throw new ArgumentException("This property must be set to a double array containing exactly 4 values. " +
						"If you neet to reset this object use Reset() instead.");
				}
			}
		}

		/// <summary>
		/// True after an edit to the values or the name, until a successful write clears both
		/// flags.
		/// </summary>
		public bool IsChanged
		{
			get
			{
				return this.formValuesHaveChanged || this.nameHasChanged;
			}
		}

		public bool IsAcceptChanges
		{
			get
			{
				return this.acceptChanging;
			}
			set
			{
				this.acceptChanging = value;
			}
		}

		public double[] InitialValues
		{
			get
			{
				TestAndFailOnEmpty();
				return this.initialFormValues;
			}
		}

		#region Equals, ToString, GetHashCode

		/// <summary>
		/// Empty gives the prompt text; any other instance gives its name, or the unnamed word,
		/// followed by the private or public word in parentheses, with an unsaved viewport counting
		/// as private.
		/// </summary>
		public override string ToString()
		{
			if (this == Empty)
			{
				return ResourceF.enterNewCoordinates;
			}

			return new StringBuilder(this.viewportName == null || this.viewportName.Length == 0 ? ResourceF.unnamed : this.viewportName)
				.Append(" (")
				.Append(this.underlyingViewport == null || this.underlyingViewport.IsPrivate ? ResourceF.privateWord : ResourceF.publicWord)
				.Append(")")
				.ToString();
		}

		/// <summary>
		/// Hashes the string form of the stored viewport's ID, matching Equals; unsaved viewports
		/// all hash to -1.
		/// </summary>
		public override int GetHashCode()
		{
			int result = -1;
			if (this.SystemViewport != null)
			{
				result = SystemViewport.ID.ToString().GetHashCode();
			}
			return result;
		}

		/// <summary>
		/// Equal when the same instance, or when both have a stored viewport with the same ID; two
		/// distinct unsaved instances are never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result;

			if ((result = (this == obj)) == false)
			{
				ViewportInformation vpi;
				if ((result = (obj is ViewportInformation)) == true)
				{
					vpi = obj as ViewportInformation;
					if ((result = (this.underlyingViewport != null && vpi.underlyingViewport != null)) == true)
					{
						result = vpi.underlyingViewport.ID.Equals(this.underlyingViewport.ID);
					}
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Inserts a new stored viewport and returns it; the caller assigns the result, as Save
		/// does. Requires that no stored viewport exists yet and that values are pending, else
		/// IllegalStateException.
		/// </summary>
		public Doc.Viewport CreateInTopobase(Guid userId, Sys.Document document)
		{
			Doc.Viewport systemViewport;
			if (this.underlyingViewport == null)
			{
				if (this.changedValues != null)
				{
					bool polygonCreated = false;
					try
					{
						Polygon usePolygon = null;
						if (null != this.polygon)
						{
							usePolygon = this.polygon;
						}
						else
						{
							// No kept polygon, so a rectangle centered on the pending easting and
							// northing is used.
							usePolygon = ViewportInformation.BuildPolygonFromOrdinates(this.changedValues[0], this.changedValues[1], this.changedValues[2], this.changedValues[3], true);
						}
						polygonCreated = true;
						systemViewport = new Doc.Viewport(this.ViewportName, usePolygon, userId);
						document.TBConnection.Viewports.Add(systemViewport);
						try
						{
							systemViewport.Update();
						}
						catch (NullReferenceException)
						{
							// Update failing with a null reference is reported as the viewport not
							// being found.
							throw new Data.ViewportNotFoundException(this.ViewportName);
						}

						// After a successful write the pending values become the initial ones, and
						// nothing counts as changed.
						this.formValuesHaveChanged = false;
						this.nameHasChanged = false;
						this.initialFormValues = (double[])this.changedValues.Clone();
						this.changedValues = null;
					}
					catch (Autodesk.Map.IM.Exception.IMException e)
					{
						// An IMException before the polygon exists means the values cannot form
						// one; later ones are rethrown.
						if (!polygonCreated)
						{
							throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.InvalidPolygonException("The polygon for the viewport " + this.viewportName + " is invalid", e);
						}
						throw;
					}
				}
				else
				{
					throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.IllegalStateException("This is a new viewport but no values have been assigned to it yet. Unable to save into Topobase.");
				}
			}
			else
			{
				throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.IllegalStateException("The TbViewport " + this.SystemViewport.ID + " is already available in the Topobase and cannot be recreated");
			}
			return systemViewport;
		}

		/// <summary>
		/// Obsolete as an error, so compiled code cannot call it; it forwards to the Document
		/// overload.
		/// </summary>
		[Obsolete("Use overloaded method with Document parameter", true)]
		public Doc.Viewport CreateInTopobase(Guid userId, Sys.DocumentView docView)
		{
			return CreateInTopobase(userId, docView.Document);
		}

		/// <summary>
		/// Needs a non-null application whose user is an admin, else ArgumentNullException or
		/// UserNotAdminException. It saves first, which creates the stored viewport if it is
		/// missing, then marks it public and updates it.
		/// </summary>
		public void MakePublic(Application topobaseApplication, Sys.Document document, List<string> forbiddenViewportNames)
		{
			TestAndFailOnEmpty();
			if (topobaseApplication != null)
			{
				if (topobaseApplication.User.IsAdmin)
				{
					this.Save(topobaseApplication, document, forbiddenViewportNames);
					underlyingViewport.MakePublic();
					try
					{
						underlyingViewport.Update();
					}
					catch (NullReferenceException)
					{
						throw new Data.ViewportNotFoundException(this.ViewportName);
					}
					// Raised with the unchanged name; ToString now reports the public word.
					NameChangedHandler handler = this.nameChangedHandler;
					if (handler != null) handler(this, viewportName);
				}
				else
				{
					throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.UserNotAdminException("The user associated with the Topobase application is not an administrative user");
				}
			}
			else
			{
				throw new ArgumentNullException("topobaseApplication");
			}
		}

		/// <summary>
		/// Obsolete as an error; forwards to the Document overload.
		/// </summary>
		[Obsolete("Use overloaded method with Document parameter", true)]
		public void MakePublic(Application topobaseApplication, Sys.DocumentView docView, List<string> forbiddenViewportNames)
		{
			MakePublic(topobaseApplication, docView.Document, forbiddenViewportNames);
		}

		/// <summary>
		/// A new viewport gets a unique generated name if it has none and zero values if none were
		/// set, and is then created; NameChanged is raised only when a name was generated. An
		/// existing viewport is written only when it is private or the user is an admin, and only
		/// when form values changed, so a name change alone is not stored here; otherwise nothing
		/// happens.
		/// </summary>
		public void Save(Application topobaseApplication, Sys.Document document, List<string> forbiddenViewportNames, bool raiseNameChangedEvent)
		{
			TestAndFailOnEmpty();
			User user = topobaseApplication.User;
			if (this.underlyingViewport == null)
			{
				bool hasNoName;
				if (hasNoName = (this.viewportName == null || this.viewportName.Length == 0))
				{
					this.viewportName = ViewportInformation.CreateUniqueViewportName(topobaseApplication, forbiddenViewportNames);
					this.nameHasChanged = true;
				}
				if (this.formValuesHaveChanged == false)
				{
					// A viewport never given coordinates is stored as a zero-size rectangle at the
					// origin.
					this.changedValues = new double[4];
					this.formValuesHaveChanged = true;
				}
				// CreateInTopobase clears the flags and the pending values on success.
				this.underlyingViewport = this.CreateInTopobase(user.ID, document);
				this.underlyingViewport.Name = this.ViewportName;
				if (hasNoName)
				{
					NameChangedHandler handler = this.nameChangedHandler;
					if (handler != null) handler(this, this.viewportName);
				}
			}
			else if (this.underlyingViewport.IsPrivate || user.IsAdmin)
			{
				if (this.formValuesHaveChanged)
				{
					bool polygonCreated = false;
					try
					{
						Polygon usePolygon = null;
						if (null != this.polygon)
						{
							usePolygon = this.polygon;
						}
						else
						{
							usePolygon = ViewportInformation.BuildPolygonFromOrdinates(this.changedValues[0], this.changedValues[1], this.changedValues[2], this.changedValues[3], true);

						}
						polygonCreated = true;
						// The name is written together with the geometry in the same update.
						this.underlyingViewport.Geometry = usePolygon;
						this.underlyingViewport.Name = this.viewportName;
						try
						{
							this.underlyingViewport.Update();
						}
						catch (NullReferenceException)
						{
							throw new Data.ViewportNotFoundException(this.ViewportName);
						}
						this.nameHasChanged = false;
						this.formValuesHaveChanged = false;
						this.initialFormValues = (double[])this.changedValues.Clone();
						this.changedValues = null;
					}
					catch (Autodesk.Map.IM.Exception.IMException e)
					{
						if (!polygonCreated)
						{
							throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.InvalidPolygonException("The polygon for the viewport " + this.viewportName + " is invalid", e);
						}
						throw;
					}
				}
			}
		}


		/// <summary>
		/// Obsolete as an error; forwards to the Document overload.
		/// </summary>
		[Obsolete("Use overloaded method with Document parameter", true)]
		public void Save(Application topobaseApplication, Sys.DocumentView docView, List<string> forbiddenViewportNames, bool raiseNameChangedEvent)
		{
			Save(topobaseApplication, docView.Document, forbiddenViewportNames, raiseNameChangedEvent);
		}

		/// <summary>
		/// Forwards with the event flag set to false.
		/// </summary>
		public void Save(Application topobaseApplication, Sys.Document document, List<string> forbiddenNames)
		{
			Save(topobaseApplication, document, forbiddenNames, false);
		}

		/// <summary>
		/// Obsolete as an error; forwards to the DocumentView overload with the event flag set to
		/// false.
		/// </summary>
		[Obsolete("Use overloaded method with Document parameter", true)]
		public void Save(Application topobaseApplication, Sys.DocumentView docView, List<string> forbiddenNames)
		{
			Save(topobaseApplication, docView, forbiddenNames, false);
		}

		/// <summary>
		/// Resets the values contained in the property <see cref="ViewportInformation.FormValues"/> to null
		/// </summary>
		public void ResetFormValues()
		{
			TestAndFailOnEmpty();
			// The kept polygon is not cleared.
			this.changedValues = null;
			this.formValuesHaveChanged = false;
		}

		/// <summary>
		/// Reference check against the Empty sentinel.
		/// </summary>
		private void TestAndFailOnEmpty()
		{
			if (this == Empty)
			{
				throw new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions.IllegalStateException("Do not call this method/property using the EMPTY viewport");
			}
		}

		/// <summary>
		/// Rectangle around the geometry's bounds, built from the lower-left corner rather than
		/// from the center.
		/// </summary>
		public static Polygon BuildBoundingPolygonFromGeometry(Geometry geometry)
		{
			BoundingCube bounds = geometry.Bounds;
			return BuildPolygonFromOrdinates(bounds.MinX, bounds.MinY, bounds.Width, bounds.Height, false);

		}

		/// <summary>
		/// Closed five-point ring, counter-clockwise with Y up, starting and ending at the
		/// lower-left corner. With handleAsCenter the first two values are the center: center
		/// (10,20), width 4, height 2 gives (8,19), (12,19), (12,21), (8,21), (8,19).
		/// </summary>
		public static Polygon BuildPolygonFromOrdinates(double easting, double northing, double width, double height, bool handleAsCenter)
		{
			Polygon result = new Polygon();

			if (handleAsCenter)
			{
				easting = easting - (width / 2);
				northing = northing - (height / 2);
			}

			result.Add(new LinePoint(easting, northing));
			result.Add(new LinePoint(easting + width, northing));
			result.Add(new LinePoint(easting + width, northing + height));
			result.Add(new LinePoint(easting, northing + height));
			result.Add(new LinePoint(easting, northing));
			return result;
		}

		/// <summary>
		/// The user name, then the current short date and time in the current culture's format.
		/// </summary>
		public static string CreateNewViewportName(Application topobaseApplication)
		{
			return new StringBuilder(topobaseApplication.Username)
				.Append(" - ")
				.Append(DateTime.Now.ToShortDateString())
				.Append(", ")
				.Append(DateTime.Now.ToShortTimeString())
				.ToString();
		}

		/// <summary>
		/// Appends " (n)" until the name is not in forbiddenNames, replacing the previous suffix
		/// each time. If "base" and "base (1)" are both forbidden, the first pass appends " (1)",
		/// and the second removes it and appends " (2)". A null or empty list returns the base name
		/// unchanged.
		/// </summary>
		public static string CreateUniqueViewportName(Application topobaseApplication, IList<string> forbiddenNames)
		{
			string viewportName;
			StringBuilder uniqueViewportName = new StringBuilder(viewportName = ViewportInformation.CreateNewViewportName(topobaseApplication));
			if (forbiddenNames != null && forbiddenNames.Count > 0)
			{
				int count = 1;
				string appendix = String.Empty;
				while (forbiddenNames.Contains(uniqueViewportName.ToString()))
				{
					uniqueViewportName.Remove(viewportName.Length, appendix.Length);
					uniqueViewportName.Append(appendix = new StringBuilder(" (").Append(count++).Append(")").ToString());
				}
			}
			return uniqueViewportName.ToString();
		}
	}
}
