// Stand-in for the framework's error of a coordinate system conversion that did not validate.
namespace Autodesk.Map.IM.Map
{
    public class CsValidationStateException : MapException
    {
        public CsValidationStateException()
            : base("The coordinate system conversion is not validated.")
        {
        }
    }
}
