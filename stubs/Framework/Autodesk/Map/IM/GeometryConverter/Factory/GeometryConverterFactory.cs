// Stand-in for the framework's converter factory: hands out the converter class of a part, found by name.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.GeometryConverter.API;

namespace Autodesk.Map.IM.GeometryConverter.Factory
{
    public class GeometryConverterFactory
    {
        public enum ConverterType
        {
            Geometry,
            TopobaseFdo,
            MgConverter,
            ACAD,
            Fgf,
            GwsConverter,
            Mg2Theta
        }

        private const string AcadConverter = "Autodesk.Map.IM.GeometryConverter.AutoCAD.Converter, Autodesk.Map.IM.GeometryConverter.AutoCAD";

        /// <summary>The converter class of each kind, as "type, assembly" of the part that holds it.</summary>
        private static readonly Dictionary<ConverterType, string> converterClasses = new Dictionary<ConverterType, string>
        {
            { ConverterType.ACAD, AcadConverter },
            { ConverterType.MgConverter, AcadConverter },
            { ConverterType.Geometry, AcadConverter },
            { ConverterType.Fgf, "Autodesk.Map.IM.GeometryConverter.Fgf.FgfConverter, Stubs.Framework" },
            { ConverterType.Mg2Theta, "Autodesk.Map.IM.GeometryConverter.Mg.MgConverter, Stubs.Framework" },
        };

        public static GeometryConverterFactory Instance { get; } = new GeometryConverterFactory();

        public IConverter GetConverter(ConverterType type) => CreateConverter(type);

        public IConverter CreateConverter(ConverterType type)
        {
            string className;
            if (!converterClasses.TryGetValue(type, out className))
            {
                throw new NotSupportedException("No geometry converter is known for " + type + ".");
            }
            string typeName = className.Substring(0, className.IndexOf(','));
            Type converterClass = null;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                converterClass = converterClass ?? assembly.GetType(typeName);
            }
            converterClass = converterClass ?? Type.GetType(className, true);
            return (IConverter)Activator.CreateInstance(converterClass);
        }
    }
}
