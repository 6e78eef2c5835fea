// Stand-in for the framework's converter error.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.GeometryConverter.API
{
    public class ConversionException : IndustryModelException
    {
        public ConversionException(string message) : base(message)
        {
        }
    }
}
