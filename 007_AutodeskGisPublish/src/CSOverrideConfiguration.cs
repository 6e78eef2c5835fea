/*
 * Holds a coordinate system override as a Name and a WKT string, and reads and writes both as XML
 * attributes. The XML constructor rejects an element whose Version attribute is greater than the
 * class version, and accepts an element with no Version attribute. Both setters raise
 * PropertyChanged only when the value really changes, so ApplyFrom notifies only for the fields
 * that differ. IsEquivalent and SerializeTo both treat a null string and an empty string as the
 * same value.
 */
using System;
using System.Xml;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Coordinate System override configuration.
    /// </summary>
    public class CSOverrideConfiguration
        : PublishConfigurationItem
    {
        /// <summary>
        /// Highest format version this class can read; it is also the value stamped on every
        /// serialized element.
        /// </summary>
        private static int VERSION = 1;
        private string mName;
        private string mWKT;
        
        internal CSOverrideConfiguration(XmlElement element)
        {
            // GetAttribute returns an empty string for a missing attribute, so an item read from
            // XML holds "" rather than null for an absent Name or WKT.
            this.mName = element.GetAttribute("Name");
            this.mWKT = element.GetAttribute("WKT");
            string text = element.GetAttribute("Version");
            // A present Version must be numeric or GetInt throws FormatException; for example
            // Version "2" against VERSION 1 throws, while "1" or a missing attribute passes.
            if (!string.IsNullOrEmpty(text))
            {
                int num = XmlUtil.GetInt(text);
                if (num > CSOverrideConfiguration.VERSION)
                {
                    throw new FormatException(string.Format(Resources.PublishItem_BigVersion, num, CSOverrideConfiguration.VERSION));
                }
            }
        }

        public CSOverrideConfiguration()
        {
            this.mName = null;
            this.mWKT = null;
        }

        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                // string.Equals accepts nulls on either side, so assigning the current value,
                // including null over null, raises no notification.
                if (!string.Equals(this.mName, value, StringComparison.InvariantCulture))
                {
                    this.mName = value;
                    this.InvokePropertyChanged("Name");
                }
            }
        }

        public string WKT
        {
            get
            {
                return this.mWKT;
            }
            set
            {
                if (!string.Equals(this.mWKT, value, StringComparison.InvariantCulture))
                {
                    this.mWKT = value;
                    this.InvokePropertyChanged("WKT");
                }
            }
        }

        internal void SerializeTo(XmlElement element)
        {
            element.SetAttribute("Version", XmlUtil.GetString(CSOverrideConfiguration.VERSION));
            // A null or empty Name or WKT is left out of the element; reading it back yields "",
            // which IsEquivalent still counts as equal to null.
            if (!string.IsNullOrEmpty(this.mName))
            {
                element.SetAttribute("Name", this.mName);
            }
            if (!string.IsNullOrEmpty(this.mWKT))
            {
                element.SetAttribute("WKT", this.mWKT);
            }
        }

        internal void ApplyFrom(CSOverrideConfiguration config)
        {
            // Copies through the public setters rather than the fields, so listeners get
            // PropertyChanged for each value that actually changes.
            this.Name = config.Name;
            this.WKT = config.WKT;
        }

        internal bool IsEquivalent(CSOverrideConfiguration config)
        {
            if (config == null)
            {
                return false;
            }
            
            // An empty or null name matches only another empty or null name; a non-empty name must
            // match exactly under invariant-culture comparison.
            if (string.IsNullOrEmpty(this.mName))
            {
                if (!string.IsNullOrEmpty(config.mName))
                {
                    return false;
                }
            }
            else if (!string.Equals(this.mName, config.mName, StringComparison.InvariantCulture))
            {
                return false;
            }
            
            // The WKT check follows the same rule and decides the result, because the names
            // already matched.
            if (!string.IsNullOrEmpty(this.mWKT))
            {
                return string.Equals(this.mWKT, config.mWKT, StringComparison.InvariantCulture);
            } else {
                return string.IsNullOrEmpty(config.mWKT);
            }
        }
    }
}
