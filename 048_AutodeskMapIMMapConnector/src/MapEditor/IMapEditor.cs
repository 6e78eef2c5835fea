#region

using System;
using JetBrains.Annotations;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.Map.PromptResults;
using static Autodesk.Map.IM.Map.MeasuringUnitOptions;

#endregion

namespace Autodesk.Map.IM.MapConnector.MapEditor
	{
	/// <summary>
	/// The drawing-editor prompts used by map tools. Implementations own resources and must be
	/// disposed.
	/// </summary>
	public interface IMapEditor : IDisposable
		{
		/// <summary>
		/// Get a point from the editor
		/// </summary>
		MapEditorPointResult GetPoint(string message);

		/// <summary>
		/// Get a point from the editor with a base point for dynamic drawing
		/// </summary>
		MapEditorPointResult GetPoint(string message, Point3d basePoint);

		/// <summary>
		/// Get a point from the editor with a base point for dynamic drawing
		/// and with keywords
		/// </summary>
		MapEditorPointResult GetPoint(string messageAndKeywords, string globalKeywords, Point3d basePoint);

		/// <summary>
		/// Get a corner with a fixed base point
		/// </summary>
		MapEditorPointResult GetCorner(string message,Point3d basePoint);

		/// <summary>
		/// Get a distance from the base point. No prompt options are displayed
		/// </summary>
		MapEditorDoubleResult GetDistance(string message, Point3d basePoint);

		/// <summary>
		/// Get a distance from the base point with a default distance. No prompt options are displayed
		/// </summary>
		MapEditorDoubleResult GetDistance(string message, Point3d basePoint, double? defaultValue);

		/// <summary>
		/// Get a double from the editor. No prompt options are displayed
		/// </summary>
		PromptDoubleResult GetDouble(string message);

		/// <summary>
		/// Get a double from the editor with a default value. No prompt options are displayed
		/// </summary>
		PromptDoubleResult GetDouble(string message, double? defaultValue);

		/// <summary>
		/// Get an angle from the editor with a base point, a default value and without prompt options
		/// </summary>
		PromptDoubleResult GetAngle(string message, Point3d basePoint, MeasuringUnitDoubleOption defaultValue);

		/// <summary>
		/// Get a keyword pressed by the user
		/// </summary>
		/// <returns>The keyboard output, a clicked point or double from the editor</returns>
        [NotNull]
		PromptResult GetKeywords([NotNull] MapPromptKeywordOptions options);

		/// <summary>
		/// Show a highlighted line in the editor immediately
		/// </summary>
		void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted);

		/// <summary>
		/// Set a view in the view port. The view is immediately visible in the editor
		/// </summary>
		void SetCurrentView(double minEasting, double minNorthing, double maxEasting, double maxNorthing);

		/// <summary>
		/// Pans the view port to the given center. The meaning of the returned flag is up to the
		/// implementation.
		/// </summary>
		bool MoveCurrentView(double centerX, double centerY);

		/// <summary>
		/// Get the current view of the view port
		/// </summary>
		/// <returns>False if no drawing was open or could be determined</returns>
		bool GetCurrentView(out double minEasting, out double minNorthing,
			out double maxEasting, out double maxNorthing);

		/// <summary>
		/// Regen the current drawing
		/// </summary>
		void Regen();

		/// <summary>
		/// Write a custom message directly to the command editor
		/// Useful to give instant user hints or show custom information
		/// </summary>
		void WriteMessage(string message);

		/// <summary>
		/// Start a new line without showing a message
		/// </summary>
		void WriteNewLine();

		/// <summary>
		/// Clear all selected items
		/// </summary>
		void ClearSelection();
		}
	}
