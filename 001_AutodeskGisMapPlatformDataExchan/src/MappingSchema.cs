using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// How the classes of a source schema map to those of a target schema: one mapping class per source class and
	/// target class pair.
	/// </summary>
	public class MappingSchema
	{
		public MappingSchema(string sourceSchemaName, string targetSchemaName)
		{
			SourceSchemaName = sourceSchemaName;
			TargetSchemaName = targetSchemaName;
		}

		public string SourceSchemaName { get; set; }

		public string TargetSchemaName { get; set; }

		public IList<MappingClass> MappingClasses { get; } = new List<MappingClass>();
	}
}
