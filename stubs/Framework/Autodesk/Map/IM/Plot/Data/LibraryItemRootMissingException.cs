// Stand-in for the framework's error raised when the plot library has no root group.
namespace Autodesk.Map.IM.Plot.Data
{
    public class LibraryItemRootMissingException : System.Exception
    {
        public LibraryItemRootMissingException()
            : base("The plot library is damaged: the plot library has no root group.")
        {
        }
    }
}
