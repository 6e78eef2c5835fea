/*
 * Root exception for this converter, derived from the industry model exception; both constructors
 * only pass the message on.
 */
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Exceptions
{
	public class GmlGeometryConverterException : IndustryModelException
	{
		public GmlGeometryConverterException()
		{
		}

		public GmlGeometryConverterException( string message ) : base( message )
		{
		}
	}
}
