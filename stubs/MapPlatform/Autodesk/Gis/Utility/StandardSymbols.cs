// Stand-in for the map platform's standard symbol library: point symbols of one path each, made anew on every read.
using System.Collections.Generic;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.Utility
{
    /// <summary>
    /// PathSymbol wraps one Path of unit scale and zero line weight; PointSymbol adds a PointUsage
    /// to that symbol.
    /// </summary>
    public static class StandardSymbols
    {
        public static IEnumerable<SymbolDefinitionBase> PointSymbols
        {
            get
            {
                yield return PointSymbol("Square", "M -1,-1 L 1,-1 L 1,1 L -1,1 Z");
                yield return PointSymbol("Triangle", "M -1,-1 L 1,-1 L 0,1 Z");
                yield return PointSymbol("Cross", "M -1,0 L 1,0 M 0,-1 L 0,1");
            }
        }

        internal static SimpleSymbolDefinition PathSymbol(string name, string geometry)
        {
            SimpleSymbolDefinition symbolDef = new SimpleSymbolDefinition { Name = name };
            symbolDef.Graphics.GraphicBases.Add(new Path { Geometry = geometry, LineWeight = "0.0", ScaleX = "1.0", ScaleY = "1.0" });
            return symbolDef;
        }

        private static SimpleSymbolDefinition PointSymbol(string name, string geometry)
        {
            SimpleSymbolDefinition symbolDef = PathSymbol(name, geometry);
            symbolDef.PointUsage = new PointUsage();
            return symbolDef;
        }
    }
}
