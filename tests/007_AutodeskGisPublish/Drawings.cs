/*
 * Builds the drawing files and publish configurations that the publish tests share. Create makes a
 * drawing in a folder of its own and runs ApplySchema on it through the drawing provider's
 * connection string, so the file holds the Cadastre schema before any test loads its defaults.
 * Site and Configuration then assemble a site that lists the drawing provider and a configuration
 * with one drawing entry per file. Text turns stored resource bytes back into text for the
 * assertions.
 */
using System;
using System.IO;
using Autodesk.Gis.Publish;
using Autodesk.MapGuide.Studio.Site;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;

namespace Tests.Publish
{
    /// <summary>Drawing files whose data shows the schema Cadastre with the class Parcels (FeatId, the identity; Owner; Area).</summary>
    internal static class Drawings
    {
        public static string Create(string name)
        {
            // Each call gets a new folder named by a GUID in "N" form (32 hex digits, no dashes),
            // so tests can create "Plan" more than once without one file overwriting another.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".dwg");
            // The file has to exist before ApplySchema opens it through the provider; the writer
            // puts a single four-byte Int32 zero in it.
            using (var writer = new BinaryWriter(File.Create(path)))
                writer.Write(0);
            ApplySchema(DesignServiceHelper.GetConnectionString(path));
            return path;
        }

        public static void ApplySchema(string connectionString)
        {
            // The connection is disposed when the block ends, after Execute, so the schema is in
            // place before Create returns the path.
            using (IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(DesignServiceHelper.FDO_PROVIDER_DLL_NAME))
            {
                connection.ConnectionString = connectionString;
                connection.Open();
                var parcels = new FeatureClass("Parcels", string.Empty);
                var id = new DataPropertyDefinition("FeatId", string.Empty) { DataType = DataType.DataType_Int32 };
                parcels.Properties.Add(id);
                // The same definition object goes into both Properties and IdentityProperties,
                // which makes FeatId the identity of Parcels.
                parcels.IdentityProperties.Add(id);
                parcels.Properties.Add(new DataPropertyDefinition("Owner", string.Empty) { DataType = DataType.DataType_String });
                parcels.Properties.Add(new DataPropertyDefinition("Area", string.Empty) { DataType = DataType.DataType_Double });
                var schema = new FeatureSchema("Cadastre", string.Empty);
                schema.Classes.Add(parcels);
                var apply = (IApplySchema)connection.CreateCommand(CommandType.CommandType_ApplySchema);
                apply.FeatureSchema = schema;
                apply.Execute();
            }
        }

        public static SiteConnection Site()
        {
            var site = new SiteConnection("http://localhost/mapserver");
            // Drawings need this provider on the site; the test that uses a site without it
            // expects the drawing to fail and nothing to be stored.
            site.FeatureProviders.Add(DesignServiceHelper.FDO_PROVIDER_NAME);
            return site;
        }

        /// <summary>A configuration for the drawing files, each with its default settings.</summary>
        public static PublishConfiguration Configuration(SiteConnection site, string folder, params string[] files)
        {
            var configuration = new PublishConfiguration { Connection = site, DestinationFolder = folder };
            foreach (string file in files)
            {
                var dwg = new DWGPublishConfiguration(file);
                // Defaults are loaded before the entry is added, so tests can edit the loaded
                // schema, class and property entries afterward.
                dwg.LoadDefaultConfiguration();
                configuration.DWGConfigurationCollection.Add(dwg);
            }
            return configuration;
        }

        public static string Text(byte[] content) => System.Text.Encoding.UTF8.GetString(content);
    }
}
