// Stand-in for the map platform's modeling class: a class over one or more feature data classes, its properties (each with the feature data class and property it shows) and its relationships.
using System;
using System.Collections.Generic;
using System.Linq;
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IMsClass
    {
        internal IMsClass(string name, bool readOnly)
        {
            Name = name;
            ReadOnly = readOnly;
        }

        public string Name { get; }

        public string Description { get; set; }

        public bool ReadOnly { get; }

        public bool CloningDisallowed { get; set; }

        public bool IsLogicalTopologyClass { get; internal set; }

        /// <summary>Whether the class joins two feature data classes.</summary>
        public bool LogicalClass { get; internal set; }

        /// <summary>Whether the class shows a view over other modeling classes.</summary>
        public bool ViewBasedClass { get; internal set; }

        /// <summary>Whether the class has a geometry property.</summary>
        public bool Spatial => PropertyCollection.Any(p => p.IsGeometry);

        /// <summary>Of a logical class: the first class, its join property, the second class and its join property (first.property = second.property).</summary>
        public string[] LogicalJoin { get; internal set; }

        /// <summary>Of a view based class: the one spatial class it shows, or null.</summary>
        public IMsClass SpatialQueryClass { get; internal set; }

        /// <summary>Of a view based class: the other classes it shows.</summary>
        public IMsClassCollection NonSpatialQueryClasses { get; internal set; }

        public IList<IProperty> PropertyCollection { get; } = new List<IProperty>();

        public IList<IProperty> IdentityProperties { get; } = new List<IProperty>();

        /// <summary>The relationships in which this class is the child.</summary>
        public IList<Relationship> Relationships { get; } = new List<Relationship>();

        /// <summary>The name the property had in its feature data class, "&lt;class&gt;_&lt;property&gt;" in a logical class; a name of no property is its own.</summary>
        public string GetOriginalPropertyName(string propertyName)
        {
            IProperty property = PropertyCollection.FirstOrDefault(p => p.Name == propertyName);
            return property == null ? propertyName : property.OriginalName;
        }

        /// <summary>The name this class shows the feature data class's property under, or null.</summary>
        public string GetPropertyNameByFullFdoName(string fdoClassName, string fdoPropertyName)
        {
            IProperty property = PropertyCollection.FirstOrDefault(p => string.Equals(p.FdoClassName, fdoClassName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(p.FdoPropertyName, fdoPropertyName, StringComparison.OrdinalIgnoreCase));
            return property?.Name;
        }

        /// <summary>Adds the feature data class's properties, named by <paramref name="nameOf"/>.</summary>
        internal void AddProperties(ClassDefinition fdoClass, Func<string, string> nameOf)
        {
            foreach (PropertyDefinition definition in fdoClass.Properties)
            {
                var property = new IProperty(nameOf(definition.Name), fdoClass.Name, definition.Name, LogicalClass, definition is GeometricPropertyDefinition)
                {
                    DataType = (definition as DataPropertyDefinition)?.DataType ?? DataType.DataType_String
                };
                PropertyCollection.Add(property);
                if (fdoClass.IdentityProperties.Any(p => p.Name == definition.Name))
                    IdentityProperties.Add(property);
            }
        }
    }
}
