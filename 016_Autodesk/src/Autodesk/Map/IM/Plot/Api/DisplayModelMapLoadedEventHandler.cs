namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Handles the event raised when the display model map of a map place holder was loaded.
	/// </summary>
	public delegate void DisplayModelMapLoadedEventHandler( object sender, DisplayModelMapLoadedEventArgs e );
}
