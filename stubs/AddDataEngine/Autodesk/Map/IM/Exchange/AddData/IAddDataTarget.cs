// Stand-in for the add-data engine's target: the data store features are written into, its schema, and what was written.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;
using OSGeo.FDO.Connections;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public interface IAddDataTarget
    {
        /// <summary>The connection the target's classes are read through.</summary>
        IConnection Connection { get; }

        DataModels DataModels { get; }

        /// <summary>The domain the property's values come from, or null.</summary>
        Domain GetAttributeValueDomain(string className, string propertyName);

        /// <summary>The model names the class's features take.</summary>
        System.Collections.Generic.IList<string> GetModelNames(string className);

        /// <summary>Bit flags of how the source's classes may be written into the target.</summary>
        int GetExchangeOptions(IAddDataSource source);

        string CoordinateSystemCode { get; }

        /// <summary>Writes a feature into the class; the values are by the class's property names.</summary>
        void InsertFeature(string className, System.Collections.Generic.IDictionary<string, object> values);

        long InsertedFeatureCount { get; }

        /// <summary>The extent of the geometries written.</summary>
        BoundingCube BoundingCube { get; }

        /// <summary>Forgets what was written.</summary>
        void Cleanup();
    }
}
