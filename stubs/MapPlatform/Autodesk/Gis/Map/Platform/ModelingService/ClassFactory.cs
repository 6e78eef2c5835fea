// Stand-in for the map platform's modeling class factory: the one modeling service, and new schemas, classes and utilities.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public static class ClassFactory
    {
        private static readonly IModelingService modelingService = new IModelingService();

        public static IModelingService GetModelingServiceInstance() => modelingService;

        public static ISchema CreateSchema(string name, IConnection connection) => new ISchema(name);

        public static IMsClassCollection CreateMsClassCollection(ISchema schema) => new IMsClassCollection();

        public static IMsUtilityClass CreateMsUtilityClass(string name, long id, UtilityClassType type) => new IMsUtilityClass(name, id, type);

        public static IMsUtility CreateMsUtility(IMsUtilityClass pointStructureClass, IMsUtilityClass lineStructureClass) => new IMsUtility();

        /// <summary>A class over the feature data view <paramref name="fdoClassName"/>, with its properties, showing the query classes.</summary>
        public static IMsClass CreateViewBasedMsClass(string name, IConnection connection, string schemaName, string fdoClassName, IMsClass spatialQueryClass,
            IMsClassCollection nonSpatialQueryClasses, bool readOnly)
        {
            var msClass = new IMsClass(name, readOnly) { ViewBasedClass = true, SpatialQueryClass = spatialQueryClass, NonSpatialQueryClasses = nonSpatialQueryClasses };
            msClass.AddProperties(connection.FindFdoClass(schemaName, fdoClassName), property => property);
            return msClass;
        }

        public static ILookupTable CreateLookupTable(IConnection connection, string schemaName, string className, string idPropertyName)
        {
            connection.FindFdoClass(schemaName, className);
            return new ILookupTable();
        }
    }
}
