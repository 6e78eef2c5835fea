// Stand-in for the framework's feature class: a named table of features of one connection, with its kind and topic as the connection's meta table gives them.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClass
    {
        public FeatureClass(TBConnection connection, string name)
        {
            Connection = connection;
            Name = name;
        }

        public TBConnection Connection { get; }

        public string Name { get; }

        public long ID { get; internal set; }

        public FeatureClassType Type { get; set; }

        /// <summary>The topic the class is grouped under, or null.</summary>
        public Topic ParentTopic { get; internal set; }

        /// <summary>The columns of the class's table.</summary>
        public Attributes Attributes
        {
            get { return new DBTable(Connection, Name).Attributes; }
        }

        /// <summary>The label definitions of a label class.</summary>
        public IList<LabelDef> LabelDefinitions { get; } = new List<LabelDef>();

        /// <summary>The kind named by the text (any case); Attribute when the text names none.</summary>
        public static FeatureClassType GetFeatureClassType(string featureClassType)
        {
            FeatureClassType type;
            return Enum.TryParse(featureClassType, true, out type) ? type : FeatureClassType.Attribute;
        }
    }
}
