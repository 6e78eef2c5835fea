// Stand-in for the framework's error of a coordinate that a transformation cannot convert.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public class InvalidConversionException : CoordinateSystemException
    {
        public InvalidConversionException(string message) : base(message)
        {
        }

        public InvalidConversionException(string message, string sourceCsName, string targetCsName) : base(message)
        {
            SourceCsName = sourceCsName;
            TargetCsName = targetCsName;
        }

        public string SourceCsName { get; }

        public string TargetCsName { get; }
    }
}
