using System;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Signals that the SRID specified can not be found within TopoBase space.
	/// </summary>
	/// 
	/// <remarks>
	///   Project developers may encounter this exception when using the TB CS02 Engine's
	///   grid source via the API. A valid SRID which only an unmanaged CS (to be able to
	///   process the reference grid in the file system) can not succeed in specifying a
	///   CS with a SRID which is unknown within the TopoBase space.
	/// </remarks>
	
	public class UnknownSridException : PlotDataInvalidException
	{
		/// <summary>
		///   Stores the unknown SRID. 
		/// </summary>
		private Int64 unknownSrid;

		/// <summary>
		///   Creates a new instance of UnknownSridException.
		/// </summary>
		/// 
		/// <param name="unknownSrid">
		///   The unknown SRID that caused this error
		/// </param>
		public UnknownSridException( Int64 unknownSrid )
			: base( String.Format( "The SRID {0} is not known by Topobase" ,
			                       unknownSrid ) )
		{
			// The same value is already formatted into the base message; this field keeps it as a
			// number for callers.
			this.unknownSrid = unknownSrid;
		}
		
		/// <summary>
		///   Gets the SRID ID which could not be found.
		/// </summary>
		public Int64 UnknownSrid
		{
			// There is no parameterless constructor, so this always holds the value passed in.
			get { return unknownSrid; }
		}
	}
}
