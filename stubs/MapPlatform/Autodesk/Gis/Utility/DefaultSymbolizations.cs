// Stand-in for the map platform's default symbolizations: the plain symbols, label texts, parameters and instances that a style rule starts with.
using System.Linq;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.Utility
{
    /// <summary>
    /// Builds plain symbol definitions, mostly through StandardSymbols.PathSymbol, for callers to
    /// finish: the usage helpers set a new usage object, replacing any already there, and the
    /// alignment helpers add a parameter and point each Text graphic already in the symbol at it.
    /// CreatePointSymbol takes the Square that PointSymbols yields first, with its PointUsage set.
    /// CreateLabelInstance wraps a symbol as CreateInstance does.
    /// </summary>
    public static class DefaultSymbolizations
    {
        /// <summary>The first standard point symbol.</summary>
        public static SimpleSymbolDefinition CreatePointSymbol()
        {
            return (SimpleSymbolDefinition)StandardSymbols.PointSymbols.First();
        }

        public static SimpleSymbolDefinition CreateLineSymbol()
        {
            return StandardSymbols.PathSymbol("Line", "M 0,0 L 10,0");
        }

        public static SimpleSymbolDefinition CreateAreaSymbol()
        {
            return StandardSymbols.PathSymbol("Area", "M 0,0 L 1,0 L 1,1 L 0,1 Z");
        }

        /// <summary>A text of the TEXT parameter whose font height is the FONTHEIGHT parameter.</summary>
        public static SimpleSymbolDefinition CreateRichTextSymbol()
        {
            SimpleSymbolDefinition symbolDef = new SimpleSymbolDefinition { Name = "Label" };
            symbolDef.Graphics.GraphicBases.Add(new Text { Content = "%TEXT%", Height = "%FONTHEIGHT%", PositionX = "0.0", PositionY = "0.0" });
            symbolDef.ParameterDefinition.Parameters.Add(CreateParameter("Text", "TEXT", DataType.String, "'Text'"));
            symbolDef.ParameterDefinition.Parameters.Add(CreateParameter("Text", "FONTHEIGHT", DataType.Double, "4.0"));
            return symbolDef;
        }

        public static void AddPointUsage(SimpleSymbolDefinition symbolDef)
        {
            symbolDef.PointUsage = new PointUsage();
        }

        public static void AddLineUsage(SimpleSymbolDefinition symbolDef)
        {
            symbolDef.LineUsage = new LineUsage();
        }

        public static void AddAreaUsage(SimpleSymbolDefinition symbolDef)
        {
            symbolDef.AreaUsage = new AreaUsage();
        }

        /// <summary>A label follows a line along it and stands at a point otherwise; rich and plain texts take the same usage.</summary>
        public static void AddUsageForLabels(SimpleSymbolDefinition symbolDef, GeometryContextType geometryContextType, bool richText)
        {
            if (geometryContextType == GeometryContextType.Line)
                AddLineUsage(symbolDef);
            else
                AddPointUsage(symbolDef);
        }

        public static Parameter CreateParameter(string description, string identifier, DataType dataType, string defaultValue)
        {
            return new Parameter { Description = description, Identifier = identifier, DataType = dataType, DefaultValue = defaultValue };
        }

        public static void AddHorizontalAlignmentParameter(SimpleSymbolDefinition symbolDef)
        {
            symbolDef.ParameterDefinition.Parameters.Add(CreateParameter("Text", "HORIZONTALALIGNMENT", DataType.String, "'Center'"));
            foreach (Text text in symbolDef.Graphics.GraphicBases.OfType<Text>())
                text.HorizontalAlignment = "%HORIZONTALALIGNMENT%";
        }

        public static void AddVerticalAlignmentParameter(SimpleSymbolDefinition symbolDef)
        {
            symbolDef.ParameterDefinition.Parameters.Add(CreateParameter("Text", "VERTICALALIGNMENT", DataType.String, "'Center'"));
            foreach (Text text in symbolDef.Graphics.GraphicBases.OfType<Text>())
                text.VerticalAlignment = "%VERTICALALIGNMENT%";
        }

        public static SymbolInstance CreateInstance(SimpleSymbolDefinition symbolDef, GeometryContextType geometryContextType)
        {
            return new SymbolInstance { SymbolDefinition = symbolDef, GeometryContext = geometryContextType };
        }

        public static SymbolInstance CreateLabelInstance(SimpleSymbolDefinition symbolDef, GeometryContextType geometryContextType)
        {
            return CreateInstance(symbolDef, geometryContextType);
        }
    }
}
