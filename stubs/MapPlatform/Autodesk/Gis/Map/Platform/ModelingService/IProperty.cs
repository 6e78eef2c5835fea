// Stand-in for the map platform's modeling property: a property of a modeling class and the feature data property it shows.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IProperty
    {
        internal IProperty(string name, string fdoClassName, string fdoPropertyName, bool qualified, bool isGeometry)
        {
            Name = name;
            FdoClassName = fdoClassName;
            FdoPropertyName = fdoPropertyName;
            OriginalName = qualified ? fdoClassName + "_" + fdoPropertyName : fdoPropertyName;
            IsGeometry = isGeometry;
        }

        public string Name { get; }

        public string Description { get; set; }

        public string FdoClassName { get; }

        public string FdoPropertyName { get; }

        public string OriginalName { get; }

        public bool IsGeometry { get; }

        /// <summary>The data type of a data property.</summary>
        public OSGeo.FDO.Schema.DataType DataType { get; internal set; }
    }
}
