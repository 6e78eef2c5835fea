// Stand-in for the framework's exception of a status form: its background job failed.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class StatusFormException : System.Exception
    {
        public StatusFormException(System.Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
