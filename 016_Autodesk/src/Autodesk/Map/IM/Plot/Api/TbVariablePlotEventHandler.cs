namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Handles the event raised before the title block variables of a plot are written.
	/// </summary>
	public delegate void TbVariablePlotEventHandler( object sender, TbVariablePlotEventArgs e );
}
