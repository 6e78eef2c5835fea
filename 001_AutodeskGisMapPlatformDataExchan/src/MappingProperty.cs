using OSGeo.FDO.Expression;

namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// A source property written into a target property, its value computed by the expression when one is set;
	/// the target expression computes the value written back.
	/// </summary>
	public class MappingProperty
	{
		public MappingProperty(string sourcePropertyName, string targetPropertyName)
		{
			SourcePropertyName = sourcePropertyName;
			TargetPropertyName = targetPropertyName;
		}

		public string SourcePropertyName { get; set; }

		public string TargetPropertyName { get; set; }

		/// <summary>Computes the target value from the source feature; the source value as it is when null.</summary>
		public Expression Expression { get; set; }

		/// <summary>Computes the value written back from the target feature; the target value as it is when null.</summary>
		public Expression TargetExpression { get; set; }
	}
}
