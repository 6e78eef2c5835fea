// Stand-in for the framework's login error: the password does not fit the user.
namespace Autodesk.Map.IM.Exception
{
    public class InvalidPasswordException : IndustryModelException
    {
        public InvalidPasswordException(string message) : base(message)
        {
        }
    }
}
