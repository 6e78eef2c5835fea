using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.ModelEnabling.Properties;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using OSGeo.MapGuide;
using ITable = Autodesk.Map.IM.Data.DAL.Schema.ITable;
using IConnection = OSGeo.FDO.Connections.IConnection;
using FeatureClass = Autodesk.Map.IM.Data.FeatureClass;

namespace Autodesk.Map.IM.ModelEnabling
{
	/// <summary>
	/// A class encapsulating all the functions to create a model enabled schema from the schema of an industry model
	/// </summary>
	public class ModelEnabler : IDisposable
	{
		#region Public Constants
		/// <summary>
		/// Name of the industry model schema in the schema collection of the modeling service
		/// </summary>
		[NotNull]
		public const string IndustryModelSchemaName = "IndustryModelSchema";
		#endregion

		#region SubType "ModelEnabler"
		#region Fields
		private TBConnection tbConnection;
		private IModelingService modelingService;
		private Autodesk.Gis.Map.Platform.ModelingService.IConnection msConnection;
		private string itemCurrentlyProcessed;
		private bool isDisposed;
		#endregion


		#region Constructors
		/// <summary>
		/// Model Enabler Constructor
		/// </summary>
		/// <param name="tbConnection">The industry model (i.e. map) for which a modeling service is requested</param>
		public ModelEnabler([NotNull] TBConnection tbConnection)
		{
			if (tbConnection == null)
				throw new ArgumentNullException("tbConnection");

			// The resource identifier comes from the industry model's feature source, so the
			// modeling service works on the same FDO data as the map.
			var fs = new MgResourceIdentifier(tbConnection.FeatureSource);
			var featureService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as AcMapFeatureService;
			// The "as" cast yields null when the factory returns another service type, so this
			// check also covers a null result.
			if (!(featureService is AcMapFeatureService))
				throw new ApplicationException("Failed to get AcMapFeatureService from AcMapServiceFactory");

			var conn = featureService.GetFdoConnection(fs);
			if (conn == null)
				throw new ApplicationException("Failed to get FDO connection from AcMapFeatureService");

			// Both constructors end here, so the modeling service connection is always added
			// before any other member is used.
			InitializeMembers(tbConnection, conn);
		}

		/// <summary>
		/// Model Enabler Constructor
		/// </summary>
		/// <param name="tbConnection">The industry model (i.e. map) for which a modeling service is requested</param>
		/// <param name="fdoConnection">An optional Feature Data Object Connection passed from the extension writer. This allows him to add query classes via an FDO instance</param>
		public ModelEnabler([NotNull] TBConnection tbConnection, [NotNull] IConnection fdoConnection)
		{
			if (tbConnection == null)
				throw new ArgumentNullException("tbConnection");
			if (fdoConnection == null)
				throw new ArgumentNullException("fdoConnection");

			InitializeMembers(tbConnection, fdoConnection);
		}

		/// <summary>
		/// Model Enabler Destructor
		/// </summary>
		~ModelEnabler()
		{
			if (tbConnection != null)
			{
				// The finalizer only clears the backwards-extract cache; the modeling service
				// connection is not removed here because it is a managed object that may already
				// be finalized.
				ExtractModeSelector.ClearClassesNotToExtractBackwardsCache(tbConnection);
			}
		}

		/// <summary>
		/// Initializes all class members. Should be called in the constructor after initializing all the parameters
		/// </summary>
		private void InitializeMembers([NotNull] TBConnection tbConnection, [NotNull] IConnection fdoConnection)
		{
			this.tbConnection = tbConnection;
			modelingService = ClassFactory.GetModelingServiceInstance();
			// The connection registered here must be removed from the same service on dispose, or
			// it stays in the service's connection list.
			msConnection = modelingService.AddConnection(fdoConnection, false);
		}
		#endregion


		#region IDisposable Implementation
		/// <summary>
		/// Releases all resources used by this class.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already cleared the cache, so the finalizer would only repeat that
			// work.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases resources used by this class.
		/// </summary>
		/// <param name="disposing">Whether to release the unmanaged resources or not.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (tbConnection != null)
				{
					// The cache is cleared on both the dispose and the finalizer path, because it
					// is keyed by the connection and outlives this instance.
					ExtractModeSelector.ClearClassesNotToExtractBackwardsCache(tbConnection);
				}

				if (disposing)
				{
					if (msConnection != null)
					{
						if (modelingService != null)
						{
							// Remove the connection from the service before disposing it, so the
							// service never holds a disposed connection.
							modelingService.RemoveConnection(msConnection);
						}
						msConnection.Dispose();
						msConnection = null;
					}
					modelingService = null;
					tbConnection = null;
				}
				// Setting the flag last makes a second Dispose call a no-op, so RemoveConnection
				// is not called twice.
				isDisposed = true;
			}
		}
		#endregion
		#endregion


		#region Methods
		/// <summary>
		/// Populates the modeling service with definition objects read from the industry model (i.e. map)
		/// </summary>
		/// <exception cref="ModelEnablerInitializationFailedException"></exception>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Guarantees that always an exception is thrown if something goes wrong in this function")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complex algorithm cannot be simplified")]
		public void InitializeModelingService()
		{
			try
			{
				// Reset first: if any later step throws, IsInitialized stays false.
				IsInitialized = false;

				ISchemaCollection schemaCollection = msConnection.SchemaCollection;
				ISchema irkSchema = schemaCollection.FindItem(IndustryModelSchemaName);
				if (irkSchema != null)
				{
					// An existing schema from an earlier run is dropped so that calling this
					// method again rebuilds the schema from scratch rather than mixing old and new
					// classes.
					schemaCollection.Remove(irkSchema);
				}

				// The new schema is only added to the collection at the end, so a failure part way
				// through leaves no half-built schema in the service.
				ISchema schema = ClassFactory.CreateSchema(IndustryModelSchemaName, msConnection);
				schema.Description = tbConnection.DocumentName;
				IMsClassCollection classCollection = schema.ClassCollection;

				// Clear the cache before the relations are read, so extract modes are worked out
				// from the current model and not an earlier run.
				ExtractModeSelector.ClearClassesNotToExtractBackwardsCache(tbConnection);

				// Collect all the FeatureClasses currently referenced by topologies from their corresponding list
				// Required to check if a class must be marked a cloning disallowed further below
				IList<long> fcIdsReferencedByTopologies = new List<long>();
				foreach (Topology topology in tbConnection.Topologies)
				{
					foreach (FeatureClass fc in topology.SupportFeatureClasses)
					{
						// Duplicates are allowed here because the list is only used for Contains
						// checks.
						fcIdsReferencedByTopologies.Add(fc.ID);
					}
				}

				// Determine logical topology classes. The following lists will contain IDs of feature classes that belong to a logical topology
				List<long> lcIds = new List<long>();

				// Collect all the FeatureClasses that form a logical topology
				foreach (Topology topology in tbConnection.Topologies)
				{
					TopologyType topologyType = topology.Type;
					if (topologyType == TopologyType.Logical)
					{
						foreach (TopologyDef topoDef in topology.GetTopologyDefs(TopologyDef.DefTypeEnum.StationReference))
						{
							var fcId = topoDef.FeatureClassID;
							// The lookup can return null for an ID with no matching feature class;
							// such definitions are skipped.
							var fc = tbConnection.FeatureClasses[fcId];
							if (fc != null)
							{
								lcIds.Add(fc.ID);
							}
						}
					}
				}

				// The following list will contain IDs of feature classes that need not be processed in a second run, either because they
				// are referenced in other tables (geometry feature classes) or because they already have a corresponding class (logical
				// class) in the ModelingService
				IList<long> ignoredFcIds = new List<long>();

				// The following map will contain information about which classes to create relations between. It maps every schema name to the
				// corresponding classes. If the schema name is part of a logical class (i.e. both the geometry and attribute schema names),
				// two entries will be created, each mapping to the logical class
				// e.g.: the very first utilities table contains the schema name 'LIB_UT_PIPE_GEOM_VIEW' that maps to the utility structure type
				// class 'VIP_UT_PIPE_LINELINE', and 'LIB_UT_PIPE_ATTR_DD_VIEW' mapping to the same class 'VIP_UT_PIPE_LINELINE'
				Dictionary<string, IList<IMsClass>> schemaNames = new Dictionary<string, IList<IMsClass>>();

				// In order to prevent creating simple class relations between classes that are already handled as logical classes, we record their names
				// in the following hash set.
				var logicalClassNames = new HashSet<string>();

				// In order to handle the entire schema processing, we take the easy route writing two loops:
				//   1. Create all classes
				//   2. Create the relationships between the created classes

				UpdateProgressIndicator(Resources.ProgressIndicatorCreatingSchemaClassesMessage);
				// First pass: create every class. Relationships are only made in the second pass,
				// because they need both end classes to exist already.
				foreach (Utility utility in tbConnection.Utilities)
				{
					// Create lineStructure and pointStructure (UtilityClasses) as part of utilities
					IMsUtilityClass lineStructureClass = null;
					if (utility.LineFeatureClass != null)
					{
						lineStructureClass = ClassFactory.CreateMsUtilityClass(utility.LineFeatureClass.Name, (int)utility.LineFeatureClassID, UtilityClassType.Line);
						// Utility structure classes are marked as handled so the simple-class loop
						// below does not create a second class for them.
						if (!ignoredFcIds.Contains(utility.LineFeatureClassID))
						{
							ignoredFcIds.Add(utility.LineFeatureClassID);
						}
					}

					IMsUtilityClass pointStructureClass = null;
					if (utility.PointFeatureClass != null)
					{
						pointStructureClass = ClassFactory.CreateMsUtilityClass(utility.PointFeatureClass.Name, (int)utility.PointFeatureClassID, UtilityClassType.Point);
						if (!ignoredFcIds.Contains(utility.PointFeatureClassID))
						{
							ignoredFcIds.Add(utility.PointFeatureClassID);
						}
					}

					IMsUtility msUtility = ClassFactory.CreateMsUtility(pointStructureClass, lineStructureClass);
					schema.UtilityCollection.Add(msUtility);

					var relevantFeatureClassTypes = new List<FeatureClassType>
					{
						FeatureClassType.UtilityLine,
						FeatureClassType.UtilityPoint
					};
					// Go through all line and point structure types first, since their relationships to other classes are defined as Composition in Autodesk Map IM
					foreach (FeatureClassType utilStructTypeItem in relevantFeatureClassTypes)
					{
						IList<FeatureClass> utilityStructureTypes = utility.Dictionary.GetFeatureClasses(utilStructTypeItem);
						foreach (FeatureClass utilityStructureType in utilityStructureTypes)
						{
							UtilityEntity utilityEntity = utility.Dictionary[utilityStructureType];
							if (utilityEntity != null)
							{
								FeatureClass geometryFeatureClass = utilityEntity.GeomFeatureClass;
								FeatureClass attributeFeatureClass = utilityEntity.AttrFeatureClass;
								// This name is recorded so the error message says which item was
								// being processed if a later step throws.
								itemCurrentlyProcessed = attributeFeatureClass.Name;

								// In order to handle this case, a virtual class (combined) is created for all pair utilities. The virtual class combines both the attribute and the geometry view. No extract must happen to this virtual class.
								// For all other usages of this class, the view classes are relevant. For this reason, extract must also be handled from the view classes towards this virtual class (backwards Extract ).

								// Create the virtual combined logical class and the view class, add the virtual combined one to the schema
								IMsClass logicalCombinedClass = CreateLogicalClassForUtilityFeatureClass(geometryFeatureClass, attributeFeatureClass);
								// Only the combined logical class goes into the class collection;
								// the attribute class is added as a utility class of msUtility
								// instead.
								classCollection.Add(logicalCombinedClass);

								// Make sure we use the right modeling service terms (Line/Point) depending on the desired type of utility. This is needed because types can be mixed in utilities.
								UtilityClassType utilityType = UtilityClassType.Point;
								if (geometryFeatureClass.Type == FeatureClassType.UtilityLine)
								{
									utilityType = UtilityClassType.Line;
								}
								IMsUtilityClass utilityClass = ClassFactory.CreateMsUtilityClass(attributeFeatureClass.Name, attributeFeatureClass.ID, utilityType);
								msUtility.UtilityClasses.Add(utilityClass);

								var logicalClass = logicalCombinedClass;

								// Record all schema names to be able to create the relationships in the second loop. Since we handle a pair of classes (logical class), the above both mappings are created

								// Record all the class names that are part of a logical class
								string logicalClassCandidateName1 = geometryFeatureClass.Name + attributeFeatureClass.Name;
								// Both orders of the pair name are stored, so the relation pass
								// can match a geometry-to-attribute relation in either direction
								// and skip it, since the logical class already joins the two.
								if (!logicalClassNames.Contains(logicalClassCandidateName1))
								{
									logicalClassNames.Add(logicalClassCandidateName1);
								}
								string logicalClassCandidateName2 = attributeFeatureClass.Name + geometryFeatureClass.Name;
								if (!logicalClassNames.Contains(logicalClassCandidateName2))
								{
									logicalClassNames.Add(logicalClassCandidateName2);
								}

								// Record all the schema names of this logical class to map the a logical class
								if (!schemaNames.ContainsKey(geometryFeatureClass.Name))
								{
									var itemsToRememberForSchemaName = new List<IMsClass>();
									schemaNames.Add(geometryFeatureClass.Name, itemsToRememberForSchemaName);
								}
								// One schema name can map to several logical classes, so relations
								// with that table fan out to every class in this list.
								schemaNames[geometryFeatureClass.Name].Add(logicalClass);

								if (!schemaNames.ContainsKey(attributeFeatureClass.Name))
								{
									var itemsToRememberForSchemaName = new List<IMsClass>();
									schemaNames.Add(attributeFeatureClass.Name, itemsToRememberForSchemaName);
								}
								schemaNames[attributeFeatureClass.Name].Add(logicalClass);
							}

							// Take note that we created the entity to avoid creating a simple class for it in the second run
							ignoredFcIds.Add(utilityStructureType.ID);
						}
					}
				}

				// Now go through all remaining classes first and add those that represent simple tables, i.e. classes already existing in FDO
				var viewBasedClassesToBeCreated = new Dictionary<FeatureClass, ICollection<ITable>>();
				foreach (FeatureClass featureClass in tbConnection.FeatureClasses)
				{
					if (!ignoredFcIds.Contains(featureClass.ID))
					{
						// Feature classes with no matching table in the schema info are skipped
						// and get no modeling class.
						ISchemaInfo schemaInfo = tbConnection.GetSchemaInfo();
						if (schemaInfo.TryGetTable(featureClass.Name, out ITable table))
						{
							if (table.IsView)
							{
								// Views are held back until every table class exists, because a
								// view-based class can only reference target classes that are
								// already in the collection.
								viewBasedClassesToBeCreated.Add(featureClass, table.ViewTargets);
							}
							else
							{
								itemCurrentlyProcessed = featureClass.Name;

								// We want to distinguish between classes that are part of a logical topology and that are not in the FdoClassView, since a logical class that has been
								// created might also be referencable by a station references property, meaning that the FeatureClass has an entry in the lcIds list even though the FDO class does not exist.
								// If FeatureClass is only part of a logical topology, it should not be marked as 'IsLogicalTopologyClass'.
								bool isLogicalTopologyClass = lcIds.Contains(featureClass.ID);

								// We must not load fields in this point. While the ModelingService expects Properties to be loaded to create properties it is not a good place here.
								// The Extension framework has several items that rely in Properties to be missing. Like the FillStack.
								IMsClass msClass = CreateSimpleClassForTBFeatureClass(featureClass, isLogicalTopologyClass);

								// Classes used by a topology always get cloning disallowed,
								// whatever the clone mode selector would return.
								if (fcIdsReferencedByTopologies.Contains(featureClass.ID))
								{
									// Pipe featureclass is in FdoClassView. If true, we set CloningDisallowed always to 'true', to prevent WriteBack.
									msClass.CloningDisallowed = true;
								}
								else
								{
									bool cloningDisallowedForFeatureClass = CloneModeSelector.GetCloningDisallowedForFeatureClass(featureClass);
									msClass.CloningDisallowed = cloningDisallowedForFeatureClass;
								}

								classCollection.Add(msClass);
							}
						}
					}
				}

				foreach (var item in viewBasedClassesToBeCreated)
				{
					var featureClass = item.Key;
					var targets = item.Value;
					var targetMsClasses = ClassFactory.CreateMsClassCollection(schema);
					itemCurrentlyProcessed = featureClass.Name;
					foreach (ITable t in targets)
					{
						var msClass = classCollection.FindItem(t.Name);
						if (msClass != null)
						{
							// Targets with no class in the collection are left out, so the view
							// class is built only from the targets that were created.
							targetMsClasses.Add(msClass);
						}
					}
					var viewBasedClass = CreateViewBasedClassForTBView(featureClass, targetMsClasses);
					if (viewBasedClass != null)
					{
						// Null means one of the targets is itself view based; no class is added
						// for this view.
						classCollection.Add(viewBasedClass);
					}
				}

				UpdateProgressIndicator(Resources.ProgressIndicatorCreatingSchemaRelationsMessage);
				foreach (Relation relation in tbConnection.Relations)
				{
					// We only handle valid relations of type feature-feature and feature-domain
					if (relation.Active && !relation.RelationToDomain && relation.RelationBetweenFeatureClasses)
					{
						itemCurrentlyProcessed = relation.ParentTableName + "-" + relation.ChildTableName;
						if (!string.IsNullOrEmpty(relation.ParentTableName) && !string.IsNullOrEmpty(relation.ChildTableName))
						{
							string parentSchemaName = relation.ParentTableName;
							string childSchemaName = relation.ChildTableName;

							bool isParentSchemaNameDirectlyContained = classCollection.Contains(parentSchemaName);
							bool isChildSchemaNameDirectlyContained = classCollection.Contains(childSchemaName);
							bool isParentSchemaNameLogical = schemaNames.ContainsKey(parentSchemaName);
							bool isChildSchemaNameLogical = schemaNames.ContainsKey(childSchemaName);

							// A name in both the class collection and schemaNames is handled by
							// the logical branches below, not as a simple class.
							if ((isParentSchemaNameDirectlyContained) && (isChildSchemaNameDirectlyContained) && !isParentSchemaNameLogical && !isChildSchemaNameLogical)
							{
								// Simple case: Create a relationship between the two classes. Both classes are contained simple classes
								IMsClass parentMsClass = classCollection[parentSchemaName];
								IMsClass childMsClass = classCollection[childSchemaName];

								CreateMsClassRelationship(relation, parentMsClass, childMsClass);
							}
							else if (isParentSchemaNameLogical && !isChildSchemaNameLogical)
							{
								// Create a relationship for all utilities of the parent schema name to the child schema name
								if (isChildSchemaNameDirectlyContained)
								{
									var childMsClass = classCollection[childSchemaName];
									var logicalClasses = schemaNames[parentSchemaName];
									foreach (var logicalClass in logicalClasses)
									{
										CreateMsClassRelationship(relation, logicalClass, childMsClass);
									}
								}
								// A logical parent whose child has no class creates nothing, and
								// the relation is not handled by any other branch.
								continue;
							}
							else if (isChildSchemaNameLogical && !isParentSchemaNameLogical && isParentSchemaNameDirectlyContained)
							{
								// Create a relationship for all utilities of the child schema name from the parent schema name
								if (isChildSchemaNameLogical)
								{
									var parentMsClass = classCollection[parentSchemaName];
									var logicalClasses = schemaNames[childSchemaName];
									foreach (var logicalClass in logicalClasses)
									{
										CreateMsClassRelationship(relation, parentMsClass, logicalClass);
									}
								}
								continue;
							}
							else if (isParentSchemaNameLogical && isChildSchemaNameLogical)
							{
								// Create a relationship for all utilities between both schema names
								var relationshipAlreadyExists = logicalClassNames.Contains(parentSchemaName + childSchemaName);
								if (!relationshipAlreadyExists)
								{
									var parentClasses = schemaNames[parentSchemaName];
									var childClasses = schemaNames[childSchemaName];
									foreach (var parentClass in parentClasses)
									{
										foreach (var childClass in childClasses)
										{
											CreateMsClassRelationship(relation, parentClass, childClass);
										}
									}
								}
								continue;
							}
						}
					}
				}

				// The schema is published only after every class and relationship has been built.
				schemaCollection.Add(schema);
				IsInitialized = true;
			}
			catch (System.Exception err)
			{
				// The message always names the item being processed, so the failing class or
				// relation can be found.
				var message = err.Message != null ? string.Format(Resources.ExceptionModelEnablerInitializationFailedDetailled, itemCurrentlyProcessed, err.Message) : string.Format(Resources.ExceptionModelEnablerInitializationFailedSimple, itemCurrentlyProcessed);
				throw new ModelEnablerInitializationFailedException(message, err);
			}
		}

		/// <summary>
		/// Creates a many-to-one relationship between parentMsClass and childMsClass and adds it to the modeling service
		/// </summary>
		private void CreateMsClassRelationship(Relation relation, [NotNull] IMsClass parentMsClass, [NotNull] IMsClass childMsClass)
		{
			// Fan-out in the caller can give both sides the same logical class, so such pairs are
			// skipped.
			if (parentMsClass.Name.Equals(childMsClass.Name))
			{
				// No need to create a relationship to self
				return;
			}

			string parentSchemaName = relation.ParentTableName;
			string childSchemaName = relation.ChildTableName;

			string parentAttributeName = relation.ParentColumnName;
			string childAttributeName = relation.ChildColumnName;

			if (parentMsClass.LogicalClass)
			{
				// Logical classes expose columns under changed property names; the table-qualified
				// column name is mapped to that name.
				parentAttributeName = parentMsClass.GetPropertyNameByFullFdoName(parentSchemaName, parentAttributeName);
			}
			if (childMsClass.LogicalClass)
			{
				childAttributeName = childMsClass.GetPropertyNameByFullFdoName(childSchemaName, childAttributeName);
			}

			// A column the logical class does not expose maps to an empty name; the relationship
			// is then skipped instead of failing.
			if (string.IsNullOrEmpty(parentAttributeName) || string.IsNullOrEmpty(childAttributeName))
			{
				return;
			}

			// The relation ID is added so two relations between the same pair of classes get
			// distinct names; for example, child A, parent B and ID 7 give "A-B-7".
			string relationshipName = string.Format("{0}-{1}-{2}", childMsClass.Name, parentMsClass.Name, relation.ID);
			itemCurrentlyProcessed = relationshipName;

			// Some relations exist between different views on the same table (e.g. LIB_SCH_MEM_PK: LIB_UT_MHOLE_ATTR_DD_VIEW - LIB_UT_MHOLE_VW).
			// In that case, directly return because FDO doesn't like relationships between the same classes
			if (parentSchemaName.Equals(childSchemaName, StringComparison.InvariantCultureIgnoreCase))
			{
				return;
			}

			DeleteRule deleteRule;
			string dataModelRelationType = relation.RelationType;
			switch (dataModelRelationType)
			{
				case "L":
				case "N":
					// Association
					deleteRule = DeleteRule.DeleteRule_Break;
					break;
				case "D":
					// Cascading Inheritance
					deleteRule = DeleteRule.DeleteRule_Cascade;
					break;
				case "C":
				case "P":
					// ML-NI Inheritance/Composition
					deleteRule = DeleteRule.DeleteRule_Prevent;
					break;
				// Unknown relation types get the strictest rule, Prevent, the same as composition.
				default:
					deleteRule = DeleteRule.DeleteRule_Prevent;
					break;
			}

			// Establish defaults
			CloneMode extractMode = CloneModeSelector.GetCloneModeForRelation(relation);
			const CloneBackwardsMode extractBackwardsMode = CloneBackwardsMode.CloneSame;

			// Determine the extract and extract backwards mode
			KeyValuePair<ExtractMode, ExtractBackwardsMode> modes = ExtractModeSelector.GetExtractModeForRelation(relation, tbConnection);
			ExtractMode extractModeFdo = modes.Key;
			ExtractBackwardsMode extractBackwardsModeFdo = modes.Value;

			// Check whether the relationship is in a compound
			// Current problem:
			//   If two feature classes have a relation via a compound, the relationship is stored with the locatables in the compound file definition,
			//   i.e. from SchemaName a property called 'FID_LIB_UT_ANIMAL_TAG_LIN' is added pointing to the view class LIB_UT_ANIMAL_TAG_LIN_VIEW.
			//   For the relationship to work, the property needs to point to the geometric feature class, not the view (which is not what you want because a view cannot be opened for editing)
			//   After writing back an entity that references another feature class via compound mechanism and uses the auto-increment mechanism of the underlying database, the references will be absent.
			//
			// How do we fix that?
			//   1. In general, a class should have a WriteBack property that points to itself. However, the SchemaUtilites class is a view class implemented on several underlying feature classes. In this
			//      case, there is no such convention implemented (i.e. the view data contains all the information to identify a row in the underlying class, but no convention has been imposed how to store
			//      this information in the view itself). Since all SchemaUtilities classes form a hierarchy this is not the biggest problem.
			//   2. For all other references, it is generally not advisable to point to the original class instead of the view class (say, from LIB_UT_ANIMAL_TAG_LIN to LIB_UT_ANIMAL_TAG_VIEW) because
			//      if one would like to see the LIB_UT_ANIMAL_TAG_LIN_VIEW attributes as part of LIB_UT_ANIMAL_TAG_LIN_ATTR_DD_VIEW, which information is shown in the 'cloned through' entries?
			//      The entry would refer to LIB_UT_ANIMAL_TAG_LIN which in generally is not known to the user.
			//
			// Proposal: extension writers should call the property in their compound LIB_UT_ANIMAL_TAG_LIN also like the view 'LIB_UT_ANIMAL_TAG_LIN_VIEW'
			//
			// How to fix here:
			//   -> Determine if the relationship is via a compound, dynamically change the clone mode to CloneThrough
			FeatureClass parentFeatureClass = tbConnection.FeatureClasses[parentSchemaName];
			FeatureClass childFeatureClass = tbConnection.FeatureClasses[childSchemaName];
			// Only a compound parent is checked. The clone mode is changed only when a compound in
			// the model has exactly this parent and child pair.
			if (parentFeatureClass != null && childFeatureClass != null && parentFeatureClass.Type == FeatureClassType.Compound)
			{
				foreach (Compound compound in tbConnection.Compounds)
				{
					if (compound.ParentFeatureClass == parentFeatureClass)
					{
						var compoundChild = compound.ChildFeatureClass;
						if (compoundChild == childFeatureClass)
						{
							extractMode = CloneMode.CloneThrough;
							break;
						}
					}
				}
			}

			// The child class and attribute come first, because the relationship is many-to-one
			// from the child to the parent.
			msConnection.CreateRelationship(relationshipName, childMsClass, childAttributeName, parentMsClass, parentAttributeName, deleteRule,
				extractMode, extractBackwardsMode, extractModeFdo, extractBackwardsModeFdo);
		}

		/// <summary>
		/// Updates the progress indicator with the specified message
		/// </summary>
		/// <param name="message">The message to be displayed</param>
		private void UpdateProgressIndicator(string message)
		{
			// An indicator that is not running is left untouched, so this class never starts
			// progress display by itself.
			if (ModelEnablerProgressIndicator == null || !ModelEnablerProgressIndicator.IsInProgress())
			{
				return;
			}

			ModelEnablerProgressIndicator.Message = message;
		}

		/// <summary>
		/// Creates a new lookup table in the modeling service
		/// <para>It is an integral part of the modeling service so don't forget to use the lookup table in some way later on.</para>
		/// </summary>
		/// <param name="domain">The domain to take the name into account</param>
		/// <returns>The new lookup table from the modeling service</returns>
		[NotNull]
		private ILookupTable CreateLookupTable([NotNull] Domain domain)
		{
			var schemaName = GetFeatureClassSchemaName(domain.Name);
			ILookupTable lookupTable = ClassFactory.CreateLookupTable(msConnection, schemaName, domain.Name, "ID");
			return lookupTable;
		}

		/// <summary>
		/// Creates a new simple class for a feature class in the model enabler that has a one-to-one relation to a class in the feature class with equal name in the FDO schema of the underlying data source
		/// </summary>
		/// <param name="featureClass">The feature class to create a class for.
		/// It must have 1:1 correspondence to a class in the feature class with equal name in the FDO schema of the underlying data source, otherwise a schema error will be thrown.</param>
		/// <param name="isLogicalTopologyClass">'True' if this FeatureClass object is part of a logical topology; 'False' if it does not belong to a logical topology.
		/// It cannot be determined by checking for the existence of an FDO class with this FeatureClasses name, since logical classes will be created that are not part of the FDO class collection.</param>
		/// <returns>The new class in the ModelingService</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToUpper", Justification = "Needed to be consistent")]
		[NotNull]
		private IMsClass CreateSimpleClassForTBFeatureClass([NotNull] FeatureClass featureClass, bool isLogicalTopologyClass)
		{
			string schemaName = GetFeatureClassSchemaName(featureClass.Name);
			var msClass = msConnection.CreateSimpleClass(featureClass.Name, schemaName, featureClass.Name, featureClass.ReadOnly, isLogicalTopologyClass, true);

			msClass.Description = featureClass.Caption;
			// Descriptions come from captions; Get is expected to find an attribute for every FDO
			// property name.
			for (var i = 0; i < msClass.PropertyCollection.Count; i++)
			{
				IProperty property = msClass.PropertyCollection[i];
				property.Description = featureClass.Attributes.Get(property.Name).Caption;
			}
			for (var i = 0; i < msClass.IdentityProperties.Count; i++)
			{
				IProperty identityProperty = msClass.IdentityProperties[i];
				identityProperty.Description = featureClass.Attributes.Get(identityProperty.Name).Caption;
			}

			return msClass;
		}

		/// <summary>
		/// Creates a logical class comprised of an attribute feature class view and a geometry feature class view
		/// </summary>
		/// <param name="geometryFeatureClass">The feature class providing the geometry view.</param>
		/// <param name="attributeFeatureClass">The feature class providing the attribute view.</param>
		/// <param name="extractMode">The ExtractMode for the logical class (defaults to ManyToOne)</param>
		/// <param name="extractBackwardsMode">The ExtractBackwardsMode for the logical class (defaults to ManyToOne)</param>
		/// <returns>The new class in the ModelingService</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToUpper", Justification = "Needed for FDO compatibility")]
		[NotNull]
		private IMsClass CreateLogicalClassForUtilityFeatureClass([NotNull] FeatureClass geometryFeatureClass, [NotNull] FeatureClass attributeFeatureClass, ExtractMode extractMode = ExtractMode.ManyToOne, ExtractBackwardsMode extractBackwardsMode = ExtractBackwardsMode.ManyToOne)
		{
			string schemaName = GetFeatureClassSchemaName(geometryFeatureClass.Name);
			// The geometry class is joined to the attribute class through its FID_ATTR column,
			// which matches the attribute class's FID.
			var msClass = msConnection.CreateLogicalClassForTwoClasses(attributeFeatureClass.Name, schemaName, geometryFeatureClass.Name, "FID_ATTR", attributeFeatureClass.Name, "FID", extractMode, extractBackwardsMode, true);

			msClass.Description = attributeFeatureClass.Caption;
			for (var i = 0; i < msClass.PropertyCollection.Count; i++)
			{
				IProperty property = msClass.PropertyCollection[i];
				SetAttributeNameInLogicalClass(property, geometryFeatureClass, attributeFeatureClass, msClass);
			}
			for (var i = 0; i < msClass.IdentityProperties.Count; i++)
			{
				IProperty identityProperty = msClass.IdentityProperties[i];
				SetAttributeNameInLogicalClass(identityProperty, geometryFeatureClass, attributeFeatureClass, msClass);
			}

			return msClass;
		}

		/// <summary>
		/// Sets the description of the property of the logical class by extracting its original name from the class
		/// </summary>
		/// <param name="property">The property that shall be updated</param>
		/// <param name="geometryFeatureClass">The geometry feature class</param>
		/// <param name="attributeFeatureClass">The attribute feature class</param>
		/// <param name="msClass">The logical class including the geometry and attributes</param>
		private void SetAttributeNameInLogicalClass([NotNull] IProperty property, [NotNull] FeatureClass geometryFeatureClass, [NotNull] FeatureClass attributeFeatureClass, [NotNull] IMsClass msClass)
		{
			string attributeName = msClass.GetOriginalPropertyName(property.Name);
			if (attributeName.StartsWith(geometryFeatureClass.Name, StringComparison.OrdinalIgnoreCase))
			{
				// Original names have the form "<class>_<column>", so one extra character is cut
				// for the separator; for example, "PIPE_DIAM" with class "PIPE" gives "DIAM".
				attributeName = attributeName.Substring(geometryFeatureClass.Name.Length + 1);
				property.Description = geometryFeatureClass.Attributes.Get(attributeName).Caption;
			}
			else if (attributeName.StartsWith(attributeFeatureClass.Name, StringComparison.OrdinalIgnoreCase))
			{
				attributeName = attributeName.Substring(attributeFeatureClass.Name.Length + 1);
				property.Description = attributeFeatureClass.Attributes.Get(attributeName).Caption;
			}
		}

		/// <summary>
		/// Creates a view based class in the model enabler
		/// </summary>
		/// <param name="viewFeatureClass"></param>
		/// <param name="targetClasses"></param>
		/// <returns>NULL, if one of the target classes is itself view based, or the new view based class otherwise</returns>
		[NotNull]
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToUpper", Justification = "Needed for FDO compatibility")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Non Nullable by default")]
		private IMsClass CreateViewBasedClassForTBView([NotNull] FeatureClass viewFeatureClass, [NotNull] IMsClassCollection targetClasses)
		{
			string schemaName = GetFeatureClassSchemaName(viewFeatureClass.Name);

			IMsClass spatialClass = null;
			IMsClass nonSpatialClass = null;
			int spatialClasses = 0;

			// Get list of ClassReferences
			for (var i = 0; i < targetClasses.Count; i++)
			{
				IMsClass c = targetClasses[i];

				if (c.ViewBasedClass)
				{
					return null;
				}
				if (c.Spatial)
				{
					// Despite its name, this variable holds the last spatial target found.
					nonSpatialClass = c;
					spatialClasses++;
				}
			}

			// If there is exactly one spatial class in the collection, there is no question about which one is the SpatialQueryClass.
			// If not, the SpatialQueryClass is NULL in the view based class
			if (spatialClasses == 1)
			{
				// With exactly one spatial target, it becomes the spatial query class and is
				// removed from the non-spatial list, so it is not listed twice.
				if (nonSpatialClass != null)
				{
					spatialClass = nonSpatialClass;
					targetClasses.Remove(spatialClass);
				}
			}

			// Create a view based class from the SchemaView with NonSpatialQueryClasses and SpatialQueryClass entry:
			var viewBasedClass = ClassFactory.CreateViewBasedMsClass(viewFeatureClass.Name, msConnection, schemaName, viewFeatureClass.Name, spatialClass, targetClasses, viewFeatureClass.ReadOnly);
			viewBasedClass.Description = viewFeatureClass.Caption;
			for (var i = 0; i < viewBasedClass.PropertyCollection.Count; i++)
			{
				IProperty property = viewBasedClass.PropertyCollection[i];
				property.Description = viewFeatureClass.Attributes.Get(property.Name).Caption;
			}
			for (var i = 0; i < viewBasedClass.IdentityProperties.Count; i++)
			{
				IProperty identityProperty = viewBasedClass.IdentityProperties[i];
				identityProperty.Description = viewFeatureClass.Attributes.Get(identityProperty.Name).Caption;
			}
			return viewBasedClass;
		}

		/// <summary>
		/// Returns the schema's name in the FDO schema collection under which the feature class with the specified name is stored
		/// </summary>
		/// <param name="featureClassName">The name of the featureclass</param>
		/// <returns>The name of the schema in the FDO schema collection, or NULL if none was found</returns>
		[CanBeNull]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Non Nullable by default on 64bit platform")]
		private string GetFeatureClassSchemaName([NotNull] string featureClassName)
		{
			IConnection fdoConnection = msConnection.InternalFdoConnection;
			var sds = fdoConnection.CreateCommand(CommandType.CommandType_DescribeSchema) as IDescribeSchema;

			if (sds != null)
			{
				// With several schemas, the class name narrows the describe; a single result is
				// taken as the answer directly.
				if (fdoConnection.SchemaCapabilities.SupportsMultipleSchemas)
				{
					sds.ClassNames.Add(new OSGeo.FDO.Common.StringElement(featureClassName));
					FeatureSchemaCollection classSchemas = sds.Execute();
					if (classSchemas.Count == 1)
					{
						return classSchemas[0].Name;
					}
					foreach (FeatureSchema schema in classSchemas)
					{
						foreach (Class currentClass in schema.Classes)
						{
							// The name comparison is ordinal and case sensitive.
							if (featureClassName.Equals(currentClass.Name))
							{
								return schema.Name;
							}
						}
					}
				}
				else
				{
					// Providers with a single schema report it when described without a class filter.
					FeatureSchemaCollection schemas = sds.Execute();
					if (schemas.Count > 0)
					{
						return schemas[0].Name;
					}
				}
			}
			return null;
		}
		#endregion


		#region Properties
		/// <summary>
		/// Get or sets a modeel enabler progress indicator instance (ModelEnabler will not display own indicator)
		/// </summary>
		[CanBeNull]
		public ProgressIndicator ModelEnablerProgressIndicator { get; set; }

		/// <summary>
		/// Gets whether the instance has been successfully initialized
		/// </summary>
		public bool IsInitialized { get; private set; }
		#endregion
	}
}
