using System.Text;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot- or plot template DM map place holders are configured to
	///   use a different coordinate system than the base is using.
	/// </summary>
	public class DMMapCsConfigurationException : PlotProcessException
	{
		 
		/// <summary>
		///   Associated map
		/// </summary>
		private string dmMapName;
		 
		/// <summary>
		///   The coordinate system code currently used by the DM map.
		/// </summary>
		private string currentCsCode;
		/// <summary>
		///   The coordinate system code expected as the DM map has to be aligned to the plot
		///   or the plot template's coordinate system.
		/// </summary>
		private string expectedCsCode;
 		
		/// <summary>
		///   Intialize the instance of the exception with the needed information about what
		///   map is in conflict and what the coordinate systems are that cause the
		///   conflict.
		/// </summary>
		/// 
		/// <param name="dmMapName">
		///   The name of the DM map.
		/// </param>
		/// 
		/// <param name="currentCsCode">
		///   The coordinate system code currently used by the DM map.
		/// </param>
		/// 
		/// <param name="expectedCsCode">
		///   The coordinate sysdtem code expected as the DM map has to be aligned to the
		///   plot or the plot template's coordinate system.
		/// </param>
		public DMMapCsConfigurationException( string dmMapName ,
		                                      string currentCsCode ,
		                                      string expectedCsCode )
		{
			string dmMapName2;
			if( string.IsNullOrEmpty( dmMapName ) )
			{
				
				// A missing map name is replaced by the localized "unknown map" text, so DmMapName
				// is never null or empty.
				dmMapName2 = PltResources.Instance.GetString( "string_UnknownMap" );
			}
			else
			{
				dmMapName2 = dmMapName;
			}
			this.dmMapName = dmMapName2;
			string currentCsCode2;
			if( string.IsNullOrEmpty( currentCsCode ) )
			{
				// Null is turned into empty so CurrentCsCode never returns null; an empty value
				// means "not known".
				currentCsCode2 = string.Empty;
			}
			else
			{
				currentCsCode2 = currentCsCode;
			}
			this.currentCsCode = currentCsCode2;
			string expectedCsCode2;
			if( string.IsNullOrEmpty( expectedCsCode ) )
			{
				// Null is turned into empty so ExpectedCsCode never returns null.
				expectedCsCode2 = string.Empty;
			}
			else
			{
				expectedCsCode2 = expectedCsCode;
			}
			this.expectedCsCode = expectedCsCode2;
		}
		

		/// <summary>
		///   Name of the DM map that causes the exception.
		/// </summary>
		public string DmMapName
		{
			get { return dmMapName; }
		}

		
		/// <summary>
		///   The coordinate system code currently used by the DM map.
		/// </summary>
		
		public string CurrentCsCode
		{
			get { return currentCsCode; }
		}
		
		/// <summary>
		///   The coordinate system code expected as the corresponding plot has to be
		///   aligned to the plot's (plot template's) base or if aligned to a coordinate
		///   system which is registered via IMapCsConfigFacade this is the expected
		///   coordinate system.
		/// </summary>
		public string ExpectedCsCode
		{
			get { return expectedCsCode; }
		}
	}
}
