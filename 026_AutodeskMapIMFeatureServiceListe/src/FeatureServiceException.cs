namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// A feature edit that the listener refuses: the message tells the user why.
    /// </summary>
    public class FeatureServiceException : System.Exception
    {
        public FeatureServiceException(string message)
            : base(message)
        {
        }
    }
}
