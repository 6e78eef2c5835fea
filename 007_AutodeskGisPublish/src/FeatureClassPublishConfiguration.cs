/*
 * Holds the publish settings of one feature class, read from and written back to an XmlElement,
 * and ties them to the parent schema and to one PropertyPublishConfiguration per property. The
 * internal constructor reads the Filter attribute and builds the property settings from the
 * PropertyConfiguration elements, pointing each back at this object. SerializeTo writes the same
 * shape back. ApplyFeatureClassConfiguration copies a template's settings, and IsEquivalent
 * compares two configurations. Both pair properties by original name through Find, which the
 * schema class also uses to pair its feature classes.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;

namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Publishing settings for one feature class of a schema: its name, whether it is shown, the
    /// filter on its features and the settings of its properties.
    /// </summary>
    public class FeatureClassPublishConfiguration : PublishReconfigurableItem
    {
        /// <summary>
        /// Set once by either constructor; neither constructor checks it for null.
        /// </summary>
        private readonly SchemaPublishConfiguration mParentSchema;
        /// <summary>
        /// Filled only by the XML constructor or by callers through
        /// PropertyConfigurationCollection; SerializeTo writes it in its current order.
        /// </summary>
        private readonly ObservableCollection<PropertyPublishConfiguration> mPropertyConfigurationCollection = new ObservableCollection<PropertyPublishConfiguration>();
        /// <summary>
        /// Null after the name-only constructor; an empty string after reading XML with no Filter
        /// attribute, because GetAttribute returns an empty string for a missing attribute.
        /// </summary>
        private string mFilter;

        internal FeatureClassPublishConfiguration(XmlElement element, SchemaPublishConfiguration parentSchema)
            : base(element)
        {
            this.mParentSchema = parentSchema;
            this.mFilter = element.GetAttribute("Filter");
            // GetElementsByTagName matches descendants at any depth, not only direct children, in
            // document order.
            foreach (XmlElement propertyElement in element.GetElementsByTagName("PropertyConfiguration"))
            {
                PropertyPublishConfiguration property = new PropertyPublishConfiguration(propertyElement);
                // Done before the Add, so handlers watching the collection already see the
                // property's parent set.
                property.ParentFeatureClass = this;
                this.mPropertyConfigurationCollection.Add(property);
            }
        }

        /// <summary>
        /// Starts with no filter (null) and no property settings.
        /// </summary>
        public FeatureClassPublishConfiguration(string originalName, SchemaPublishConfiguration parentSchema)
            : base(originalName)
        {
            this.mParentSchema = parentSchema;
        }

        public SchemaPublishConfiguration ParentSchema
        {
            get { return this.mParentSchema; }
        }

        /// <summary>
        /// The filter on the class's features; empty when all are published.
        /// </summary>
        public string Filter
        {
            get { return this.mFilter; }
            set
            {
                // Null and an empty string count as different here, so going from null to an empty
                // string still raises the change event.
                if (!string.Equals(this.mFilter, value, StringComparison.InvariantCulture))
                {
                    this.mFilter = value;
                    this.InvokePropertyChanged("Filter");
                }
            }
        }

        public ObservableCollection<PropertyPublishConfiguration> PropertyConfigurationCollection
        {
            get { return this.mPropertyConfigurationCollection; }
        }

        internal void SerializeTo(XmlElement element)
        {
            base.SerializeTo(element);
            // An empty filter is left out, so reading the element back gives an empty string, not
            // null.
            if (!string.IsNullOrEmpty(this.mFilter))
            {
                element.SetAttribute("Filter", this.mFilter);
            }
            foreach (PropertyPublishConfiguration property in this.mPropertyConfigurationCollection)
            {
                // Each property gets its own child element, created from the target element's
                // document so it can be appended to it.
                XmlElement propertyElement = element.OwnerDocument.CreateElement("PropertyConfiguration");
                property.SerializeTo(propertyElement);
                element.AppendChild(propertyElement);
            }
        }

        /// <summary>
        /// Takes the name, shown flag and filter of the template, and of each of its properties the one
        /// of the same original name here.
        /// </summary>
        internal void ApplyFeatureClassConfiguration(FeatureClassPublishConfiguration applyTemplate)
        {
            // Assigned through the Filter setter, so a change event fires only when the template's
            // filter differs.
            base.ApplyPublishReconfigurableItem(applyTemplate);
            this.Filter = applyTemplate.Filter;
            // Properties with no match in the template keep their settings, and template
            // properties with no match here are ignored.
            foreach (PropertyPublishConfiguration property in this.mPropertyConfigurationCollection)
            {
                PropertyPublishConfiguration template = Find(applyTemplate.mPropertyConfigurationCollection, property.OriginalName);
                if (null != template)
                {
                    property.ApplyPropertyConfiguration(template);
                }
            }
        }

        internal bool IsEquivalent(FeatureClassPublishConfiguration config)
        {
            // Null and empty filters compare equal here. Equal counts together with a name match
            // for each of our properties make the two collections correspond.
            if (null == config || !base.IsEquivalent(config)
                || !string.Equals(this.mFilter ?? string.Empty, config.mFilter ?? string.Empty, StringComparison.InvariantCulture)
                || this.mPropertyConfigurationCollection.Count != config.mPropertyConfigurationCollection.Count)
            {
                return false;
            }
            foreach (PropertyPublishConfiguration property in this.mPropertyConfigurationCollection)
            {
                // Pairs each property with the first one of the same original name in the other
                // collection.
                if (!property.IsEquivalent(Find(config.mPropertyConfigurationCollection, property.OriginalName)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The item with the original name, or null.
        /// </summary>
        internal static T Find<T>(Collection<T> items, string originalName) where T : PublishReconfigurableItem
        {
            // Compares names case-sensitively and returns the first match, so any later item with
            // the same original name is never found.
            foreach (T item in items)
            {
                if (string.Equals(item.OriginalName, originalName, StringComparison.InvariantCulture))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
