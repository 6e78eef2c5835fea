/*
 * Tests how the style editor's graphic view models compute their extent and apply height, width
 * and scale changes to texts, images and paths. Extent and Scale call private methods through
 * EditorContext.Call, read back the slots of the argument array the method filled, and pack them
 * with its return value so one assertion checks them all. Plain numbers are multiplied and written
 * back as numbers, read with dot decimals even under a comma culture. An expression is appended as
 * a "(((s)+1-1))" marker multiplied onto the value, and a later scale replaces that marker rather
 * than stacking another. Parameter-bound values such as a text's font height are changed through
 * instance overrides rather than in the definition.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.Utility;
using Xunit;

namespace Tests.EnhancedStyleEditor
{
    public class GraphicViewModelTests
    {
        /// <summary>The graphic's extent: x1, y1, x2, y2, width and height expressions, and whether it is by expression.</summary>
        private static object[] Extent(SymbolInstanceViewModel graphic)
        {
            // Slots 0 to 5 receive x1, y1, x2, y2 and the width and height expressions. The call's
            // return value says whether the extent comes from expressions.
            var args = new object[6];
            object byExpression = EditorContext.Call(graphic, "GetInstanceExtent", args);
            return new[] { args[0], args[1], args[2], args[3], args[4], args[5], byExpression };
        }

        private static object[] Scale(SymbolInstanceViewModel graphic)
        {
            var args = new object[2];
            // Slots 0 and 1 receive the x and y scale as text, and the returned flag is packed
            // third.
            object numeric = EditorContext.Call(graphic, "GetScale", args);
            return new[] { args[0], args[1], numeric };
        }

        [Fact]
        public void ATextIsAsHighAsItsFontAndScalesWithItsPosition()
        {
            var label = DefaultSymbolizations.CreateRichTextSymbol();
            ((Text)label.Graphics.GraphicBases[0]).PositionY = "1.5";
            var instance = new SymbolInstanceViewModel(new SymbolInstance { SymbolDefinition = label }, new EditorContext());
            var text = (TextGraphicViewModel)instance.SubSymbolDefinitions[0].SubSymbolDefinitions[0];

            // For the rich text's font height of 4 the tests expect y from -2 to 2, half the
            // height on each side of zero. The position of 1.5 does not shift it, and the x span
            // is zero.
            Assert.Equal(new object[] { 0.0, -2.0, 0.0, 2.0, "", "", false }, Extent(text));

            // Scaling the whole instance by 2 turns font height 4 into 8 and position y 1.5 into
            // 3.
            EditorContext.Call(instance, "DoScaleGeometryHeight", "2");

            // The font height is a parameter, so the instance overrides it; the position belongs to the definition.
            Override fontHeight = Assert.Single(instance.Instance.ParameterOverrides.Overrides);
            Assert.Equal("FONTHEIGHT", fontHeight.ParameterIdentifier);
            Assert.Equal("8", fontHeight.ParameterValue);
            Assert.Equal("3", text.PositionYParameter.ValueParameter);
            // The unset x position is written back as "0" after scaling.
            Assert.Equal("0", text.PositionXParameter.ValueParameter);
            Assert.True(text.IsHeightConfigurable());
        }

        [Fact]
        public void ATextScalesItsDotDecimalsUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // In de-DE the decimal separator is a comma, so "4.0" and "1.5" must still be read
                // as dot decimals: 4.0 × 1.5 = 6 and 1.5 × 1.5 = 2.25, written back with a dot.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var text = (TextGraphicViewModel)EditorContext.Graphic(EditorContext.Symbol(new Text { Height = "4.0", PositionX = "", PositionY = "1.5" }), 0);
                Assert.Equal(new object[] { 0.0, -2.0, 0.0, 2.0, "", "", false }, Extent(text));

                EditorContext.Call(text, "DoScaleGeometryHeight", "1.5");

                Assert.Equal("6", text.FontHeight.ValueParameter);
                Assert.Equal("0", text.PositionXParameter.ValueParameter);
                Assert.Equal("2.25", text.PositionYParameter.ValueParameter);
            }
            finally
            {
                // Restores the thread's culture so later tests on this thread are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ATextScaledByAnExpressionKeepsTheScaleInAMarker()
        {
            // "(5)" is not a plain number, so the scale cannot be multiplied out and is appended
            // as an expression instead.
            var text = EditorContext.Graphic(EditorContext.Symbol(new Text { Height = "(5)", PositionX = "%X%", PositionY = "1" }), 0);

            EditorContext.Call(text, "DoScaleGeometryHeight", "%SIZE%");

            Assert.Equal("(5)*(((%SIZE%)+1-1))", ((TextGraphicViewModel)text).FontHeight.ValueParameter);
            // With an expression height the numeric extent is all zeros, and the width and height
            // come back as the expressions "2.0" and "(5)" with the by-expression flag set.
            Assert.Equal(new object[] { 0.0, 0.0, 0.0, 0.0, "2.0", "(5)", true }, Extent(text));
            Assert.Equal(new object[] { "1.0", "(((%SIZE%)+1-1))", false }, Scale(text));

            // A second scale replaces the marker, the first one cut whole.
            EditorContext.Call(text, "DoScaleGeometryHeight", "3");
            // The result is "(5)*(((3)+1-1))", not a product of both markers: the %SIZE% marker
            // was removed whole before the new one was added.
            Assert.Equal("(5)*(((3)+1-1))", ((TextGraphicViewModel)text).FontHeight.ValueParameter);
            Assert.Equal(new object[] { "1.0", "(((3)+1-1))", false }, Scale(text));
        }

        [Fact]
        public void AnImageSpansItsSizeAroundItsPosition()
        {
            var image = (ImageGraphicViewModel)EditorContext.Graphic(EditorContext.Symbol(new Image { SizeX = "4", SizeY = "2", PositionX = "1", PositionY = "%Y%" }), 0);

            // For a 4 × 2 image at x = 1, x spans 1 − 2 = -1 to 1 + 2 = 3. The y position %Y% adds
            // nothing, so y spans -1 to 1. Unlike a text, an image reports null expressions.
            Assert.Equal(new object[] { -1.0, -1.0, 3.0, 1.0, null, null, false }, Extent(image));

            // A numeric width scale of 2 multiplies both the width, 4 to 8, and the x position, 1
            // to 2.
            EditorContext.Call(image, "DoScaleGeometryWidth", "2");
            Assert.Equal("8", image.ImageWidth);
            Assert.Equal("2", image.PositionXParameter.ValueParameter);

            // "s" is not a number, so both the height and the expression position y receive the
            // same marker.
            EditorContext.Call(image, "DoScaleGeometryHeight", "s");
            Assert.Equal("(2)*(((s)+1-1))", image.ImageHeight);
            Assert.Equal("(%Y%)*(((s)+1-1))", image.PositionYParameter.ValueParameter);
            Assert.Equal(new object[] { "1.0", "(((s)+1-1))", true }, Scale(image));
            // Once any size is an expression the extent is by expression: width "8", and height
            // "(2)", the value before the marker.
            Assert.Equal(new object[] { 0.0, 0.0, 0.0, 0.0, "8", "(2)", true }, Extent(image));

            // DoSetNewScale swaps the marker's inner value, s to t, without touching the base
            // values.
            EditorContext.Call(image, "DoSetNewScale", "t");
            Assert.Equal(new object[] { "1.0", "(((t)+1-1))", true }, Scale(image));
            Assert.False(image.IsLockAspectEnabled);
        }

        [Fact]
        public void AnImageFixedInSizeIgnoresTheInstancesScale()
        {
            var symbolDef = EditorContext.Symbol(new Image { SizeX = "4", SizeY = "2", SizeScalable = "%SCALABLE%" });
            // SizeScalable refers to the SCALABLE parameter, whose default decides whether the
            // instance's scale applies to the image.
            symbolDef.ParameterDefinition.Parameters.Add(new Parameter { Identifier = "SCALABLE", DefaultValue = "False" });
            var instance = new SymbolInstance { SymbolDefinition = symbolDef, ScaleX = "3", ScaleY = "3" };
            var image = (ImageGraphicViewModel)new SymbolInstanceViewModel(instance, new EditorContext()).SubSymbolDefinitions[0].SubSymbolDefinitions[0];
            // With SCALABLE false, the instance's ScaleX of 3 is ignored and the width stays 4.
            Assert.Equal("4", image.ImageWidth);

            symbolDef.ParameterDefinition.Parameters[0].DefaultValue = "true";
            // A new view model is built because the width was read when the first one was
            // constructed. With "true" (lowercase, unlike "False") the width becomes 4 × 3 = 12.
            image = (ImageGraphicViewModel)new SymbolInstanceViewModel(instance, new EditorContext()).SubSymbolDefinitions[0].SubSymbolDefinitions[0];
            Assert.Equal("12", image.ImageWidth);
        }

        [Fact]
        public void APathsExtentGrowsByHalfItsLineWeight()
        {
            var path = EditorContext.Graphic(EditorContext.Symbol(new Path { Geometry = "M 0,0 L 10,0 L 10,4", LineWeight = "2", ScaleX = "1.0", ScaleY = "2" }), 0);

            // The path spans (0,0) to (10,4), and half the line weight, 1, is added on every side:
            // -1, -1, 11, 5. The path's ScaleY of 2 does not enter the extent.
            Assert.Equal(new object[] { -1.0, -1.0, 11.0, 5.0, "", "", false }, Extent(path));
        }

        [Fact]
        public void APathScalesThroughItsScaleParameters()
        {
            var path = (PathGraphicViewModel)EditorContext.Graphic(EditorContext.Symbol(new Path { Geometry = "M 0,0 L 1,1", ScaleX = "1.0", ScaleY = "2" }), 0);

            // A path scales through its own scale parameters: ScaleY 2 × 1.5 = 3.
            EditorContext.Call(path.ParentInstance, "DoScaleGeometryHeight", "1.5");
            // The non-numeric width scale is joined as "(1.0) * (%K%)", a different form from the
            // "+1-1" marker used for texts and images.
            EditorContext.Call(path.ParentInstance, "DoScaleGeometryWidth", "%K%");
            Assert.Equal(new object[] { "(1.0) * (%K%)", "3", false }, Scale(path));

            EditorContext.Call(path.ParentInstance, "DoSetNewScale", "5");
            // A new scale of 5 replaces the y scale outright; it is not multiplied onto the
            // earlier 3.
            Assert.Equal("5", path.PathScaleYParameter.ValueParameter);
        }

        [Fact]
        public void APathWithoutCoordinatesHasNoExtent()
        {
            var path = EditorContext.Graphic(EditorContext.Symbol(new Path { Geometry = "", LineWeight = "1" }), 0);

            // An empty geometry has no coordinates to measure. The method's exception arrives
            // wrapped by the reflected call, and IsType requires the inner exception to be exactly
            // Exception, not a subclass.
            var error = Assert.Throws<TargetInvocationException>(() => Extent(path));
            Assert.IsType<Exception>(error.InnerException);
        }
    }
}
