// Stand-in for the add-data engine's source: a data store read through a feature data connection, its schema, its coordinate systems and how its classes map to the target's.
using System.Collections;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.Context;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public interface IAddDataSource
    {
        string Description { get; set; }

        FdoConnectionInfo ConnectionInfo { get; }

        /// <summary>How the source's classes map to the target's; null until a mapping is made.</summary>
        MappingSchema SchemaMapping { get; set; }

        /// <summary>Whether the mapping names classes the source has.</summary>
        bool IsSchemaMappingValid { get; }

        /// <summary>Whether the source takes the changes written back after the exchange.</summary>
        bool IsMergeBackSource { get; set; }

        bool SupportsMergeBack { get; }

        bool IsDuplicatable { get; }

        bool Is1ToManyFeatureMappingAllowed { get; }

        bool IsManyTo1FeatureMappingAllowed { get; }

        /// <summary>The coordinate system of the source's first spatial context (its override when set); empty when it has none.</summary>
        string CoordinateSystemDescription { get; }

        CSOverridingContextList CoordinateSystemList { get; }

        /// <summary>Takes the coordinate system overrides of the list.</summary>
        void UpdateCoordinateSystemOverriding(CSOverridingContextList list);

        /// <summary>The source's open connection.</summary>
        IConnection CreateOpenSourceConnection();

        FeatureSchemaCollection GetSchemaList();

        /// <summary>Takes the profile's mapping; with <paramref name="checkClasses"/> only when the source has its classes.</summary>
        bool LoadProfile(AddDataProfileSchema profileSchema, bool checkClasses);

        /// <summary>The distinct values of the property in the class.</summary>
        IEnumerable GetAttributeValues(string className, string propertyName, DataType dataType);

        /// <summary>A value the property has in the class, or null.</summary>
        object GetSampleAttributeValue(string className, string propertyName);
    }
}
