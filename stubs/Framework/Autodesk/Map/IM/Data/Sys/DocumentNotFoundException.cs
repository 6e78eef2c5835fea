// Stand-in for the framework's error of a workspace document that is not registered in the system connection.
namespace Autodesk.Map.IM.Data.Sys
{
    public class DocumentNotFoundException : Exception.IndustryModelException
    {
        public DocumentNotFoundException(string documentName)
            : base("The document '" + documentName + "' is not registered.")
        {
        }
    }
}
