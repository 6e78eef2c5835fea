using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Map.IM.Data;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.ModelEnabling
{
	/// <summary>
	/// Decides how objects of the industry model are cloned: which classes take no clones, and what cloning a parent
	/// does to the children of a relation.
	/// </summary>
	internal static class CloneModeSelector
	{
		/// <summary>
		/// A read-only class cannot take clones written back into it.
		/// </summary>
		public static bool GetCloningDisallowedForFeatureClass([NotNull] FeatureClass featureClass)
		{
			return featureClass.ReadOnly;
		}

		/// <summary>
		/// Children of a composition (C, P) or cascading inheritance (D) belong to their parent and are cloned with
		/// it; associations (L, N) and other relations clone no children.
		/// </summary>
		public static CloneMode GetCloneModeForRelation([NotNull] Relation relation)
		{
			switch (relation.RelationType)
			{
				case "C":
				case "P":
				case "D":
					return CloneMode.CloneSame;
				default:
					return CloneMode.CloneNone;
			}
		}
	}
}
