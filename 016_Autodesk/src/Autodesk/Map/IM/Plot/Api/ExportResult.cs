namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   The outcome of exporting a drawing's map to a drawing file.
	/// </summary>
	public enum ExportResult
	{
		/// <summary>The file was written with the map's entities.</summary>
		Exported,
		/// <summary>The file was written, but the map showed nothing to export.</summary>
		NothingExported
	}
}
