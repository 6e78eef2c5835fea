/*
 * Signals GML that parses but breaks a geometric rule, such as an unclosed ring, using a fixed
 * resource message.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Properties;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Exceptions
{
    class GmlGeometryNotValidException : GmlGeometryConverterException
    {
        public GmlGeometryNotValidException()
            : base(Resources.errorGmlGeometryNotValid)
        {
        }
    }
}
