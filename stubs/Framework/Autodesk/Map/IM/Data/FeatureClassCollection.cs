// Stand-in for the framework's feature classes of a document: read from its meta table TB_DICTIONARY (ID, NAME, F_CLASS_TYPE, TOPIC_NAME, TOPIC_CAPTION), found by name (any case).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassCollection : IEnumerable<FeatureClass>
    {
        internal const string DictionaryTable = "TB_DICTIONARY";

        private readonly List<FeatureClass> featureClasses = new List<FeatureClass>();

        internal FeatureClassCollection(TBConnection connection)
        {
            if (!new DBTable(connection, DictionaryTable).Exists())
                return;
            var topics = new Dictionary<string, Topic>();
            string[] columns;
            foreach (object[] row in connection.Query("SELECT ID, NAME, F_CLASS_TYPE, TOPIC_NAME, TOPIC_CAPTION FROM " + DictionaryTable + " ORDER BY ID", out columns))
            {
                var featureClass = new FeatureClass(connection, Convert.ToString(row[1]))
                {
                    ID = Convert.ToInt64(row[0]),
                    Type = FeatureClass.GetFeatureClassType(Convert.ToString(row[2])),
                };
                string topicName = row[3] as string;
                if (!string.IsNullOrEmpty(topicName))
                {
                    Topic topic;
                    if (!topics.TryGetValue(topicName, out topic))
                        topics.Add(topicName, topic = new Topic(topicName, row[4] as string ?? topicName));
                    featureClass.ParentTopic = topic;
                }
                featureClasses.Add(featureClass);
            }
        }

        /// <summary>The class of that name, or null.</summary>
        public FeatureClass this[string name]
        {
            get { return featureClasses.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public int Count => featureClasses.Count;

        public bool Contains(string name) => this[name] != null;

        public IEnumerator<FeatureClass> GetEnumerator() => featureClasses.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
