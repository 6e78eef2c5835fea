using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// What a data exchange copies: one mapping schema per pair of source and target schemas.
	/// </summary>
	public class MappingConfiguration
	{
		public IList<MappingSchema> MappingSchemas { get; } = new List<MappingSchema>();
	}
}
