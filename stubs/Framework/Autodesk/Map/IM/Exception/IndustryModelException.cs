// Stand-in for the framework's base exception: every framework error derives from it.
using System.Globalization;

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

        public IndustryModelException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The message is a resource text; the parameters fill its placeholders.</summary>
        public IndustryModelException(string message, params string[] parameters) : base(Format(message, parameters))
        {
        }

        public IndustryModelException(string message, System.Exception innerException, params string[] parameters)
            : base(Format(message, parameters), innerException)
        {
        }

        /// <summary>The answer this kind of exception always gets, whatever the user would choose; null when the user chooses.</summary>
        protected virtual Response? FixedResponse
        {
            get { return null; }
        }

        internal Response? GetFixedResponse()
        {
            return FixedResponse;
        }

        private static string Format(string message, string[] parameters)
        {
            if (message == null || parameters == null || parameters.Length == 0)
            {
                return message;
            }

            return string.Format(CultureInfo.CurrentCulture, message, parameters);
        }
    }
}
