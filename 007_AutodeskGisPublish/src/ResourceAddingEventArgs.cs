using System;

namespace Autodesk.Gis.Publish
{
    /// <summary> Provides data for the ResourceIdAdding events. </summary>
    public class ResourceAddingEventArgs : HandlableEventArgs
    {
        private string mRIdWithouSuffix;
        private string mContent;
        private PublishLog mLog;
        private string mResourceType;
        private string mCancelReason;

        /// <summary>  Initializes a new instance of the ResourceAddingEventArgs class. </summary>
        /// <param name="log"> Represents publish log, such as how many errors or warnings are there.</param>
        /// <param name="resourceIdWithoutSuffix"> Represents ResourceId without suffix.</param>
        /// <param name="resourceType"> Represents resource type.</param>
        public ResourceAddingEventArgs(PublishLog log, string resourceIdWithoutSuffix, string resourceType, string content)
        {
            // Every argument is required. An empty string is rejected with ArgumentNullException,
            // the same as null.
            if (null == log)
            {
                throw new ArgumentNullException("log");
            }
            if (string.IsNullOrEmpty(resourceIdWithoutSuffix))
            {
                throw new ArgumentNullException("resourceIdWithoutSuffix");
            }
            if (string.IsNullOrEmpty(resourceType))
            {
                throw new ArgumentNullException("resourceType");
            }
            if (string.IsNullOrEmpty(content))
            {
                throw new ArgumentNullException("content");
            }

            ResourceIdWithoutSuffix = resourceIdWithoutSuffix;
            mLog = log;
            mResourceType = resourceType;
            // Content goes through its public setter, but a handler can later set it to null or an
            // empty string, since the setter does no check.
            Content = content;
        }

        /// <summary>  Gets or sets resource id without suffix. </summary>
        public string ResourceIdWithoutSuffix
        {
            get { return mRIdWithouSuffix; }
            set { mRIdWithouSuffix = value; }
        }

        /// <summary>  Gets or sets resource content, e.g. featuresource or layer etc.. </summary>
        public string Content
        {
            get { return mContent; }
            set { mContent = value; }
        }

        /// <summary>  Gets the publish log. </summary>
        public PublishLog Log
        {
            get { return mLog; }
        }

        /// <summary>  Gets the resource type. </summary>
        public string ResourceType
        {
            get { return mResourceType; }
        }

        public string CancelReason
        {
            get { return mCancelReason; }
        }

        /// <summary>
        /// Cancel adding specified resource.
        /// </summary>
        /// <param name="reason">Reason that the adding is canceled. It's log message.</param>
        public void CancelAdding(string reason)
        {
            // Cancel is the flag from HandlableEventArgs. The reason is only stored here, and a
            // null reason is allowed.
            Cancel = true;
            mCancelReason = reason;
        }   //  CancelAdding()
    }
}
