using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Indicates that the Autodesk .NET interface used to access the PLT Custom Objects
	/// could not find the main viewport within the plot layout, that has just been used
	/// for plotting.
	/// </summary>
	
	/// <remarks>
	///   As this error occurs on an internal point of view only, it is assumed that
	///   either Autodesk AutoCAD or Autodesk OPTIMA have been corrupted. Thus it is
	///   recommended that the user reinstall the usable TopoBase version and that
	///   Autodesk TopoBase will check the system during the installation process - wrong
	///   versions of the TopoBase AutoCAD Application files shall be overwritten
	///   automatically in a silent manner.
	/// </remarks>
	 
	[Obsolete("Don't use - will be removed in TB2012",true)]
	public class PlotMainViewportNotFoundException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotMainViewportNotFoundException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// <p> Very unlikely for the end user, but for the application developer it can be
		///   significant - in this case it would tell to developer which application object
		///   (such as a plot, plot template or plot profile) was in use when the error has
		///   ocurred...</p></param>
		public PlotMainViewportNotFoundException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotMainViewportNotFoundException.
		/// </summary>
		public PlotMainViewportNotFoundException()
		{
		}
	}
}
