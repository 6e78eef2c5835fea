// Stand-in for the framework's error of a viewport that is no longer in its document.
namespace Autodesk.Map.IM.Data
{
    public class ViewportNotFoundException : Exception.IndustryModelException
    {
        public ViewportNotFoundException(string viewportName)
            : base("The viewport '" + viewportName + "' was not found.")
        {
        }
    }
}
