// Stand-in for the map platform's expression editor class: a feature class, its filter, and the capabilities that go with it.
using System;
using System.Collections.Generic;
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class ExtendedFdoClass : IDisposable
    {
        public ExtendedFdoClass(ClassDefinition classDefinition) : this(classDefinition, string.Empty)
        {
        }

        public ExtendedFdoClass(ClassDefinition classDefinition, string filterValue)
        {
            ClassDefinition = classDefinition;
            FilterValue = filterValue;
        }

        public ClassDefinition ClassDefinition { get; }

        /// <summary>The class, as the editor's callers name it.</summary>
        public ClassDefinition FdoClass => ClassDefinition;

        /// <summary>The class's filter text, as edited.</summary>
        public string FilterValue { get; set; }

        /// <summary>The source the class comes from, as the caller names it.</summary>
        public string SourceName { get; set; }

        /// <summary>Whatever the caller keeps with the class.</summary>
        public object Tag { get; set; }

        public List<ExtendedFdoCapability> ExtendedCapabilities { get; } = new List<ExtendedFdoCapability>();

        /// <summary>The property of the name, or null.</summary>
        public IPropertyDefinitionInfo GetProperty(string name)
        {
            PropertyDefinition property = ClassDefinition.Properties[name];
            return property == null ? null : new PropertyDefinitionInfo(property);
        }

        public void Dispose()
        {
        }

        private class PropertyDefinitionInfo : IPropertyDefinitionInfo
        {
            public PropertyDefinitionInfo(PropertyDefinition property)
            {
                Property = property;
            }

            public PropertyDefinition Property { get; }

            /// <summary>A property of the class holds stored values; only calculations the editor adds are computed.</summary>
            public bool IsCalculation => false;
        }
    }
}
