// Stand-in for the map platform's expression editor check result: state, message and error position.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class ValidateDetails
    {
        public ValidateReturnType State { get; set; }

        public string Message { get; set; }

        public int ErrorPosition { get; set; }
    }
}
