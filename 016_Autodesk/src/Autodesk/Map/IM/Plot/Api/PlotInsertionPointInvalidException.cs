using System.Linq;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the insertion point which has to be stored in the plot is not set
	///   or invalid.
	/// </summary>
	/// 
	/// <remarks>
	///   Historical note: Topobase 7.2 (and earlier releases) did allow plot configurations
	///   with a null insertion point, Topobase 8.0 and never releases are additional about
	///   to check that this value must not be null. Directly after the insertion point of
	///   the plot is changed within the Topobase implementation only a null check is
	///   performed and this class thrown if the insertion point is currently null. This
	///   prevents for instance the Topobase implementation from storing invalid data into
	///   the database that can only be corrected manually later. Nevertheless, this
	///   additional check may have the disadvantage that code which changes the
	///   ViewportScaleInfo without activated events04 events holds considerable risk that
	///   the null check inside would cause the EventS04 events to hit and thus incomplete
	///   flow which would have been completele before. Normally, this exception should
	///   only appear when developers implement (non test) code which changes the insertion
	///   point to an invalid value (e.g. using IPlotConfiguration.InsertionPoint directly,
	///   instead of using ia ViewportScaleInfo as ded above). Again this can be prevented
	///   by activating events04 events or always using the ScaleManagement instead of
	///   IPlotConfiguration.InsertionPoint directly.
	/// </remarks>
	
	public class PlotInsertionPointInvalidException : PlotDataInvalidException
	{
		
		/// <summary>
		///   Creates an instance of PlotInsertionPointInvalidException
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotInsertionPointInvalidException( string message )
			: base( message )
		{
		}

		/// <summary>
		///   Creates an instance of PlotInsertionPointInvalidException.
		/// </summary>
		public PlotInsertionPointInvalidException()
		{
		}
	}
}
