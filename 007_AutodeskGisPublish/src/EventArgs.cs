/*
 * Defines event-argument types for publishing. Progress and completion arguments each carry a
 * read-only PublishLog, and progress also carries a percentage for the current file. The two
 * querying arguments derive from HandlableEventArgs and expose settable members (Password; major,
 * minor and revision versions) that whoever receives the event can fill in for the raiser to read
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Autodesk.Gis.Publish
{
    public class PublishProgressEventArgs : EventArgs
    {
        private int mPercentInCurrentFile;
        private PublishLog mLog;

        /// <summary>
        /// The percentage is stored as given, with no range check, so values outside 0–100 pass
        /// through unchanged.
        /// </summary>
        public PublishProgressEventArgs(int percentInCurrentFile, PublishLog log)
        {
            mPercentInCurrentFile = percentInCurrentFile;
            mLog = log;
        }

        public int PercentInCurrentFile
        {
            get { return mPercentInCurrentFile; }
        }

        public PublishLog Log
        {
            get { return mLog; }
        }
    }

    public class PublishCompleteEventArgs : EventArgs
    {
        private PublishLog mLog;

        public PublishCompleteEventArgs(PublishLog log)
        {
            mLog = log;
        }

        public PublishLog Log
        {
            get { return mLog; }
        }
    }

    public class PasswordQueryingEventArgs : HandlableEventArgs
    {
        private string mResourceId;
        private string mProviderName;
        private Dictionary<string, string> mParameters;
        private string mPassword;

        /// <summary>
        /// The parameters are copied entry by entry into a new dictionary, so later edits to the
        /// caller's dictionary do not show here. A null parameters argument throws
        /// NullReferenceException at GetEnumerator.
        /// </summary>
        public PasswordQueryingEventArgs(string resId, string providerName, IDictionary<string, string> parameters)
        {
            mResourceId = resId;
            mProviderName = providerName;
            mParameters = new Dictionary<string, string>();
            using (IEnumerator<KeyValuePair<string, string>> enumerator = parameters.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, string> pair = enumerator.Current;
                    mParameters[pair.Key] = pair.Value;
                }
            }
        }

        public string ResourceId
        {
            get
            {
                return mResourceId;
            }
        }

        public string ProviderName
        {
            get
            {
                return mProviderName;
            }
        }

        /// <summary>
        /// Returns the internal copy itself, so changes made through this property alter the
        /// arguments' own dictionary.
        /// </summary>
        public IDictionary<string, string> Parameters
        {
            get
            {
                return mParameters;
            }
        }

        /// <summary>
        /// Stays null until a receiver assigns it.
        /// </summary>
        public string Password
        {
            get
            {
                return mPassword;
            }
            set
            {
                mPassword = value;
            }
        }
    }

    public class MDFVersionQueryingEventArgs : HandlableEventArgs
    {
        /// <summary>
        /// All three version numbers start at zero and stay there unless a receiver sets them.
        /// </summary>
        private int mMajor;
        private int mMinor;
        private int mRevision;

        public MDFVersionQueryingEventArgs()
            : base()
        {
        }

        public int MajorVersion
        {
            get { return mMajor; }
            set { mMajor = value; }
        }

        public int MinorVersion
        {
            get { return mMinor; }
            set { mMinor = value; }
        }

        public int RevisionVersion
        {
            get { return mRevision; }
            set { mRevision = value; }
        }
    }
}
