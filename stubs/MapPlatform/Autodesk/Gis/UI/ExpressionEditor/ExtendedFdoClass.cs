// Stand-in for the map platform's expression editor class: a feature class and the capabilities that go with it.
using System.Collections.Generic;
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class ExtendedFdoClass
    {
        public ExtendedFdoClass(ClassDefinition classDefinition)
        {
            ClassDefinition = classDefinition;
        }

        public ClassDefinition ClassDefinition { get; }

        public List<ExtendedFdoCapability> ExtendedCapabilities { get; } = new List<ExtendedFdoCapability>();
    }
}
