// Stand-in for the map platform's style preview renderer: nothing is drawn; a symbol's extent is the bounds of its paths' coordinates.
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.StylePreview
{
    public class StylePreview
    {
        public StylePreview(IStylePreviewContext context, string featureClass, string geometryProperty, int screenDpi)
        {
            Context = context;
            FeatureClass = featureClass;
            GeometryProperty = geometryProperty;
            ScreenDpi = screenDpi;
        }

        public IStylePreviewContext Context { get; }

        public string FeatureClass { get; }

        public string GeometryProperty { get; }

        public int ScreenDpi { get; }

        /// <summary>
        /// The bounds of the coordinate pairs in the symbol's path geometries, in symbol units with Y up: Top is the
        /// upper edge (largest Y) and Bottom the lower one. False when the symbol has no path coordinates.
        /// </summary>
        public bool GetSymbolExtents(SimpleSymbolDefinition symbolDef, ref RectangleF bounds)
        {
            double[] values = symbolDef.Graphics.GraphicBases.OfType<Path>()
                .SelectMany(path => Regex.Matches(path.Geometry ?? string.Empty, @"-?\d+(\.\d+)?").Cast<Match>())
                .Select(match => double.Parse(match.Value, CultureInfo.InvariantCulture)).ToArray();
            if (values.Length < 2)
                return false;
            double[] xs = values.Where((v, i) => i % 2 == 0).ToArray();
            double[] ys = values.Where((v, i) => i % 2 == 1).ToArray();
            bounds = RectangleF.FromLTRB((float)xs.Min(), (float)ys.Max(), (float)xs.Max(), (float)ys.Min());
            return true;
        }
    }
}
