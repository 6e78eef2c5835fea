/*
 * Reports a GML geometry or segment kind the converter cannot handle by putting its name into the
 * resource message. The second constructor adds a detail text after a space.
 */
using System;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Exceptions
{
	internal class GmlGeometryNotSupportedException : GmlGeometryConverterException
	{
		public GmlGeometryNotSupportedException(string gmlGeometryType)
			: base(String.Format(Properties.Resources.errorGmlGeometryNotSupported, gmlGeometryType) )
		{
		}

        public GmlGeometryNotSupportedException(string gmlGeometryType, string detailedMessage)
            : base(String.Format(Properties.Resources.errorGmlGeometryNotSupported, gmlGeometryType) + " " + detailedMessage)
        {
        }
	}
}
