/*
 * Holds the publish settings and keeps them in sync with XML: the five flags are read from and
 * written to attributes, and the per-drawing settings go to a DWGConfigurationCollection child.
 * LoadConfiguration and SerializeTo are the two directions of that round trip. ApplyFrom rebuilds
 * this object from another one, and IsEquivalent compares the two. Every property setter raises
 * the inherited InvokePropertyChanged notification. Assigning Connection also recomputes
 * IsFdoOnly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Autodesk.MapGuide.Studio.Site;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    public class PublishConfiguration : PublishConfigurationItem
    {
        /// <summary>
        /// Written as the Version attribute on save, and the highest version LoadConfiguration
        /// accepts.
        /// </summary>
        private static int VERSION = 2;

        private bool mIsVisualPreferred = false;
        /// <summary>
        /// Starts false, but LoadConfiguration sets it to true when the attribute is absent.
        /// </summary>
        private bool mIsMapDefinitionCombined = false;
        private bool mIsMapPreviewed = true;
        private bool mIsFdoOnly = false;
        private SiteConnection mSiteConnection;

        /// <summary>
        /// Neither this nor mIsFdoOnly is written by SerializeTo or read by LoadConfiguration, yet
        /// both take part in IsEquivalent.
        /// </summary>
        private string mDestinationFolder = null;
        private bool mIsExistingResourceOverriden = true;
        private bool mNoFDOSourceCopy = false;
        private ObservableCollection<DWGPublishConfiguration> mDWGConfigurationCollection = null;

        /// <summary>
        /// Load all properies from the xml element.
        /// Return non-empty list if any CAD files are missing.
        /// </summary>
        /// <param name="element"></param>
        public IList<string> LoadConfiguration(XmlElement element)
        {
            // A missing or empty Version attribute is treated as the current version, 2.
            string strVersion = element.GetAttribute("Version");
            int verVal = PublishConfiguration.VERSION;
            if (!string.IsNullOrEmpty(strVersion))
            {
                verVal = XmlUtil.GetInt(strVersion);
                // A file from a newer version is rejected with FormatException; older versions
                // load.
                if (verVal > PublishConfiguration.VERSION)
                {
                    throw new FormatException(string.Format(Resources.PublishItem_BigVersion, verVal, PublishConfiguration.VERSION));
                }                
            }

            // Only valid within version 2
            if (verVal > 1)
            {
                // Only read from version 2 on. For a version 1 element the property keeps whatever
                // value it already had.
                string strNoFDOSourceCopy = element.GetAttribute("NoFDOSourceCopy");
                NoFDOSourceCopy = string.IsNullOrEmpty(strNoFDOSourceCopy) ? false : XmlUtil.GetBoolean(strNoFDOSourceCopy);
            }

            string strIsVP = element.GetAttribute("IsVisualPreferred");
            // Missing attributes fall back to false for IsVisualPreferred and to true for the
            // other three flags.
            IsVisualPreferred = string.IsNullOrEmpty(strIsVP) ? false : XmlUtil.GetBoolean(strIsVP);
            string strIsMDC = element.GetAttribute("IsMapDefinitionCombined");
            IsMapDefinitionCombined = string.IsNullOrEmpty(strIsMDC) ? true : XmlUtil.GetBoolean(strIsMDC);

            string strIsMP = element.GetAttribute("IsMapPreviewed");
            IsMapPreviewed = string.IsNullOrEmpty(strIsMP) ? true : XmlUtil.GetBoolean(strIsMP);

            string strIsRO = element.GetAttribute("IsExistingResourceOverriden");
            IsExistingResourceOverriden = string.IsNullOrEmpty(strIsRO) ? true : XmlUtil.GetBoolean(strIsRO);

            List<string> missedFiles = new List<string>();

            // GetElementsByTagName searches all descendants, and only the first match is used.
            XmlNodeList dwgConfigCollectionNodeList = element.GetElementsByTagName("DWGConfigurationCollection");
            if (dwgConfigCollectionNodeList != null && dwgConfigCollectionNodeList.Count != 0)
            {
                XmlElement dwgConfigCollectionNode = (XmlElement)dwgConfigCollectionNodeList[0];
                XmlNodeList dwgConfigNodeList = dwgConfigCollectionNode.GetElementsByTagName("DWGConfiguration");
                ObservableCollection<DWGPublishConfiguration> collection = new ObservableCollection<DWGPublishConfiguration>();
                // Each entry whose drawing is missing makes the DWGPublishConfiguration
                // constructor throw FileNotFoundException; the file name is recorded and the entry
                // skipped, while other exceptions propagate. For example, three entries with one
                // missing file give a collection of two and a returned list of one.
                foreach (XmlElement configProfileNode in dwgConfigNodeList)
                {
                    try
                    {
                        collection.Add(new DWGPublishConfiguration(configProfileNode));
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        missedFiles.Add(ex.FileName);
                    }
                }
                // The collection is replaced only when the child element exists; otherwise the
                // current collection is left as it was.
                DWGConfigurationCollection = collection;
            }

            return missedFiles;
        }

        /// <summary>
        /// Returns the DWGPublishConfiguration with the specified path. Return null if not found.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DWGPublishConfiguration GetDWGConfigurationWithFileName(string fileName)
        {
            // Reads the field rather than the property, so a lookup never creates an empty
            // collection as a side effect.
            if (null == mDWGConfigurationCollection)
                return null;

            foreach (DWGPublishConfiguration config in mDWGConfigurationCollection)
            {
                // The comparison is case-sensitive, and the first match wins, so later entries
                // with the same path are never returned.
                if (string.Equals(fileName, config.FileName, StringComparison.InvariantCulture))
                    return config;
            }

            return null;
        }

        public void SerializeTo(XmlElement element)
        {
            //Version
            element.SetAttribute("Version", XmlUtil.GetString(PublishConfiguration.VERSION));
            // IsFdoOnly, DestinationFolder and Connection are not written.
            element.SetAttribute("IsVisualPreferred", XmlUtil.GetString(mIsVisualPreferred));
            element.SetAttribute("IsMapDefinitionCombined", XmlUtil.GetString(mIsMapDefinitionCombined));
            element.SetAttribute("IsMapPreviewed", XmlUtil.GetString(mIsMapPreviewed));
            element.SetAttribute("IsExistingResourceOverriden", XmlUtil.GetString(mIsExistingResourceOverriden));
            element.SetAttribute("NoFDOSourceCopy", XmlUtil.GetString(mNoFDOSourceCopy));

            // An empty collection, such as one created just by reading DWGConfigurationCollection,
            // still produces an empty child element.
            if (mDWGConfigurationCollection != null)
            {
                XmlElement dwgConfigCollectionNode = element.OwnerDocument.CreateElement("DWGConfigurationCollection");
                element.AppendChild(dwgConfigCollectionNode);
                foreach (DWGPublishConfiguration config in mDWGConfigurationCollection)
                {
                    XmlElement configNode = element.OwnerDocument.CreateElement("DWGConfiguration");
                    config.SerializeTo(configNode);
                    dwgConfigCollectionNode.AppendChild(configNode);
                }
            }
        }

        /// <summary>
        /// Apply the properties from the specified configuration.
        /// </summary>
        /// <param name="config"></param>
        public void ApplyFrom(PublishConfiguration config)
        {
            // Each property setter raises a notification only when its value changes. Connection,
            // DestinationFolder and IsFdoOnly are not copied.
            IsVisualPreferred = config.IsVisualPreferred;
            IsMapDefinitionCombined = config.IsMapDefinitionCombined;
            IsMapPreviewed = config.IsMapPreviewed;
            IsExistingResourceOverriden = config.IsExistingResourceOverriden;
            NoFDOSourceCopy = config.NoFDOSourceCopy;

            // Clearing goes through the field directly, so no DWGConfigurationCollection
            // notification is raised in this case.
            if (null == config.mDWGConfigurationCollection)
                mDWGConfigurationCollection = null;
            else
            {
                ObservableCollection<DWGPublishConfiguration> collection = new ObservableCollection<DWGPublishConfiguration>();
                foreach (DWGPublishConfiguration dwgConfig in config.DWGConfigurationCollection)
                {
                    DWGPublishConfiguration newConfig;
                    // Entries are rebuilt rather than shared, either from the current drawing or
                    // from the stored file name. Defaults are loaded first so that values from
                    // dwgConfig are applied on top of them.
                    if (dwgConfig.UseCurrentConnection)
                        newConfig = DWGPublishConfiguration.CreateForCurrentDWG();
                    else
                        newConfig = new DWGPublishConfiguration(dwgConfig.FileName);
                    // Ensure that we have default configuration for each property of a drawing, such as coordinate system.
                    newConfig.LoadDefaultConfiguration();
                    newConfig.ApplyFrom(dwgConfig);
                    collection.Add(newConfig);
                }
                // Goes through the property, so the notification is raised once for the whole new
                // collection.
                DWGConfigurationCollection = collection;
            }
        }

        /// <summary>
        /// Compares the four flags, the destination folder, the override flag and the drawing
        /// entries. NoFDOSourceCopy and Connection are not compared.
        /// </summary>
        public bool IsEquivalent(PublishConfiguration config)
        {
            if (null == config)
                return false;

            if (mIsVisualPreferred != config.mIsVisualPreferred)
                return false;

            if (mIsMapDefinitionCombined != config.mIsMapDefinitionCombined)
                return false;

            if (mIsMapPreviewed != config.mIsMapPreviewed)
                return false;
            if (mIsFdoOnly != config.mIsFdoOnly)
                return false;

            // Null and empty folders count as equal: null against "" matches, while "" against "a"
            // does not.
            if (string.IsNullOrEmpty(mDestinationFolder))
            {
                if (!string.IsNullOrEmpty(config.mDestinationFolder))
                    return false;
            }
            else if (!string.Equals(mDestinationFolder, config.mDestinationFolder, StringComparison.InvariantCulture))
                return false;

            if (mIsExistingResourceOverriden != config.mIsExistingResourceOverriden)
                return false;

            // This local shadows the field with the same name and holds the same reference.
            ObservableCollection<DWGPublishConfiguration> mDWGConfigurationCollection = this.mDWGConfigurationCollection;
            // A null collection is treated as equal to an empty one on either side.
            if (null == mDWGConfigurationCollection)
                return ((null == config.mDWGConfigurationCollection) || (0 == config.mDWGConfigurationCollection.Count));

            ObservableCollection<DWGPublishConfiguration> dwgConfigurationCollection2 = config.mDWGConfigurationCollection;
            if (null == dwgConfigurationCollection2)
                return (0 == mDWGConfigurationCollection.Count);

            // After the counts match, each entry is paired with the other object's entry of the
            // same file name. A name absent there passes null to dwgConfig.IsEquivalent.
            if (mDWGConfigurationCollection.Count != dwgConfigurationCollection2.Count)
                return false;
            foreach (DWGPublishConfiguration dwgConfig in this.mDWGConfigurationCollection)
            {
                if (!dwgConfig.IsEquivalent(config.GetDWGConfigurationWithFileName(dwgConfig.FileName)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets the connection used to publish resource
        /// </summary>
        public SiteConnection Connection
        {
            get { return mSiteConnection; }
            set
            {
                // Compared by reference, so assigning the same object again does nothing. The
                // Connection notification is raised before IsFdoOnly is updated.
                if (!object.ReferenceEquals(mSiteConnection, value))
                {
                    mSiteConnection = value;
                    InvokePropertyChanged("Connection");

                    // IsFdoOnly becomes true whenever the helper reports no design service
                    // provider for the new connection.
                    if (!DesignServiceHelper.ContainDesignServiceProvider(mSiteConnection))
                        IsFdoOnly = true;
                    else
                        IsFdoOnly = false;
                }
            }
        }

        public bool IsVisualPreferred
        {
            get { return mIsVisualPreferred; }
            set
            {
                if (mIsVisualPreferred != value)
                {
                    mIsVisualPreferred = value;
                    InvokePropertyChanged("IsVisualPreferred");
                }
            }
        }

        public bool IsMapDefinitionCombined
        {
            get { return mIsMapDefinitionCombined; }
            set
            {
                if (mIsMapDefinitionCombined != value)
                {
                    mIsMapDefinitionCombined = value;
                    InvokePropertyChanged("IsMapDefinitionCombined");
                }
            }
        }

        public bool IsMapPreviewed
        {
            get { return mIsMapPreviewed; }
            set
            {
                if (mIsMapPreviewed != value)
                {
                    mIsMapPreviewed = value;
                    InvokePropertyChanged("IsMapPreviewed");
                }
            }
        }

        /// <summary>
        /// Gets whether fdo only if true, otherwise fdo + drawing can be published
        /// </summary>
        public bool IsFdoOnly
        {
            get { return mIsFdoOnly; }
            set
            {
                if (mIsFdoOnly != value)
                {
                    mIsFdoOnly = value;
                    InvokePropertyChanged("IsFdoOnly");
                }
            }
        }

        public string DestinationFolder
        {
            get
            {
                return mDestinationFolder;
            }
            set
            {
                // Unlike IsEquivalent, this treats null and "" as different, so switching between
                // them raises a notification.
                if (!string.Equals(mDestinationFolder, value, StringComparison.InvariantCulture))
                {
                    mDestinationFolder = value;
                    InvokePropertyChanged("DestinationFolder");
                }
            }
        }

        public bool IsExistingResourceOverriden
        {
            get { return mIsExistingResourceOverriden; }
            set
            {
                if (mIsExistingResourceOverriden != value)
                {
                    mIsExistingResourceOverriden = value;
                    InvokePropertyChanged("IsExistingResourceOverriden");
                }
            }
        }

        public bool NoFDOSourceCopy
        {
            get { return mNoFDOSourceCopy; }
            set
            {
                if (mNoFDOSourceCopy != value)
                {
                    mNoFDOSourceCopy = value;
                    InvokePropertyChanged("NoFDOSourceCopy");
                }
            }
        }

        public ObservableCollection<DWGPublishConfiguration> DWGConfigurationCollection
        {
            get
            {
                // Created lazily on first read, so after any read the field is non-null and
                // SerializeTo writes a collection element.
                if (null == mDWGConfigurationCollection)
                {
                    mDWGConfigurationCollection = new ObservableCollection<DWGPublishConfiguration>();
                }
                return mDWGConfigurationCollection;
            }
            set
            {
                // Raises the notification on every assignment, even of the same collection or
                // null.
                mDWGConfigurationCollection = value;
                InvokePropertyChanged("DWGConfigurationCollection");
            }
        }
    }
}
