// Stand-in for the embedded drawing engine's reader: the schema and the compressed databases kept in a drawing's records.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.IDM.Embedded.Schema;

namespace Autodesk.IDM.AutoCADEmbedded
{
    public class AutoCADFileReader : Embedded.IEmbeddedFileReader
    {
        /// <summary>Record key of the schema; the databases are kept under <see cref="DatabasePrefix"/> and their id.</summary>
        internal const string SchemaKey = "IDM:Schema";
        internal const string DatabasePrefix = "IDM:Database:";

        private readonly Database database;

        public AutoCADFileReader(Database database)
        {
            this.database = database;
        }

        /// <summary>The ids of the databases stored in the drawing.</summary>
        public ICollection<string> ReadAllKeys()
        {
            return database.Records.Keys.Where(k => k.StartsWith(DatabasePrefix, StringComparison.Ordinal))
                .Select(k => k.Substring(DatabasePrefix.Length)).ToList();
        }

        /// <summary>The drawing's schema, or null when it has none.</summary>
        public EmbeddedDrawingFiles ReadEmbeddedSchema()
        {
            byte[] content;
            if (!database.Records.TryGetValue(SchemaKey, out content))
                return null;
            var schema = new EmbeddedDrawingFiles();
            using (var stream = new MemoryStream(content))
            {
                foreach (XElement element in XDocument.Load(stream).Root.Elements("Database"))
                {
                    schema.AddDatabase(new EmbeddedDrawingFilesDatabase
                    {
                        Id = (string)element.Attribute("Id"),
                        Uri = (string)element.Attribute("Uri"),
                        FeatureSourceId = element.Elements("FeatureSource").Any() ? element.Elements("FeatureSource").Select(e => e.Value).ToArray() : null,
                    });
                }
            }
            return schema;
        }

        /// <summary>Writes the stored database <paramref name="id"/> to <paramref name="fileName"/>, reporting progress from 0 to 1.</summary>
        public void ReadAndDecompressSqLiteDatabase(string id, string fileName, Action<double> progress)
        {
            byte[] content;
            if (!database.Records.TryGetValue(DatabasePrefix + id, out content))
                throw new KeyNotFoundException("The drawing holds no database " + id + ".");
            progress?.Invoke(0);
            using (var input = new GZipStream(new MemoryStream(content), CompressionMode.Decompress))
            using (var output = File.Create(fileName))
            {
                input.CopyTo(output);
            }
            progress?.Invoke(1);
        }

        /// <summary>A key for a new database named after the file, unused in the drawing.</summary>
        public string GetNewKeyFor(string fileName)
        {
            ICollection<string> keys = ReadAllKeys();
            string key = fileName;
            for (int i = 2; keys.Contains(key); i++)
                key = fileName + "_" + i;
            return key;
        }

        public void Dispose()
        {
        }
    }
}
