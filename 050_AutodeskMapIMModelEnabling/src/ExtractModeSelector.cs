using System.Collections.Generic;
using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL.Schema;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.ModelEnabling
{
	/// <summary>
	/// Decides what extracting objects of a relation takes along: an extracted child always takes its parent, so that
	/// its reference stays valid; an extracted parent takes its children only where they belong to it (C, P, D) and
	/// their class can be written back (neither read-only nor a view). The classes that are not extracted backwards
	/// are worked out once per industry model and kept until the cache is cleared.
	/// </summary>
	internal static class ExtractModeSelector
	{
		private static readonly Dictionary<TBConnection, HashSet<string>> classesNotToExtractBackwards = new Dictionary<TBConnection, HashSet<string>>();

		public static void ClearClassesNotToExtractBackwardsCache([NotNull] TBConnection tbConnection)
		{
			lock (classesNotToExtractBackwards)
			{
				classesNotToExtractBackwards.Remove(tbConnection);
			}
		}

		public static KeyValuePair<ExtractMode, ExtractBackwardsMode> GetExtractModeForRelation([NotNull] Relation relation, [NotNull] TBConnection tbConnection)
		{
			ExtractBackwardsMode backwards = ExtractBackwardsMode.None;
			if ((relation.RelationType == "C" || relation.RelationType == "P" || relation.RelationType == "D")
				&& !GetClassesNotToExtractBackwards(tbConnection).Contains(relation.ChildTableName))
			{
				backwards = ExtractBackwardsMode.ManyToOne;
			}
			return new KeyValuePair<ExtractMode, ExtractBackwardsMode>(ExtractMode.ManyToOne, backwards);
		}

		private static HashSet<string> GetClassesNotToExtractBackwards(TBConnection tbConnection)
		{
			lock (classesNotToExtractBackwards)
			{
				HashSet<string> names;
				if (!classesNotToExtractBackwards.TryGetValue(tbConnection, out names))
				{
					names = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
					ISchemaInfo schemaInfo = tbConnection.GetSchemaInfo();
					foreach (FeatureClass featureClass in tbConnection.FeatureClasses)
					{
						ITable table;
						if (featureClass.ReadOnly || (schemaInfo.TryGetTable(featureClass.Name, out table) && table.IsView))
						{
							names.Add(featureClass.Name);
						}
					}
					classesNotToExtractBackwards.Add(tbConnection, names);
				}
				return names;
			}
		}
	}
}
