/*
 * Checks small helpers without starting the framework. ResourceIdComparer treats ids as equal
 * regardless of case and slash direction, and it returns false against null.
 * ValidAndEqualRootPaths fails when the ids start in different folders, such as /Town and /Other.
 * A cloned map layer entry compares equal until one property changes, and a feature source keeps
 * its parameters through XML serialization and back.
 */
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Xunit;

namespace Tests.DisplayModelManagement
{
    public class UtilitiesTests
    {
        [Fact]
        public void ResourceIdsCompareWithoutCaseAndSlashKindAndMapEntriesCloneAndCompare()
        {
            Assert.True(ResourceIdComparer.Instance.Equals(@"\Town\ROAD.layer", "/town/road.LAYER"));
            Assert.False(ResourceIdComparer.Instance.Equals("/Town/ROAD.layer", null));
            Assert.True(ResourceIdComparer.Instance.ValidAndEqualRootPaths("/Town/ROAD.layer", "/Town/Map1.tbdmmap", "/repo", "/"));
            Assert.False(ResourceIdComparer.Instance.ValidAndEqualRootPaths("/Other/ROAD.layer", "/Town/Map1.tbdmmap", "/repo", "/"));

            var entry = new DisplayModelMapLayerType { MapLayer = new OrderedMapLayerType { Name = "Roads", Visible = true, Order = "2" }, LoadOnOpenWorkspace = true };
            DisplayModelMapLayerType copy = entry.Clone();
            Assert.True(copy.ComparePropertyValues(entry));
            copy.MapLayer.Visible = false;
            // Changing only Visible on the copy is enough to make ComparePropertyValues return
            // false.
            Assert.False(copy.ComparePropertyValues(entry));

            var source = new FeatureSourceType { Provider = "OSGeo.SQLite", Parameter = new[] { new NameValuePairType { Name = "File", Value = "town.sqlite" } } };
            FeatureSourceType read = DeSerializeUtil.DeserializeFeatureSourceFromXml(DeSerializeUtil.SerializeFeatureSourceToXml(source));
            Assert.Equal("town.sqlite", read.Parameter[0].Value);
        }
    }
}
