// Stand-in for the framework's error raised when the plot library has more than one root group.
namespace Autodesk.Map.IM.Plot.Data
{
    public class LibraryItemRootDuplicateException : System.Exception
    {
        public LibraryItemRootDuplicateException()
            : base("The plot library is damaged: the plot library has more than one root group.")
        {
        }
    }
}
