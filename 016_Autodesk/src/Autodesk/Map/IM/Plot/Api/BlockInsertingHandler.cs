namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Inspects (and may change) a drawing read from a file before it is inserted as a block; returning
	///   false stops the insertion.
	/// </summary>
	public delegate bool BlockInsertingHandler( Autodesk.AutoCAD.DatabaseServices.Database sourceDatabase );
}
