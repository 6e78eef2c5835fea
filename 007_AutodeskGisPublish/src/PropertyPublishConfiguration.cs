/*
 * Publish settings for one property of a feature class, adding an ID flag to the
 * name-and-visibility item it derives from. An ID property created through the public constructor
 * starts shown, and once shown it cannot be hidden. Its PreRename handler cancels every rename
 * with a reason, which the base Name setter then reports through RenameCancelled while keeping the
 * old name. Serialization writes the base attributes first, then this class's own version and
 * IsID; the XML constructor checks PropertyConfigVersion separately from the base Version.
 */
using System;
using System.Text;
using System.ComponentModel;
using Autodesk.Gis.Publish.Res;
using System.Xml;

namespace Autodesk.Gis.Publish
{
    public class PropertyPublishConfiguration
        : PublishReconfigurableItem
    {
        /// <summary>
        /// Highest PropertyConfigVersion this class reads; a larger value in XML throws
        /// FormatException.
        /// </summary>
        private static int PROPERTY_VERSION = 1;
        private bool mIsID;
        private FeatureClassPublishConfiguration mParentFeatureClass;

        /// <summary>
        /// The base constructor runs first and already validates Version and OriginalName and reads
        /// Name and IsShown.
        /// </summary>
        internal PropertyPublishConfiguration(XmlElement element)
            : base(element)
        {
            // IsID must be present and parse as a Boolean such as "True" or "false"; a missing
            // attribute gives "", which Convert.ToBoolean rejects with FormatException.
            this.mIsID = XmlUtil.GetBoolean(element.GetAttribute("IsID"));
            string text = element.GetAttribute("PropertyConfigVersion");
            if (!string.IsNullOrEmpty(text))
            {
                int num = XmlUtil.GetInt(text);
                if (num > PropertyPublishConfiguration.PROPERTY_VERSION)
                {
                    throw new FormatException(string.Format(Resources.PublishItem_BigVersion, num, PropertyPublishConfiguration.PROPERTY_VERSION));
                }
            }
            base.PreRename += new CancelEventHandler(this.HandlePreRename);
        }

        public PropertyPublishConfiguration(string originalName, bool isID)
            : base(originalName)
        {
            this.mIsID = isID;
            this.mParentFeatureClass = null;
            // Sets the base value directly; going through the override would also succeed, because
            // showing is never blocked.
            if (isID)
            {
                base.IsShown = true;
            }
            // Subscribed in this constructor and in the XML one, so the rename block applies
            // to every item.
            base.PreRename += new CancelEventHandler(this.HandlePreRename);
        }

        public bool IsIDProperty
        {
            get
            {
                return this.mIsID;
            }
        }

        public FeatureClassPublishConfiguration ParentFeatureClass
        {
            get
            {
                return this.mParentFeatureClass;
            }
            set
            {
                // Reference comparison, so PropertyChanged fires only when a different parent
                // object is assigned.
                if (this.mParentFeatureClass != value)
                {
                    this.mParentFeatureClass = value;
                    base.InvokePropertyChanged("ParentFeatureClass");
                }
            }
        }

        public override bool IsShown
        {
            get
            {
                return base.IsShown;
            }
            set
            {
                // Throws only when a shown ID property is being hidden; for example, setting false
                // on a shown ID throws, setting false on a hidden ID is a no-op in the base, and
                // setting true always passes.
                if (this.mIsID && !value && base.IsShown)
                {
                    throw new InvalidOperationException(Resources.PropertyPublishConfiguration_NoUnSelectOnID);
                }
                base.IsShown = value;
            }
        }

        internal void SerializeTo(XmlElement element)
        {
            // The base call writes Version, Name, OriginalName and IsShown before the two
            // property-specific attributes are added.
            base.SerializeTo(element);
            element.SetAttribute("PropertyConfigVersion", XmlUtil.GetString(PropertyPublishConfiguration.PROPERTY_VERSION));
            element.SetAttribute("IsID", XmlUtil.GetString(this.mIsID));
        }

        internal void ApplyPropertyConfiguration(PropertyPublishConfiguration applyTemplate)
        {
            // The template's values go through the virtual Name and IsShown setters, so an ID
            // target silently keeps its name and throws if the template would hide it.
            base.ApplyPublishReconfigurableItem(applyTemplate);
        }

        internal bool IsEquivalent(PropertyPublishConfiguration config)
        {
            // Adds the ID flag to the base comparison; ParentFeatureClass is not compared.
            return config != null && base.IsEquivalent(config) && this.mIsID == config.mIsID;
        }

        private void HandlePreRename(object sender, CancelEventArgs e)
        {
            // The base Name setter always passes RenamingEventArgs, which is what makes this cast
            // hold; any other CancelEventArgs would throw InvalidCastException.
            RenamingEventArgs renamingEventArgs = (RenamingEventArgs)e;
            // A non-ID property leaves Cancel untouched, so the decision stays with any other
            // handler.
            if (this.mIsID)
            {
                renamingEventArgs.CancelReason = Resources.PropertyPublishConfiguration_NoRenameOnID;
                renamingEventArgs.Cancel = true;
            }
        }
    }
}
