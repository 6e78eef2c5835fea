using System.Collections.Generic;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    /// <summary> Provides data for the FeatureSourceIdAdding event. </summary>
    public class FeatureSourceAddingEventArgs : ResourceAddingEventArgs
    {
        private string mConfigurationXML;
        private List<string> mDataFiles;

        /// <summary>  Initializes a new instance of the FeatureSourceAddingEventArgs class. </summary>
        /// <param name="log"> Represents publish log, such as how many errors or warnings are there.</param>
        /// <param name="resourceIdWithoutSuffix"> Represents ResourceId without suffix.</param>
        /// <param name="content"> Represent featuresource content.</param>
        public FeatureSourceAddingEventArgs(PublishLog log, string resourceIdWithoutSuffix, string content, string configurationXML, IEnumerable<string>dataFiles)
            :base(log, resourceIdWithoutSuffix, "FeatureSource", content)
        {
            ConfigurationXML = configurationXML;
            // The data files are copied, so the caller's collection is not shared. A null
            // dataFiles throws ArgumentNullException.
            mDataFiles = new List<string>(dataFiles);
        }

        /// <summary>  Gets or sets configurationXML. </summary>
        public string ConfigurationXML
        {
            get { return mConfigurationXML; }
            set { mConfigurationXML = value; }
        }

        /// <summary>  Gets the data files. </summary>
        public IList<string> DataFiles
        {
            // The list that is returned can be changed, so handlers may add or remove data files.
            get { return mDataFiles; }
        }
    }
}
