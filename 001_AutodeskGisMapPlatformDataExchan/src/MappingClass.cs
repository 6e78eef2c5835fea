using System.Collections.Generic;
using OSGeo.FDO.Filter;

namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// A source class written into a target class: the features the filter lets through, with their mapped
	/// properties; the reverse filter picks the target features written back.
	/// </summary>
	public class MappingClass
	{
		public MappingClass(string sourceClassName, string targetClassName)
		{
			SourceClassName = sourceClassName;
			TargetClassName = targetClassName;
		}

		public string SourceClassName { get; set; }

		public string TargetClassName { get; set; }

		/// <summary>Picks the source features to write; all when null.</summary>
		public Filter Filter { get; set; }

		/// <summary>Picks the target features to write back; all when null.</summary>
		public Filter ReverseFilter { get; set; }

		public IList<MappingProperty> MappingProperties { get; } = new List<MappingProperty>();
	}
}
