using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Options of the plot renderer; combinable. The two lowest bits choose how several display model maps
	///   are drawn: exactly one of them is kept set by the renderer.
	/// </summary>
	[Flags]
	public enum RenderingModeOptions
	{
		/// <summary>Display model maps the drawing can show as maps are drawn as maps, the others as blocks.</summary>
		MultiDmMapAutoHandling = 1,
		/// <summary>Each display model map is drawn as maps layer by layer.</summary>
		MultiDmMapsPerLayer = 2,
		/// <summary>Renders into the drawing attached to the renderer instead of a new one.</summary>
		ReuseDrawing = 4,
		/// <summary>Maps are drawn into model space.</summary>
		RenderInModelSpace = 8,
		/// <summary>Adds a block preview of each map to model space.</summary>
		AppendMapPreview = 16,
		/// <summary>Turns the drawing's view and coordinate system by the plot rotation.</summary>
		ApplyDrawingRotation = 32,
		/// <summary>Puts a background hatch behind each viewport of the layout.</summary>
		CreateViewportBackground = 64,
		/// <summary>A map whose display model is not loaded gets a map of its own, left empty.</summary>
		EmptyMapIfMatchFails = 128,
		/// <summary>Only the features under the plot's cover are shown.</summary>
		ShowCoverLayersOnly = 256,
		/// <summary>The cover map's layers join the plot's own display model; layers are not frozen.</summary>
		KeepLayers = 512,
		/// <summary>The plot drawing stays attached to the host connector after rendering.</summary>
		KeepPlotDrawingAttached = 1024,
		Default = MultiDmMapAutoHandling
	}
}
