// Stand-in for the framework's login error: the user name is not known.
namespace Autodesk.Map.IM.Exception
{
    public class InvalidUsernameException : IndustryModelException
    {
        public InvalidUsernameException(string message) : base(message)
        {
        }
    }
}
