using System.Collections.Generic;
using OSGeo.FDO.Filter;

namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// How the classes of a source schema map to those of a target schema: one mapping class per source class and
	/// target class pair.
	/// </summary>
	public class MappingSchema
	{
		public MappingSchema()
		{
		}

		public MappingSchema(string sourceSchemaName, string targetSchemaName)
		{
			SourceSchemaName = sourceSchemaName;
			TargetSchemaName = targetSchemaName;
		}

		public string SourceSchemaName { get; set; }

		public string TargetSchemaName { get; set; }

		public IList<MappingClass> MappingClasses { get; } = new List<MappingClass>();

		/// <summary>The spatial operation that picks the source features of every class; none when null.</summary>
		public SpatialOperations? SpatialOperation { get; private set; }

		/// <summary>The geometry (WKT) the spatial operation tests the features' geometries against; null for all features.</summary>
		public string SpatialFilterGeometry { get; private set; }

		/// <summary>Limits the features of every class to those whose geometry meets the WKT geometry by the operation; a null geometry lifts the limit.</summary>
		public void SetSpatialFilter(SpatialOperations operation, string geometry)
		{
			SpatialOperation = geometry == null ? (SpatialOperations?)null : operation;
			SpatialFilterGeometry = geometry;
		}
	}
}
