using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that a layer of the drawing could not be read or changed.
	/// </summary>
	public class AutoCadLayerAccessException : PlotProcessException
	{
		public AutoCadLayerAccessException( string layerName, AcadLayerModificationType modificationType )
			: base( String.Format( "The drawing layer '{0}' could not be accessed ({1}).", layerName, modificationType ) )
		{
		}
	}
}
