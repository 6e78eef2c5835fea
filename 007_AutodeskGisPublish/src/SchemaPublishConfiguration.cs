/*
 * Holds the publish settings of one schema, read from and written to an XmlElement, together with
 * one FeatureClassPublishConfiguration per feature class, each pointed back at this schema.
 * Applying a template and testing equivalence both pass down to the feature classes, which are
 * paired by original name through FeatureClassPublishConfiguration.Find.
 */
using System.Collections.ObjectModel;
using System.Xml;

namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Publishing settings for one schema of a drawing: its name, whether it is shown and the settings
    /// of its feature classes.
    /// </summary>
    public class SchemaPublishConfiguration : PublishReconfigurableItem
    {
        /// <summary>
        /// Filled by the XML constructor or by callers; SerializeTo writes it in its current order.
        /// </summary>
        private readonly ObservableCollection<FeatureClassPublishConfiguration> mFeatureClassConfigurationCollection = new ObservableCollection<FeatureClassPublishConfiguration>();

        internal SchemaPublishConfiguration(XmlElement element)
            : base(element)
        {
            // GetElementsByTagName matches descendants at any depth, not only direct children.
            foreach (XmlElement classElement in element.GetElementsByTagName("FeatureClassConfiguration"))
            {
                // Passing this gives each feature class its ParentSchema.
                this.mFeatureClassConfigurationCollection.Add(new FeatureClassPublishConfiguration(classElement, this));
            }
        }

        /// <summary>
        /// Starts with no feature class settings.
        /// </summary>
        public SchemaPublishConfiguration(string originalName)
            : base(originalName)
        {
        }

        public ObservableCollection<FeatureClassPublishConfiguration> FeatureClassConfigurationCollection
        {
            get { return this.mFeatureClassConfigurationCollection; }
        }

        internal void SerializeTo(XmlElement element)
        {
            // The base part is written first, and then one FeatureClassConfiguration child per
            // feature class, which is the shape the XML constructor reads.
            base.SerializeTo(element);
            foreach (FeatureClassPublishConfiguration featureClass in this.mFeatureClassConfigurationCollection)
            {
                XmlElement classElement = element.OwnerDocument.CreateElement("FeatureClassConfiguration");
                featureClass.SerializeTo(classElement);
                element.AppendChild(classElement);
            }
        }

        /// <summary>
        /// Takes the name and shown flag of the template, and of each of its feature classes the one of
        /// the same original name here.
        /// </summary>
        internal void ApplySchemaConfiguration(SchemaPublishConfiguration applyTemplate)
        {
            base.ApplyPublishReconfigurableItem(applyTemplate);
            // Feature classes with no template match keep their settings, and template classes
            // absent here are ignored.
            foreach (FeatureClassPublishConfiguration featureClass in this.mFeatureClassConfigurationCollection)
            {
                FeatureClassPublishConfiguration template = FeatureClassPublishConfiguration.Find(applyTemplate.mFeatureClassConfigurationCollection, featureClass.OriginalName);
                if (null != template)
                {
                    featureClass.ApplyFeatureClassConfiguration(template);
                }
            }
        }

        internal bool IsEquivalent(SchemaPublishConfiguration config)
        {
            // Equal counts plus a name match for each of our classes make the collections
            // correspond.
            if (null == config || !base.IsEquivalent(config)
                || this.mFeatureClassConfigurationCollection.Count != config.mFeatureClassConfigurationCollection.Count)
            {
                return false;
            }
            foreach (FeatureClassPublishConfiguration featureClass in this.mFeatureClassConfigurationCollection)
            {
                // Pairs each class with the first one of the same original name in the other
                // schema.
                if (!featureClass.IsEquivalent(FeatureClassPublishConfiguration.Find(config.mFeatureClassConfigurationCollection, featureClass.OriginalName)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
