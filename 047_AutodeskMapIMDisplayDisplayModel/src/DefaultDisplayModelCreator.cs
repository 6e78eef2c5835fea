using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.Data.MetaData;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.Settings.Properties;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Data;
using System.Collections.Generic;
using JetBrains.Annotations;
using Document = Autodesk.Map.IM.Data.Sys.Document;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Class that creates a DM (DisplayModel) based on the contents of the open documents.
    /// For each FeatureClass a Layer is created and a FeatureSource is created for each document connection.
    /// A SortByTopic group is created for each document loaded in the ApplicationClass
    /// </summary>
    public static class DefaultDisplayModelCreator
    {
        /// <summary>
        /// The ID of the FeatureSource
        /// </summary>
        private const string defaultFeatureSourceID = "fsd://TopobaseDefault";

        /// <summary>
        /// Creates a layer for each feature class in the workspace and returns a Display Model with the created map.
        /// </summary>
        /// <param name="workspace">The workspace</param>
        /// <returns></returns>
        [NotNull]
        [System.Obsolete("Use one of the Create method with settings.", true)]
        public static IDisplayModel Create([NotNull] Workspace workspace)
        {
            return Create(workspace, showDeleted: false);
        }

        /// <summary>
        /// Creates a layer for each feature class in the workspace and returns a Display Model with the created map.
        /// </summary>
        /// <param name="settings">The settings service to use while creating the default.</param>
        /// <param name="workspace">The workspace</param>
        /// <returns></returns>
        [NotNull]
        public static IDisplayModel Create([NotNull] ISettings settings, [NotNull] Workspace workspace)
        {
            return Create(settings, workspace, showDeleted: false);
        }

        /// <summary>
        /// Creates a layer for each feature class in the workspace and returns a Display Model with the created map.
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="showDeleted"></param>
        /// <returns></returns>
        [System.Obsolete("Use one of the Create method with settings.", true)]
        [NotNull]
        public static IDisplayModel Create([NotNull] Workspace workspace, bool showDeleted)
        {
            var application = Application.Active;

            if (System.Object.ReferenceEquals(null, application))
            {
                throw new System.NotSupportedException("No active application found in obsolete call.");
            }

            var settings = application.Services.GetService<ISettings>();

            if (System.Object.ReferenceEquals(null, settings))
            {
                throw new System.NotSupportedException("No ISettings service found in obsolete call.");
            }

            return Create(settings, workspace, showDeleted);
        }

        /// <summary>
        /// Creates a layer for each feature class in the workspace and returns a Display Model with the created map.
        /// </summary>
        /// <param name="settings">The settings service to use while creating the default.</param>
        /// <param name="workspace">The workspace</param>
        /// <param name="showDeleted">To show deleted (Not used)</param>
        /// <returns></returns>
        [NotNull]
        public static IDisplayModel Create([NotNull] ISettings settings, [NotNull] Workspace workspace, bool showDeleted)
        {
            if (System.Object.ReferenceEquals(null, settings))
            {
                throw new System.ArgumentNullException("settings");
            }

            if (System.Object.ReferenceEquals(null, workspace))
            {
                throw new System.ArgumentNullException("workspace");
            }

            IDisplayModel displayModel = DisplayModelFactory.Create(settings);

            displayModel.Definition.Name = Resources.DefaultDisplayModelName;

            // Every layer goes into this one map; the units are set explicitly to meters.
            IDisplayModelMap displayModelMap = displayModel.AddEmptyMap(Resources.DefaultDisplayModelMapName);

            displayModelMap.Definition.Units = DisplayModelMapTypeUnits.Meters;
            displayModelMap.Definition.UnitsSpecified = true;

            // The topic captions map to groups so that each topic gets exactly one group, however
            // many feature classes share it.
            var topicNameToGroup = new Dictionary<string, OrderedMapLayerGroupType>();

            foreach (Document document in workspace.Documents)
            {
                TBConnection connection = document.TBConnection;

                // The flag applies to the whole model; setting it again for each document does no
                // harm.
                if (showDeleted)
                {
                    displayModel.Definition.ShowDeleted = true;
                    displayModel.Definition.ShowDeletedSpecified = true;
                }

                // One feature source is built per document and shared by all of its layers.
                FeatureSourceType featureSource = CreateFeatureSource(connection);

                foreach (FeatureClass featureClass in connection.FeatureClasses)
                {
                    // skip COGO Feature Layer for the time being      
                    if (featureClass.Type != (FeatureClassType)Data.FeatureClassType.Compound &&
                        featureClass.Type != (FeatureClassType)Data.FeatureClassType.COGO &&
                        !IsErrorFeatureClass(featureClass))
                    {
                        LayerDefinition defaultLayerDefinition;

                        try
                        {
                            // A feature class whose definition fails is reported on the prompt and
                            // skipped, so the rest of the model is still built.
                            defaultLayerDefinition = CreateDefaultLayerDefinition(settings, featureClass);
                        }
                        catch (IMException ex)
                        {
                            ErrorReport.WriteWarningToPrompt(featureClass.Name + " " + ex.Message);
                            continue;
                        }

                        // A null definition means the class has no drawable type or no geometry,
                        // so it gets no layer.
                        if (defaultLayerDefinition != null)
                        {
                            string topicName = featureClass.ParentTopic != null ? featureClass.ParentTopic.Caption : null;

                            IDisplayModelMapLayer layer = displayModelMap.AddLayer(featureClass.Name, defaultLayerDefinition, topicName, true, true, false, 0);

                            if (topicName != null && !topicNameToGroup.ContainsKey(topicName))
                            {
                                var group = new OrderedMapLayerGroupType { Name = topicName };
                                topicNameToGroup.Add(topicName, group);
                            }

                            bool override_feature_source = false;

                            // If another open document has a feature class with the same name, the
                            // layer's feature source id is set to the document name so the two
                            // layers do not share a source.
                            foreach (Document document1 in workspace.Documents)
                            {
                                TBConnection connection1 = document1.TBConnection;
                                if (connection != connection1 && connection1.FeatureClasses.Contains(featureClass.Name))
                                {
                                    override_feature_source = true;
                                    break;
                                }
                            }

                            layer.FeatureSource = featureSource;

                            if (override_feature_source)
                            {
                                DisplayModelMapLayerType displayModelMapLayerType = layer.DisplayModelMapLayerType;
#pragma warning disable 612,618
                                if (displayModelMapLayerType != null)
                                {
                                    displayModelMapLayerType.FeatureSourceResourceId = connection.DocumentName;
                                }
#pragma warning restore 612,618
                            }

							// The calculated property is only added for job-enabled connections
							// whose class has the JOB_VERSION attribute, because the query reads
							// that column.
							if (showDeleted && featureClass.Connection.IsJobEnabled &&
                                layer.IsTopobaseLayer && featureClass.Attributes.Contains("JOB_VERSION"))
                            {
                                layer.CreateCalculation(featureClass.Name + "_" + document.Name + "__CalcProp" + featureClass.ID, "TB_SQL('select to_char(decode(job_operation_id||''.''||state||''.''||decode(JOB_ID,1,0,decode(JOB_ID - job3.getjob(),0,1,0)),''1.3.1'',''new'',''1.2.1'',''new'',''2.3.1'',''modified'',''2.2.1'',''modified'',''3.3.1'',''deleted'',''3.2.1'',''deleted'',''default'')) from tb_job_version where job_version = g.job_version')", "JOB_OPERATION_ID");
                            }
                        }
                    }
                }
            }

            // The groups are copied from the dictionary values, so their order follows the
            // dictionary, not the order the topics were first seen.
            var mapLayerGroups = new OrderedMapLayerGroupType[topicNameToGroup.Count];
            topicNameToGroup.Values.CopyTo(mapLayerGroups, 0);
            displayModelMap.Definition.MapLayerGroup = mapLayerGroups;

            return displayModel;
        }

        /// <summary>
        /// Creates the layer definition for a given feature class.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <returns>The created LayerDefinition</returns>
        [CanBeNull]
        [System.Obsolete("Use CreateDefaultLayerDefinition(ISettings, FeatureClass) instead.", true)]
        public static LayerDefinition CreateDefaultLayerDefinition([NotNull] FeatureClass featureClass)
        {
            var application = Application.Active;

            if (System.Object.ReferenceEquals(null, application))
            {
                throw new System.NotSupportedException("No active application found in obsolete call.");
            }

            var settings = application.Services.GetService<ISettings>();

            if (System.Object.ReferenceEquals(null, settings))
            {
                throw new System.NotSupportedException("No ISettings service found in obsolete call.");
            }

            return CreateDefaultLayerDefinition(settings, featureClass);
        }

        /// <summary>
        /// Creates the layer definition for a given feature class.
        /// </summary>
        /// <param name="settings">The settings service to use while creating the default.</param>
        /// <param name="featureClass">The feature class.</param>
        /// <returns>The created LayerDefinition</returns>
        [CanBeNull]
        public static LayerDefinition CreateDefaultLayerDefinition([NotNull] ISettings settings, [NotNull] FeatureClass featureClass)
        {
            if (System.Object.ReferenceEquals(featureClass, null))
            {
                throw new System.ArgumentNullException("featureClass");
            }

            // -1 marks classes with no known way to be drawn; they return null instead of
            // throwing.
            int geometricType = GetGeometricType(featureClass);

            if (geometricType == -1)
            {
                return null;
            }

            Data.Attribute geometryAttribute = featureClass.Attributes.Geometry;

            if (System.Object.ReferenceEquals(null, geometryAttribute))
            {
                return null;
            }

            string geometryAttributeName = geometryAttribute.Name;
            return DisplayLayerDefinition.CreateLayerDefinitionObject(settings, defaultFeatureSourceID, featureClass, geometryAttributeName, geometricType);
        }

        /// <summary>
        /// Creates a Featuresource appropriate for the passed connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        [NotNull]
        public static FeatureSourceType CreateFeatureSource([NotNull] TBConnection connection)
        {
            if (System.Object.ReferenceEquals(null, connection))
            {
                throw new System.ArgumentNullException("connection");
            }

            var featureSource = new FeatureSourceType();

            // Every FDO connection parameter is copied as a name-value pair, so the source opens
            // with the same settings as the document connection.
            featureSource.Provider = connection.Identifier.FdoProviderName;

            var nameValuePairs = new List<NameValuePairType>();

            foreach (KeyValuePair<string, string> parameter in connection.FdoConnectionParameters)
            {
                var nameValuePair = new NameValuePairType();

                nameValuePair.Name = parameter.Key;
                nameValuePair.Value = parameter.Value;
                nameValuePairs.Add(nameValuePair);
            }

            featureSource.Parameter = nameValuePairs.ToArray();

            // Jobs appear to map to FDO long transactions, so the source is flagged when the
            // connection supports them.
            if (connection.SupportsJobs)
            {
                featureSource.LongTransaction = "1";
            }

            return featureSource;
        }

        /// <summary>
        /// Gets the type of the geometric.
        /// </summary>
        /// <param name="fc">The feature class.</param>
        /// <returns></returns>
        private static int GetGeometricType(FeatureClass fc)
        {
            // Points, labels and nodes give 1, lines and area boundaries 2, areas 4, annotations
            // 7, and anything else -1.
            switch (fc.Type)
            {
                case (FeatureClassType)Data.FeatureClassType.Point:
                case (FeatureClassType)Data.FeatureClassType.Label:
                case (FeatureClassType)Data.FeatureClassType.Node:
                    return 1;

                case (FeatureClassType)Data.FeatureClassType.Line:
                case (FeatureClassType)Data.FeatureClassType.AreaBoundary:
                    return 2;

                case (FeatureClassType)Data.FeatureClassType.Area:
                case (FeatureClassType)Data.FeatureClassType.AreaCOGO:
                    return 4;
                    
                case (FeatureClassType)Data.FeatureClassType.Annotation:
                    return 7;                    
                default:
                    //If not a point, line or area, we don't know how to draw it.
                    return -1;
            }
        }

        /// <summary>
        /// Determines whether the specified feature class is an (error)feature class
        /// </summary>
        /// <param name="fc">The feature class.</param>
        /// <returns>
        /// 	<c>true</c> if the specified feature class is an error class; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsErrorFeatureClass(FeatureClass fc)
        {
            bool result = false;

            // errors of an intersection are _Tnnn_Tser
            if (fc.Name.EndsWith("_TSER", System.StringComparison.InvariantCultureIgnoreCase))
            {
                result = true;
            }

            if (!result)
            {
                // Besides the name rule, classes that a topology or intersection uses as its error
                // output are also excluded.
                foreach (Topology topology in fc.Connection.Topologies)
                {
                    AreaTopology areaTopology = topology as AreaTopology;
                    if (areaTopology != null && fc.Equals(areaTopology.ErrorPolygonClass))
                    {
                        result = true;
                        break;
                    }
                }
            }

            if (!result)
            {
                foreach (Intersection intersection in fc.Connection.Intersections)
                {
                    if (fc.Equals(intersection.IntersectionErrorFeatureClass))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        [NotNull]
        public static WindowStatusType DefaultWindowStatus
        {
            get
            {
                // A new instance is returned on each call, so callers may change it without
                // affecting anyone else.
                return new WindowStatusType
                           {
                               Left = 0,
                               Top = 0,
                               Width = 100,
                               Height = 100,
                               WindowState = WindowStatusTypeWindowState.Normal
                           };
            }
        }
    }
} // namespace
