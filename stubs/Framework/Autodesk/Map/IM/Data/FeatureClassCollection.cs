// Stand-in for the framework's feature classes of a connection, held in memory in the order added and found by name (any case); a document's are read from its meta table TB_DICTIONARY (ID, NAME, F_CLASS_TYPE, TOPIC_NAME, TOPIC_CAPTION) when it opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassCollection : IEnumerable<FeatureClass>
    {
        internal const string DictionaryTable = "TB_DICTIONARY";

        private readonly List<FeatureClass> classes = new List<FeatureClass>();

        /// <summary>The feature class of that name, or null.</summary>
        public FeatureClass this[string name]
        {
            get { return classes.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public int Count => classes.Count;

        public bool Contains(string name) => this[name] != null;

        /// <summary>Adds the class, in place of one of the same name.</summary>
        public void Add(FeatureClass featureClass)
        {
            int index = classes.FindIndex(f => string.Equals(f.Name, featureClass.Name, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                classes.Add(featureClass);
            else
                classes[index] = featureClass;
        }

        /// <summary>Adds the classes the connection's meta table lists, with their kinds and topics.</summary>
        internal void Read(TBConnection connection)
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
                Add(featureClass);
            }
        }

        public IEnumerator<FeatureClass> GetEnumerator() => classes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
