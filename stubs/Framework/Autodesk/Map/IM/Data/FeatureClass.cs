// Stand-in for the framework's feature class: a named table of features of one connection.
using System;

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

        public FeatureClassType Type { get; set; }

        /// <summary>The kind named by the text (any case); Attribute when the text names none.</summary>
        public static FeatureClassType GetFeatureClassType(string featureClassType)
        {
            FeatureClassType type;
            return Enum.TryParse(featureClassType, true, out type) ? type : FeatureClassType.Attribute;
        }
    }
}
