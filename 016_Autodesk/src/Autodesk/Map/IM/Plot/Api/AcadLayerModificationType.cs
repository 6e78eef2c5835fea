namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   The kind of access to a drawing layer that failed.
	/// </summary>
	public enum AcadLayerModificationType
	{
		Retrieval
	}
}
