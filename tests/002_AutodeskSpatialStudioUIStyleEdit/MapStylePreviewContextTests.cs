/*
 * Checks that a path graphic built through the EditorContext helpers previews with the map's
 * preview context and reports its square's extent through GetInstanceExtent.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Spatial.Studio.UI.StyleEditor;
using Tests.EnhancedStyleEditor;
using Xunit;

namespace Tests.StylePreviewContext
{
    public class MapStylePreviewContextTests
    {
        [Fact]
        public void ThePathPreviewRunsWithTheMapsPreviewContext()
        {
            var path = EditorContext.Graphic(EditorContext.Symbol(new Path { Geometry = "M -1,-1 L 1,-1 L 1,1 L -1,1 Z", LineWeight = "0.0" }), 0);
            Assert.IsType<MapStylePreviewContext>(path.StyleEditorContext.StylePreviewContext);

            // GetInstanceExtent fills six out slots, here the corners -1,-1 and 1,1 of the path
            // geometry followed by two empty strings, and returns false.
            var args = new object[6];
            Assert.False((bool)EditorContext.Call(path, "GetInstanceExtent", args));
            Assert.Equal(new object[] { -1.0, -1.0, 1.0, 1.0, "", "" }, args);
        }
    }
}
