namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   How a block reference that a plot inserted is read later; stored in the reference's extended data.
	/// </summary>
	public enum PltBlockReferenceType
	{
		/// <summary>An unscaled, unrotated insert of a map's drawing at the origin.</summary>
		DimDXFView = 1,
		/// <summary>A scaled, rotated and clipped insert of a map's drawing that previews the map.</summary>
		PreviewMap = 2
	}
}
