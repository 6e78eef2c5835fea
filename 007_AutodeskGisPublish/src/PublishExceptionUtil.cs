using System.Net;

namespace Autodesk.Gis.Publish
{
    internal static class PublishExceptionUtil
    {
        /// <summary>
        /// A failure the site answered gives the site's status text and code, for example "Unauthorized (401)";
        /// a failure with no answer gives false.
        /// </summary>
        public static bool TryGetMessageForWebException(WebException e, out string message)
        {
            HttpWebResponse response = e.Response as HttpWebResponse;
            message = null == response ? null : string.Format("{0} ({1})", response.StatusDescription, (int)response.StatusCode);
            return null != message;
        }
    }
}
