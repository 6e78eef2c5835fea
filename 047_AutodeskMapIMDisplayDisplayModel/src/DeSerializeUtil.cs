/*
 * Converts a FeatureSourceType to and from an XML string with XmlSerializer, so a feature source
 * can be kept as text and rebuilt later. The two methods share no state; each builds its own
 * serializer for the type.
 */
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    public static class DeSerializeUtil
    {
        /// <summary>
        /// Deserializes the feature source from XML.
        /// </summary>
        /// <param name="featureSourceXml">The feature source XML.</param>
        /// <returns></returns>
        public static FeatureSourceType DeserializeFeatureSourceFromXml(string featureSourceXml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FeatureSourceType));
            // A null string makes StringReader throw ArgumentNullException, and malformed XML
            // makes Deserialize throw InvalidOperationException.
            using (StringReader stringReader = new StringReader(featureSourceXml))
            {
                return (FeatureSourceType)serializer.Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Serializes the to XML.
        /// </summary>
        /// <param name="featureSource">The feature source.</param>
        /// <returns></returns>
        public static string SerializeFeatureSourceToXml(FeatureSourceType featureSource)
        {
            // The invariant culture keeps the written text the same whatever the current culture
            // is.
            using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FeatureSourceType));
                // Because the target is a StringWriter, the XML declaration reports utf-16
                // encoding.
                serializer.Serialize(sw, featureSource);
                return sw.ToString();
            }
        }
    }
}
