namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using OSGeo.FDO.ClientServices;
    using OSGeo.FDO.Commands;
    using OSGeo.FDO.Commands.SQL;
    using OSGeo.FDO.Common;
    using OSGeo.FDO.Connections;
    using OSGeo.FDO.Connections.Capabilities;
    using OSGeo.FDO.Schema;
    using OSGeo.MapGuide;
    using JetBrains.Annotations;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.Gis.Map.ObjectData;
    using Autodesk.Gis.Map.Platform;
    using Autodesk.Gis.Map.Utilities;
    using Autodesk.Map.IM.Collections.Generic;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Data.Provider;
    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
    using Autodesk.Map.IM.Display.ResourceManager;
    using FeatureClass = Autodesk.Map.IM.Data.FeatureClass;
    using Exception = System.Exception;

    /// <summary>
    /// A wrapper around an AutoCAD document providing simplified access
    /// to the feature sources of that document.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Use it like this:
    /// </para>
    /// <code>
    /// using (
    ///     FeatureSourceManager manager =
    ///         new FeatureSourceManager(application, acadDocument))
    /// {
    /// }
    /// </code>
    /// <para>
    /// For documentation of the <see cref="IDisposable"/> interface
    /// see the .NET Framework SDK.
    /// </para>
    /// </remarks>
    internal class FeatureSourceManager : IDisposable
    {
        /// <summary>
        /// Prefix used for the identifiers of global feature sources.
        /// </summary>
        private const string GlobalFeatureSourcePrefix =
            "$topobase_global_fs_id$";

        /// <summary>
        /// Name of the parameter for the data store's password to be used in
        /// provider connection strings.
        /// </summary>
        private const string TopobaseProviderParameterNamePassword =
            "Password";

        /// <summary>
        /// Name of the parameter for the data store's user ID to be used in
        /// provider connection strings.
        /// </summary>
        private const string TopobaseProviderParameterNameUsername =
            "Username";

        /// <summary>
        /// Name of the parameter for the data store's name to be used in
        /// provider connection strings.
        /// </summary>
        private const string TopobaseProviderParameterNameDataStore =
            "DataStore";

        /// <summary>
        /// Indicates that this instance has already been disposed of,
        /// i.e. that its <see cref="Dispose"/> method has already been
        /// called.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The application this instance works for.
        /// </summary>
        private IM.Forms.Application application;

        /// <summary>
        /// The AutoCAD document this instance operates on.
        /// </summary>
        private Document acadDocument;

        /// <summary>
        /// Flag indicating whether the existing feature sources have already
        /// been imported.
        /// </summary>
        private bool importCalled;

        /// <summary>
        /// Contains all of the feature sources which this wrapper knows about.
        /// </summary>
        private HashMap<MgResourceIdentifier, FeatureSourceType>
            knownFeatureSources =
                new HashMap<MgResourceIdentifier, FeatureSourceType>();

        /// <summary>
        /// Collects the resource identifiers of those feature sources on which
        /// the 'showDeleted' flag has been set.
        /// </summary>
        private IList<MgResourceIdentifier>
            featureSourcesOnWhichDeletedHaveBeenSet =
                new List<MgResourceIdentifier>();

        /// <summary>
        /// Contains a dictionary FDO provider name contains
        /// providerNameWithoutVersion as Keys and the correct name as Values.
        /// </summary>
        private IDictionary<string, string> fdoProviderNames =
            new Dictionary<string, string>();

        /// <summary>
        /// The various name formats of FDO providers.
        /// </summary>
        private readonly Regex providerNameFormat = new Regex(
            @"^(.*?)(?:\.(\d+(?:\.\d+)*))?$",
            RegexOptions.Compiled);

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FeatureSourceManager"/> class.
        /// </summary>
        /// <param name="application">
        /// A reference to a <see cref="IM.Forms.Application"/> instance.
        /// </param>
        /// <param name="acadDocument">
        /// The AutoCAD document the data on this instance is operating on.
        /// </param>
        public FeatureSourceManager(
            IM.Forms.Application application,
            Document acadDocument)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            // Every later public call checks again that this document is still the active one.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application
                    .DocumentManager.MdiActiveDocument != acadDocument)
            {
                throw new ArgumentException(
                    "The AutoCAD document passed currently not active.",
                    "acadDocument");
            }

            this.application = application;
            this.acadDocument = acadDocument;

            // The existing feature sources are loaded immediately
            this.ImportExistingFeatureSources();
        }

        /// <summary>
        /// Disposed this instance releasing any unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing.
            if (disposed)
            {
                return;
            }

            // DeleteUnusedFeatureSources should have been called
            if (this.featureSourcesOnWhichDeletedHaveBeenSet.Count > 0)
            {
                // The feature service is fetched only when at least one flag needs resetting.
                AcMapFeatureService featureService = (AcMapFeatureService)
                    AcMapServiceFactory.GetService(
                        MgServiceType.FeatureService);
                foreach (
                    MgResourceIdentifier featureSourceResourceId
                    in this.featureSourcesOnWhichDeletedHaveBeenSet)
                {
                    // Passing false never adds to the list, so the list can be iterated while each
                    // flag is reset. This runs before the known keys are disposed of, because
                    // identifiers in this list can be the very instances used as those keys.
                    this.SetShowDeleted(
                            featureService, featureSourceResourceId, false);
                }

                this.featureSourcesOnWhichDeletedHaveBeenSet.Clear();
            }

            foreach (
                KeyValuePair<MgResourceIdentifier, FeatureSourceType> pair
                in this.knownFeatureSources)
            {
                // Identifiers returned by CreateFeatureSource are these same instances and must
                // not be used after this.
                pair.Key.Dispose();
            }

            this.knownFeatureSources.Clear();
            this.acadDocument = null;

            this.disposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes this instance.
        /// </summary>
        ~FeatureSourceManager()
        {
        }

        /// <summary>
        /// Makes sure that the map has an <see cref="FeatureSourceType"/> created
        /// and its settings are applied.
        /// </summary>
        /// <param name="resourceService">The resource service.</param>
        /// <param name="featureClassForLayer">
        /// The feature class for which the feature source is to be configured.
        /// </param>
        /// <param name="layer">
        /// The <see cref="IDisplayModelMapLayer"/> which the layer is to
        /// be created for.
        /// </param>
        /// <returns>
        /// A configured feature source.
        /// </returns>
        public MgResourceIdentifier ConfigureFeatureSource(
                MgResourceService resourceService,
                FeatureClass featureClassForLayer,
                IDisplayModelMapLayer layer)
        {
            // This throws if the instance is disposed or another document is active. The provider
            // name is then upgraded before any check, so the raster test, the industry model test
            // and the equivalence search all see the installed provider name.
            this.VerifyDocumentIsActive();

            // Better update the provider version NOW...
            this.UpgradeProviderVersion(layer);

            // If this is not a Topobase layer, then
            // make a feature source that is not created by Topobase
            // and just return
            if (!layer.IsIndustryModelLayerForFeatureClass(
                featureClassForLayer))
            {
                // Raster and WMS layers need a configuration stream and take their own path.
                if (this.IsRasterProvider(layer))
                {
                    return this.ConfigureRasterFeatureSource(
                        resourceService,
                        layer);
                }

                // Search feature source dictionary by feature source definition
                MgResourceIdentifier matchIdentifier;

                FeatureSourceType foundFeatureSource;
                this.FindEquivalentFeatureSource(
                    layer.FeatureSource,
                    out foundFeatureSource,
                    out matchIdentifier);

                // If there is a process feature source for the job then 
                // return the identifier. Otherwise, 
                // add a new feature source to the library
                if (matchIdentifier != null)
                {
                    // An equivalent source is reused as it stands. Unlike the industry model path,
                    // its extensions are not synchronized.
                    return matchIdentifier;
                }

                return this.CreateFeatureSource(resourceService, layer);
            }

            // Only layers of the industry model feature class get the connection-aware
            // configuration.
            return this.ConfigureTopobaseFeatureSource(
                resourceService,
                featureClassForLayer,
                layer);
        }

        /// <summary>
        /// Goes through all the feature sources available in this document
        /// and deletes those which aren't referenced by a layer.
        /// </summary>
        public void DeleteUnusedFeatureSources()
        {
            this.VerifyDocumentIsActive();

            // Resource service to access the new data
            MgResourceService resourceService = (MgResourceService)
                AcMapServiceFactory.GetService(MgServiceType.ResourceService);

            IM.Collections.Generic.HashSet<MgResourceIdentifier>
                usedFeatureSourcesCollection =
                    new IM.Collections.Generic.HashSet<MgResourceIdentifier>();
            try
            {
                Database database = this.acadDocument.Database;
                AcMapMapManagementService mapManagementService =
                    AcMapMapManagementService.GetInstance(database);

                AcMapMap currentMap;
                AcMapMapCollection mapCollection;
                IM.Collections.Generic.HashSet<MgResourceIdentifier> featureSources;
                // The maps are read under a document lock. The library deletions below run only
                // after the lock is released.
                using (
                    DocumentLock documentLock =
                        acadDocument.LockDocument(
                            DocumentLockMode.ProtectedAutoWrite,
                            null,
                            null,
                            false))
                {
                    currentMap = mapManagementService.GetCurrentMap();
                    mapCollection = mapManagementService.GetMaps();

                    foreach (AcMapMap acMap in mapCollection)
                    {
                        featureSources =
                            this.GetReferencedFeatureSources(acMap);

                        // Examine the list of feature sources
                        foreach (
                            MgResourceIdentifier featureSource
                            in featureSources)
                        {
                            if (!usedFeatureSourcesCollection.Contains(
                                    featureSource))
                            {
                                usedFeatureSourcesCollection.Add(
                                    featureSource);
                            }
                            else
                            {
                                // An identifier already collected from an earlier map is a
                                // duplicate and is disposed of at once. The kept ones are released
                                // in the finally block.
                                featureSource.Dispose();
                            }
                        }

                        // Every identifier in this set is now owned by the used collection or
                        // already disposed of, so the set is only emptied.
                        featureSources.Clear();
                    }

                    // Reset the active map
                    if (!mapManagementService.CurrentMap.Name.Equals(
                            currentMap.Name, StringComparison.Ordinal))
                    {
                        // If enumeration left a different map current, the map that was current
                        // before is restored.
                        mapManagementService.SetCurrentMap(currentMap);
                    }
                }

                // Compare the list of created feature sources with the one
                // in the feature sources dictionary
                {
                    ICollection<MgResourceIdentifier>
                        featureSourcesToBeRemoved =
                            new IM.Collections.Generic.HashSet<MgResourceIdentifier>();
                    foreach (
                        KeyValuePair<MgResourceIdentifier,
                            FeatureSourceType> pair in this.knownFeatureSources)
                    {
                        MgResourceIdentifier key = pair.Key;
                        // A known source not referenced by any layer of any map is deleted from
                        // the library. It is removed from the dictionary only after this loop,
                        // because the dictionary cannot change while it is being enumerated.
                        if (!usedFeatureSourcesCollection.Contains(key))
                        {
                            // A source with the 'showDeleted' flag gets it reset before its key
                            // is disposed of, since Dispose can no longer use that key.
                            if (this.featureSourcesOnWhichDeletedHaveBeenSet.Contains(key))
                            {
                                CallSetShowDeleted(
                                    (AcMapFeatureService)AcMapServiceFactory.GetService(
                                        MgServiceType.FeatureService),
                                    key,
                                    false);
                                this.featureSourcesOnWhichDeletedHaveBeenSet.Remove(key);
                            }

                            resourceService.DeleteResource(key);
                            featureSourcesToBeRemoved.Add(key);
                        }
                    }

                    foreach (
                        MgResourceIdentifier resourceId
                        in featureSourcesToBeRemoved)
                    {
                        this.knownFeatureSources.Remove(resourceId);
                        // Disposes of the dictionary's own key once it has been removed.
                        resourceId.Dispose();
                    }
                }
            }
            catch (Exception x)
            {
                GraphicsGenerationException.TranslateException(
                    x,
                    Properties.Resources.
                        ExceptionCouldntRemoveFeatureSources);
                // The original exception is rethrown after translation.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so every referenced identifier collected up to
                // that point is released.
                foreach (
                    MgResourceIdentifier usedFeatureSource
                    in usedFeatureSourcesCollection)
                {
                    usedFeatureSource.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates a new feature source for a map.
        /// </summary>
        /// <param name="resourceService">The resource service.</param>
        /// <param name="layer">
        /// The <see cref="IDisplayModelMapLayer"/> which the layer is to
        /// be created for.
        /// </param>
        public MgResourceIdentifier CreateFeatureSource(
                MgResourceService resourceService,
                IDisplayModelMapLayer layer)
        {
            this.VerifyDocumentIsActive();

            // Serialize the feature source to a string
            string serializedFeatureSource =
                layer.SerializeFeatureSource();

            // create the new feature source to Library
            int featureSourceIndex = 1;
            MgResourceIdentifier
                newFeatureSourceId;
                
            if (((LayerDefinitionType)layer.Definition).Item.ResourceId != null &&
                    ((LayerDefinitionType)layer.Definition).Item.ResourceId.StartsWith("fsd://"))
            {
                newFeatureSourceId =
                        new MgResourceIdentifier(
                                "Library://" +
                                ((LayerDefinitionType)layer.Definition).Item.ResourceId.Substring(
                                                "fsd://".Length,
                                                ((LayerDefinitionType)layer.Definition).Item.ResourceId.Length
                                                - "fsd://".Length) +
                                 ".FeatureSource");
            }
            else if (((LayerDefinitionType)layer.Definition).Item.ResourceId != null &&
                    ((LayerDefinitionType)layer.Definition).Item.ResourceId.StartsWith("Library://") &&
                    ((LayerDefinitionType)layer.Definition).Item.ResourceId.EndsWith(".FeatureSource"))
            {
                newFeatureSourceId =
                        new MgResourceIdentifier(
                                "Library://" +
                                ((LayerDefinitionType)layer.Definition).Item.ResourceId.Substring(
                                                "Library://".Length,
                                                ((LayerDefinitionType)layer.Definition).Item.ResourceId.Length
                                                - "Library://".Length));
            }
            else
            {
                newFeatureSourceId =
                        new MgResourceIdentifier(
                                "Library://Topobase_" +
                                featureSourceIndex++ +
                                ".FeatureSource");
            }

            while (resourceService.ResourceExists(newFeatureSourceId))
            {
                newFeatureSourceId.Dispose();
                newFeatureSourceId =
                    new MgResourceIdentifier(
                        "Library://Topobase_" +
                        featureSourceIndex++ +
                        ".FeatureSource");
            }

            MgByteReader reader =
                new MgByteReader(serializedFeatureSource, string.Empty);
            try
            {
                resourceService.SetResource(
                    newFeatureSourceId, reader, null);
            }
            finally
            {
                reader.Dispose();
            }

            // Save it to the known list
            this.knownFeatureSources.Add(
                newFeatureSourceId, layer.FeatureSource);

            // The returned identifier is the same instance just stored as a key in the known list,
            // not a copy like the one FindEquivalentFeatureSource hands out. It is disposed of
            // with the other keys in Dispose or DeleteUnusedFeatureSources.
            return newFeatureSourceId;
        }

        /// <summary>
        /// Calls the setShowDeleted function on the
        /// referenced feature source.
        /// </summary>
        /// <param name="featureService">The feature source service.</param>
        /// <param name="featureSourceResourceId">
        /// The resource id of the feature source.
        /// </param>
        /// <param name="showDeleted">
        /// Boolean whether we want the showDeleted flag to be true.
        /// </param>
        /// <remarks>
        /// <para>
        /// The FDO provider calls this function with value 0 if the
        /// feature source is open and with value 1 when the feature source
        /// is closed i.e. while testing the connection - it passes
        /// another connection then to the feature service.
        /// </para>
        /// <para>
        /// In the first scenario we can safely dispose of the
        /// pl/sql object on which we set the flag, in the latter it's not
        /// possible as we would destroy the testing connection - hence
        /// we have to do it manually.
        /// </para>
        /// </remarks>
        internal static void CallSetShowDeleted(
                AcMapFeatureService featureService,
                MgResourceIdentifier featureSourceResourceId,
                bool showDeleted)
        {
            IConnection featureSourceConnection =
                featureService.GetFdoConnection(featureSourceResourceId);
            ICommandCapabilities commandCapabilities =
                featureSourceConnection.CommandCapabilities;

            List<int>
                commands = new List<int>(commandCapabilities.Commands);
            // Providers without SQL command support are left as they are, and no error is raised.
            if (commands.Contains((int)CommandType.CommandType_SQLCommand))
            {
                using (ISQLCommand sqlCommand =
                    (ISQLCommand)featureSourceConnection.CreateCommand(
                        CommandType.CommandType_SQLCommand))
                {
                    string showDeletedArgument = showDeleted ? "1" : "0";
                    // The setting runs as an anonymous block, for example "BEGIN
                    // JOB3.setShowDeleted(1); END;".
                    sqlCommand.SQLStatement =
                        "BEGIN JOB3.setShowDeleted("
                        + showDeletedArgument + "); END;";
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Imports the existing feature sources into the list of known
        /// feature sources.
        /// </summary>
        private void ImportExistingFeatureSources()
        {
            this.importCalled = true;

            IEnumerator<FeatureSourceEntry> fseEnum =
                (new FeatureSourceResourceEnumerator()).GetEnumerator();
            try
            {
                while (fseEnum.MoveNext())
                {
                    FeatureSourceEntry fse = fseEnum.Current;
                    this.knownFeatureSources.Put(
                        fse.ResourceIdentifier, fse.FeatureSourceType);
                }
            }
            finally
            {
                if (fseEnum != null)
                {
                    // The enumerator is disposed of even if reading an entry throws.
                    fseEnum.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a list of all feature sources referenced by this map's
        /// different layers.
        /// </summary>
        /// <param name="map">
        /// Map to retrieve the list of feature sources for.
        /// </param>
        /// <returns>
        /// List of <see cref="MgResourceIdentifier"/>, each entry
        /// having to be disposed of separately (as they cost memory).
        /// </returns>
        private IM.Collections.Generic.HashSet<MgResourceIdentifier> GetReferencedFeatureSources(
            MgMapBase map)
        {
            // List of referenced Feature Sources in layer and layer group
            IM.Collections.Generic.HashSet<MgResourceIdentifier> featureSources =
                new IM.Collections.Generic.HashSet<MgResourceIdentifier>();

            MgLayerCollection layers = map.GetLayers();
            if (layers != null && layers.Count != 0)
            {
                // Construct the feature source list
                foreach (MgLayerBase layer in layers)
                {
                    string featureSourceId = layer.FeatureSourceId;
                    // Layers without a feature source id reference nothing and are skipped.
                    if (string.IsNullOrEmpty(featureSourceId))
                    {
                        continue;
                    }

                    MgResourceIdentifier featureSource =
                        new MgResourceIdentifier(layer.FeatureSourceId);

                    if (!featureSources.Contains(featureSource))
                    {
                        featureSources.Add(featureSource);
                    }
                    else
                    {
                        // A duplicate within this map is disposed of at once. The caller owns
                        // every identifier in the returned set and must dispose of each one.
                        featureSource.Dispose();
                    }
                }
            }

            return featureSources;
        }

        /// <summary>
        /// Does the actual work to configure the feature source
        /// <para>
        /// A <see cref="FeatureSourceType"/> is work in lots of different way and can be
        /// considered as the key entry for each layer
        /// </para>
        /// <list type="number">
        /// <item>If (user change the current version of Topobase)
        /// <para>
        /// Then, check the server for the existing feature source, if not found
        /// another one is created else the current connection with datastore name 
        /// or datasource is changed.
        /// </para>
        /// </item>
        /// <item>If (user is in the state check in)
        /// <para>
        /// Then, use the current feature source, or replace it with a new one.
        /// </para>
        /// </item>
        /// <item>If (user is in the state check out)
        /// <para>
        /// Then, we use the current feature source, but replace the datastore
        /// </para>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="resourceService">The resource service.</param>
        /// <param name="featureClassForLayer">
        /// The feature class for which the feature source is to be configured.
        /// </param>
        /// <param name="layer">
        /// The <see cref="IDisplayModelMapLayer"/> which the layer is to
        /// be created for.
        /// </param>
        /// <returns>
        /// A configured feature source.
        /// </returns>
        private MgResourceIdentifier ConfigureTopobaseFeatureSource(
                MgResourceService resourceService,
                FeatureClass featureClassForLayer,
                IDisplayModelMapLayer layer)
        {
            string schemaName = ResourceService
                .GetSchemaNameForFeatureClass(featureClassForLayer);
            // If the layer's provider does not start with the connection's FDO provider name, the
            // layer gets a fresh default source that keeps only its old extensions. Otherwise its
            // existing parameters are refreshed from the connection.
            IDictionary<string, string> dmConnectionParameters = featureClassForLayer.Connection.FdoConnectionParameters;
            // Make the feature source compatible with the current connection
            // We only have to check for the provider name without version 

            // If the provider names don't match, just make a new feature source
            if (!layer.FeatureSource.Provider.StartsWith(
                        ((Connection)featureClassForLayer.Connection).Identifier
                                .FdoProviderName))
            {
                // This can happen if the user selects another database platform

                // Keep the extensions, if any
                FeatureSourceTypeExtension[] oldExtensions =
                    layer.FeatureSource.Extension;

                // OK, it's considered as totally new, probably caused by a
                // overall DB Platform change, or the user has accidentally
                // selected another data store, so just (re)create it
                layer.FeatureSource =
                    DefaultDisplayModelCreator.CreateFeatureSource(
                        featureClassForLayer.Connection);

                // Restore the extension
                layer.FeatureSource.Extension = oldExtensions;
            }
            // Otherwise re-apply the connection parameters, just to be sure
            else
            {
                string fdoProviderParameterValue;
                if (layer.FeatureSource.Parameter != null)
                {
                    foreach (NameValuePairType parameter in
                                layer.FeatureSource.Parameter)
                    {
                        // Only parameters the layer already has are refreshed. Names the
                        // connection lacks keep their values, and connection parameters the layer
                        // lacks are not added.
                        if (dmConnectionParameters.
                                TryGetValue(
                                    parameter.Name,
                                    out fdoProviderParameterValue))
                        {
                            parameter.Value = fdoProviderParameterValue;
                        }
                    }
                }
                else
                {
                    // Take the parameters of a newly created feature source
                    FeatureSourceType created =
                        DefaultDisplayModelCreator.CreateFeatureSource(
                            featureClassForLayer.Connection);
                    // A layer without any parameters takes the full set from a freshly created
                    // source.
                    layer.FeatureSource.Parameter = created.Parameter;
                }
            }

            // Search feature source dictionary by feature source definition
            MgResourceIdentifier matchIdentifier;
            FeatureSourceType foundFeatureSource;
            this.FindEquivalentFeatureSource(
                layer.FeatureSource,
                out foundFeatureSource,
                out matchIdentifier);

            // If there is a process feature source for the job then 
            // return the identifier. Otherwise, 
            // add a new feature source to the library
            if (foundFeatureSource == null)
            {
                bool isUpiJob =
                    layer.IsIndustryModelLayerForFeatureClassWithJobCapabilities(
                        featureClassForLayer);
                if (isUpiJob)
                {
                    // The selected job's ID becomes the long transaction of the new source only.
                    // The equivalence search compares just provider and parameters, so this value
                    // plays no part in reuse.
                    layer.FeatureSource.LongTransaction =
                        featureClassForLayer.Connection.Jobs.Selected.ID.ToString();
                }

                // Extension feature classes are moved to this document's schema before the source
                // is written.
                AdoptExtensionFeatureClassNames(layer, schemaName);

                matchIdentifier = this.CreateFeatureSource(resourceService, layer);

                // Establish a connection to the new feature source in order for
                // ShowDeleted to have an effect...
                AcMapFeatureService featureService = (AcMapFeatureService)
                    AcMapServiceFactory.GetService(MgServiceType.FeatureService);
                // Opening a connection on the new source lets the user ID and ShowDeleted settings
                // below take effect on it.
                featureService.TestConnection(matchIdentifier);

                // The user Id does not get properly initialized for new feature sources,
                // forcing us to explicitely set it if (and only if) we use Oracle...
                if (string.Equals(((Connection)featureClassForLayer.Connection).Identifier.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
                {
                    // This is done only when the database type is "Oracle", compared without
                    // regard to case.
                    SetTopobaseUserId(featureService, matchIdentifier);
                }

                if (isUpiJob &&
                    ((DisplayModelType)layer.DisplayModelMap.DisplayModel.Definition).ShowDeleted)
                {
                    // Only job-capable layers whose display model asks for deleted data get the
                    // flag. The source is recorded so that Dispose switches the flag off again.
                    this.SetShowDeleted(featureService, matchIdentifier, true);
                }
            }
            else
            {
                // Add any extensions missing from the found feature source
                this.SynchronizeFeatureSource(
                    layer.FeatureSource,
                    foundFeatureSource,
                    resourceService,
                    matchIdentifier,
                    schemaName);
            }

            return matchIdentifier;
        }

        /// <summary>
        /// Sets the user Id parameter for Oracle-based fdo connection strings.
        /// </summary>
        /// <remarks>
        /// For new feature sources the user Id is temporarily not initialized
        /// properly which would cause the un-initialized FDO connection
        /// to hang when running queries (but not only for them...).
        /// </remarks>
        /// <param name="featureService">
        /// <see cref="AcMapFeatureService"/>
        /// </param>
        /// <param name="featureSourceResourceId">
        /// <see cref="MgResourceIdentifier"/>
        /// </param>
        private void SetTopobaseUserId(
                AcMapFeatureService featureService,
                MgResourceIdentifier featureSourceResourceId)
        {
            IConnection featureSourceConnection =
                featureService.GetFdoConnection(featureSourceResourceId);
            // Check whether the TopobaseUserId exists
            IList<string> fdoProviderParameters =
                new List<string>(
                    featureSourceConnection.ConnectionInfo.
                        ConnectionProperties.PropertyNames);
            // The user ID is set only when the provider exposes this connection property.
            if (fdoProviderParameters.Contains("TopobaseUserId"))
            {
                featureSourceConnection.ConnectionInfo.
                    ConnectionProperties.SetProperty("TopobaseUserId",
                        application.UserId);
            }
        }

        /// <summary>
        /// Sets the 'ShowDeleted' flag in Topobase feature sources.
        /// </summary>
        /// <param name="featureService">The feature source service.</param>
        /// <param name="featureSourceResourceId">
        /// The resource id of the feature source.
        /// </param>
        /// <param name="showDeleted">
        /// Boolean whether we want the showDeleted flag to be true.
        /// </param>
        private void SetShowDeleted(
                AcMapFeatureService featureService,
                MgResourceIdentifier featureSourceResourceId,
                bool showDeleted)
        {
            CallSetShowDeleted(featureService, featureSourceResourceId, showDeleted);

            // Only enabling is recorded, since that is what Dispose has to undo.
            if (showDeleted)
            {
                this.featureSourcesOnWhichDeletedHaveBeenSet.Add(
                    featureSourceResourceId);
            }
        }

        /// <summary>
        /// Adopts the feature class names of the layer's feature source
        /// extensions to the given schema name.
        /// </summary>
        /// <param name="layer"><see cref="IDisplayModelMapLayer"/></param>
        /// <param name="schemaName">The current document's (aka the schema) name.</param>
        private void AdoptExtensionFeatureClassNames(
                IDisplayModelMapLayer layer,
                string schemaName)
        {
            if (layer.FeatureSource.Extension != null)
            {
                foreach (
                    FeatureSourceTypeExtension extension
                    in layer.FeatureSource.Extension)
                {
                    this.ChangeExtensionFeatureClass(extension, schemaName);
                }
            }
        }

        /// <summary>
        /// Does the actual work to configure a raster feature source
        /// </summary>
        /// <param name="resourceService">The resource service.</param>
        /// <param name="layer">
        /// The <see cref="IDisplayModelMapLayer"/> which the layer is to
        /// be created for.
        /// </param>
        /// <returns>
        /// A configured feature source.
        /// </returns>
        private MgResourceIdentifier ConfigureRasterFeatureSource(
                MgResourceService resourceService,
                IDisplayModelMapLayer layer)
        {
            // Search feature source dictionary by feature source definition
            MgResourceIdentifier matchIdentifier;

            FeatureSourceType foundFeatureSource;
            this.FindEquivalentFeatureSource(
                layer.FeatureSource,
                out foundFeatureSource,
                out matchIdentifier);

            // If there is a process feature source for the job then return the identifier.
            // Otherwise, add a new feature source to the library
            if (null != matchIdentifier)
            {
                return matchIdentifier;
            }
            else
            {
                matchIdentifier =
                    this.CreateFeatureSource(resourceService, layer);
                if (string.IsNullOrEmpty(layer.RasterConfiguration))
                {
                    // By the time this throws, the new source has already been written to the
                    // library and registered in the known list.
                    throw new GraphicsGenerationException(
                        "No config file");
                }
                else
                {
                    string configContents = layer.RasterConfiguration;

                    MgByteReader reader =
                        new MgByteReader(configContents, string.Empty);
                    try
                    {
                        // The raster configuration is stored as the "config.xml" resource data of
                        // the new source.
                        resourceService.SetResourceData(
                            matchIdentifier,
                            "config.xml",
                            "Stream",
                            reader);
                    }
                    finally
                    {
                        reader.Dispose();
                    }
                }

                return matchIdentifier;
            }
        }

        /// <summary>
        /// Searches the dictionary of known feature sources for an equivalent
        /// one and returns a new resource identifier for it.
        /// </summary>
        /// <param name="featureSource">The feature source to compare.</param>
        /// <param name="foundFeatureSource">
        /// The found <see cref="FeatureSourceType"/>.
        /// </param>
        /// <param name="foundId">
        /// New <see cref="MgResourceIdentifier"/> for it, only if a match has
        /// been found, null otherwise.
        /// </param>
        private void FindEquivalentFeatureSource(
                FeatureSourceType featureSource,
                out FeatureSourceType foundFeatureSource,
                out MgResourceIdentifier foundId)
        {
            foundFeatureSource = null;
            foundId = null;
            foreach (
                KeyValuePair<MgResourceIdentifier, FeatureSourceType> pair
                in this.knownFeatureSources)
            {
                MgResourceIdentifier identifier = pair.Key;
                FeatureSourceType other = pair.Value;

                bool foundMatch = true;
                // A known source matches when its provider equals the layer's provider or is a
                // prefix of it. A known "OSGeo.SDF" therefore matches a layer on "OSGeo.SDF.3.3",
                // but not the reverse. The parameter counts must then be equal, and every known
                // parameter except the password must appear in the layer's source with the same
                // name and value. The first matching entry in dictionary order wins.
                if (other.Provider == featureSource.Provider ||
                        featureSource.Provider.StartsWith(other.Provider))
                {
                    if (other.Parameter.Length == featureSource.Parameter.Length)
                    {
                        for (int i = 0; i < other.Parameter.Length; i++)
                        {
                            string name = other.Parameter[i].Name;
                            if (!name.Equals(
                                        TopobaseProviderParameterNamePassword,
                                        StringComparison.
                                            InvariantCultureIgnoreCase))
                            {
                                string value = other.Parameter[i].Value;
                                // Find parameter in the featureSource tree
                                bool foundParameter = false;
                                foreach (
                                    NameValuePairType featureSourceParameter
                                    in featureSource.Parameter)
                                {
                                    if (featureSourceParameter.Name == name &&
                                            featureSourceParameter.Value == value)
                                    {
                                        foundParameter = true;
                                        break;
                                    }
                                }

                                if (!foundParameter)
                                {
                                    foundMatch = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foundMatch = false;
                    }
                }
                else
                {
                    foundMatch = false;
                }

                if (foundMatch)
                {
                    foundFeatureSource = other;
                    // The caller gets its own copy of the identifier and may dispose of it without
                    // touching the dictionary key.
                    foundId = new MgResourceIdentifier(identifier.ToString());
                    return;
                }
            }
        }

        /// <summary>
        /// Determines whether parameters with name
        /// <paramref name="parameterName"/> are considered equal in both
        /// <see cref="FeatureSourceType"/>s.
        /// </summary>
        /// <param name="featureSource1">
        /// The first <see cref="FeatureSourceType"/>.
        /// </param>
        /// <param name="featureSource2">
        /// The second <see cref="FeatureSourceType"/>.
        /// </param>
        /// <param name="parameterName">The parameter name to compare.</param>
        /// <returns>True if they're equal, false otherwise.</returns>
        private bool CompareParameter(
            FeatureSourceType featureSource1,
            FeatureSourceType featureSource2,
            string parameterName)
        {
            foreach (NameValuePairType parameter in featureSource1.Parameter)
            {
                if (parameter.Name == parameterName)
                {
                    foreach (
                        NameValuePairType otherParameter
                        in featureSource2.Parameter)
                    {
                        if (otherParameter.Name == parameterName)
                        {
                            return parameter.Value == otherParameter.Value;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Makes sure that all extensions are found in the feature source as well.
        /// </summary>
        /// <param name="featureSource">New feature source.</param>
        /// <param name="featureSourceToSychronize">
        /// Feature source to be changed to reflect <paramref name="featureSource"/>.
        /// </param>
        /// <param name="resourceService">The resource service.</param>
        /// <param name="featureSourceResourceId">
        /// The resource identifier of the feature source.
        /// </param>
        /// <param name="documentName">The document's name.</param>
        private void SynchronizeFeatureSource(
                FeatureSourceType featureSource,
                FeatureSourceType featureSourceToSychronize,
                MgResourceService resourceService,
                MgResourceIdentifier featureSourceResourceId,
                string documentName)
        {
            // The Feature Source from the drawing has to be synchronized
            // as there may be new extensions which may not exist in the found
            // Feature Source for the job.
            if (featureSource.Extension != null)
            {
                foreach (
                    FeatureSourceTypeExtension extension
                    in featureSource.Extension)
                {
                    // Find extension within other
                    bool found = false;
                    if (featureSourceToSychronize.Extension != null)
                    {
                        foreach (
                            FeatureSourceTypeExtension otherExtension
                            in featureSourceToSychronize.Extension)
                        {
                            // Extensions are matched by name only.
                            if (extension.Name == otherExtension.Name)
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    // If the extension was not found, then add the extension
                    // to the feature source.
                    if (!found)
                    {
                        // Resize array
                        if (featureSourceToSychronize.Extension == null)
                        {
                            featureSourceToSychronize.Extension =
                                new FeatureSourceTypeExtension[1];
                        }
                        else
                        {
                            FeatureSourceTypeExtension[] oldArray =
                                featureSourceToSychronize.Extension;
                            // The array grows by one, and the new last slot receives the extension
                            // below.
                            FeatureSourceTypeExtension[] newArray =
                                new FeatureSourceTypeExtension[
                                    oldArray.Length + 1];
                            oldArray.CopyTo(newArray, 0);
                            featureSourceToSychronize.Extension = newArray;
                        }

                        // We must adopt the feature class from the extension to
                        // the Feature Source we're cobbling together below...
                        this.ChangeExtensionFeatureClass(
                            extension, documentName);

                        // The layer's own extension object is stored here after its feature class
                        // was rewritten for this document, so both feature sources share that
                        // object.
                        featureSourceToSychronize.Extension[
                                featureSourceToSychronize.Extension.Length - 1]
                            = extension;

                        // Serialize the extension's feature source
                        string serializedFeatureSource =
                            DeSerializeUtil.SerializeFeatureSourceToXml(
                                featureSourceToSychronize);

                        MgByteReader reader =
                            new MgByteReader(
                                serializedFeatureSource,
                                string.Empty);
                        try
                        {
                            // The whole source is written back once for each added extension. When
                            // no extension is missing, nothing is written.
                            resourceService.SetResource(
                                featureSourceResourceId, reader, null);
                        }
                        finally
                        {
                            reader.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the feature class is always contained since it might have been created by a different document
        /// </summary>
        /// <param name="extension">The extenion</param>
        /// <param name="documentName">The current document name</param>
        private void ChangeExtensionFeatureClass(
                FeatureSourceTypeExtension extension,
                string documentName)
        {
            string[] parts = extension.FeatureClass.Split(':');
            // Only names of the form "Schema:Class" are rewritten; for example, "Old:Pipe" with
            // document name "Doc" becomes "Doc:Pipe". Names without a colon, or with more than
            // one, stay unchanged.
            if (parts.Length == 2)
            {
                extension.FeatureClass = string.Format(
                    "{0}:{1}", documentName, parts[1]);
            }
        }

        /// <summary>
        /// Just a useful default config file for raster source base 
        /// drawings, for prototype applications.
        /// </summary>
        /// <param name="layer">The layer in question.</param>
        /// <param name="featureName">The feature name.</param>
        /// <param name="rasterFile">The raster file.</param>
        /// <returns>A sensible XML configuration as string.</returns>
        private string GetDefaultRasterConfig(
                IDisplayModelMapLayer layer,
                string featureName,
                FileInfo rasterFile)
        {
            layer.SchemaName = "Raster";
            return
                string.Format(System.Globalization.CultureInfo.
                                  InvariantCulture,
"<?xml version=\"1.0\" encoding=\"UTF-8\" ?><fdo:DataStore xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" xmlns:gml=\"http://www.opengis.net/gml\" xmlns:fdo=\"http://fdo.osgeo.org/schemas\" xmlns:fds=\"http://fdo.osgeo.org/schemas/fds\">  <xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"http://fdo.osgeo.org/schemas/feature/Raster\" xmlns:fdo=\"http://fdo.osgeo.org/schemas\" xmlns:gml=\"http://www.opengis.net/gml\" xmlns:Raster=\"http://fdo.osgeo.org/schemas/feature/Raster\" elementFormDefault=\"qualified\" attributeFormDefault=\"unqualified\">    <xs:annotation>      <xs:documentation/>    </xs:annotation>    <xs:element name=\"{0}\" type=\"Raster:{0}Type\" abstract=\"false\" substitutionGroup=\"gml:_Feature\">      <xs:key name=\"{0}Key\">        <xs:selector xpath=\".//{0}\"/>        <xs:field xpath=\"Id\"/>      </xs:key>    </xs:element>    <xs:complexType name=\"{0}Type\" abstract=\"false\" fdo:hasGeometry=\"false\">      <xs:complexContent>        <xs:extension base=\"gml:AbstractFeatureType\">          <xs:sequence>            <xs:element name=\"Id\">              <xs:annotation>                <xs:documentation/>              </xs:annotation>              <xs:simpleType>                <xs:restriction base=\"xs:string\">                  <xs:maxLength value=\"256\"/>                </xs:restriction>              </xs:simpleType>            </xs:element>            <xs:element name=\"Image\" type=\"fdo:RasterPropertyType\" fdo:defaultImageXSize=\"256\" fdo:defaultImageYSize=\"256\" fdo:srsName=\"CA-I\"/>          </xs:sequence>        </xs:extension>      </xs:complexContent>    </xs:complexType>  </xs:schema>  <SchemaMapping provider=\"Autodesk.Raster.3.3\" name=\"Raster\" xmlns=\"http://www.autodesk.com/isd/fdo/RasterFileProvider\">    <complexType name=\"{0}Type\">      <RasterDefinition name=\"Image\">        <Location name=\"{1}\">          <Feature name=\"{0}{2}\">            <Band name=\"RGB\" number=\"1\">              <Image name=\"{0}{2}\" frame=\"1\">              </Image>            </Band>          </Feature>        </Location>      </RasterDefinition>    </complexType>  </SchemaMapping></fdo:DataStore>",
                                     featureName,
                                     rasterFile.Directory.FullName,
                                     rasterFile.Extension);
        }

        /// <summary>
        /// Checks whether the provider of a layer is of type Raster.
        /// </summary>
        /// <param name="layer">
        /// The <see cref="IDisplayModelMapLayer"/> to check.
        /// </param>
        /// <returns>True if provider is type raster, false otherwise.</returns>
        private bool IsRasterProvider(IDisplayModelMapLayer layer)
        {
            // The name might have a version extension, so compare to the
            // beginning of the string only. This also should be the most
            // stable way against version changes.
            return
                layer.FeatureSource.Provider.StartsWith(
                        "Autodesk.Raster") ||
                layer.FeatureSource.Provider.StartsWith("OSGeo.WMS");
        }

        /// <summary>
        /// Ensures that the document this object is instance to is
        /// the currently active one
        /// because AutoCAD CAN NOT GUARANTEE access to one particular
        /// document's object data unless it's still active.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If the AutoCAD document used isn't the one currently active.
        /// </exception>
        private void VerifyDocumentIsActive()
        {
            // This is checked first, so a disposed instance, whose document reference is null,
            // reports disposal rather than an inactive document.
            if (this.disposed)
            {
                throw new ObjectDisposedException(
                    "FeatureSourceManager",
                    "This FeatureSourceManager object has already been " +
                    "disposed.");
            }

            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.
                    DocumentManager.MdiActiveDocument != this.acadDocument)
            {
                throw new InvalidOperationException(
                    "This FeatureSourceManager instance must not be accessed " +
                    "if the AutoCAD document isn't currently active.");
            }
        }

        /// <summary>
        /// Updates the current provider name (usualy without version) with the latest
        /// version available on this machine
        /// </summary>
        /// <param name="layer">The <see cref="IDisplayModelMapLayer"/> being changed</param>
        private void UpgradeProviderVersion([NotNull] IDisplayModelMapLayer layer)
        {
            // If the dictionary is empty, then we need to fill it
            // We should do this only once per session, and only the first time
            // if needed. Later we can use the previously filled variable.
            if (this.fdoProviderNames.Count == 0)
            {
                // The dictionary is filled only while it is empty, so when the registry yields no
                // providers the lookup is repeated on every call.
                this.FillFdoProvidersDictionary();
            }

            string providerName = layer.FeatureSource.Provider;
            // The lazy first group drops a trailing run of dotted numbers, so "OSGeo.SDF.3.3"
            // gives "OSGeo.SDF". A name without a version, such as "Autodesk.Raster", is kept
            // whole. A provider with no installed counterpart keeps its current name.
            Match match = this.providerNameFormat.Match(providerName);
            string correctName;
            bool searched =
                this.fdoProviderNames.TryGetValue(
                        match.Groups[1].Value,
                        out correctName);
            if (searched)
            {
                layer.FeatureSource.Provider = correctName;
            }
        }
        
        /// <summary>
        /// Fills a dictionary with the providers and their last available version
        /// </summary>
        private void FillFdoProvidersDictionary()
        {
            // Let's compare to the most recent provider on our system - it
            // might break with "official DLL releases", but then again
            // we'll probably have a nicely working backward compatibility
            // framework at that time...
            OSGeo.FDO.IProviderRegistry providerRegistry =
                FeatureAccessManager.GetProviderRegistry();
            OSGeo.FDO.ClientServices.ProviderCollection providerCollection =
                providerRegistry.GetProviders();
            foreach (Provider provider in providerCollection)
            {
                if (!string.IsNullOrEmpty(provider.Name) &&
                    this.providerNameFormat.IsMatch(provider.Name))
                {
                    Match match = this.providerNameFormat.Match(provider.Name);
                    if (
                        !this.fdoProviderNames.ContainsKey(
                                match.Groups[1].Value))
                    {
                        // The first provider seen for a base name is kept, and later registry
                        // entries with the same base name are ignored. For example,
                        // "OSGeo.SDF.3.3" is stored under the key "OSGeo.SDF".
                        this.fdoProviderNames.Add(
                            match.Groups[1].Value, provider.Name);
                    }
                }
            }
        }
    }
}
