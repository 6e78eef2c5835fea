using Autodesk.MapGuide.Studio.Site;

namespace Autodesk.Gis.Publish.UI
{
    /// <summary>
    /// Pairs a newly created resource with the full name it had before creation; both values are
    /// fixed at construction.
    /// </summary>
    public class ResourceInfoEventArgs
    {
        private ResourceInfo resourceInfo;
        private string originalFullName;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfoEventArgs"/> class.
        /// </summary>
        /// <param name="resourceInfo">The resource info.</param>
        /// <param name="originalFullName">The original name.</param>
        public ResourceInfoEventArgs(ResourceInfo resourceInfo, string originalFullName)
        {
            // Arguments are stored as given, so either one may be null.
            this.resourceInfo = resourceInfo;
            this.originalFullName = originalFullName;
        }

        /// <summary>
        /// Gets the resource info.
        /// </summary>
        /// <value>The resource info.</value>
        public ResourceInfo ResourceInfo
        {
            get
            {
                return this.resourceInfo;
            }
        }

        /// <summary>
        /// Gets the full name of the original.
        /// </summary>
        /// <value>The name of the original.</value>
        public string OriginalFullName
        {
            get
            {
                return this.originalFullName;
            }
        }
    }
}
