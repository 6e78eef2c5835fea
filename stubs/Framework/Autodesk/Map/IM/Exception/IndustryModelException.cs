// Stand-in for the framework's base exception: every framework error derives from it.
namespace Autodesk.Map.IM.Exception
{
    public class IndustryModelException : System.Exception
    {
        public IndustryModelException()
        {
        }

        public IndustryModelException(string message) : base(message)
        {
        }
    }
}
