// Stand-in for the embedded drawing engine's writer: the schema and the compressed databases into a drawing's records.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.IDM.Embedded.Schema;

namespace Autodesk.IDM.AutoCADEmbedded
{
    public class AutoCADFileWriter
    {
        private readonly Database database;

        public AutoCADFileWriter(Database database)
        {
            this.database = database;
        }

        /// <summary>Removes the schema and every database stored in the drawing.</summary>
        public void Drop()
        {
            foreach (string key in database.Records.Keys.Where(k => k == AutoCADFileReader.SchemaKey || k.StartsWith(AutoCADFileReader.DatabasePrefix)).ToList())
                database.Records.Remove(key);
        }

        /// <summary>Stores the database file compressed under <paramref name="id"/>.</summary>
        public void CompressAndWriteSqLiteDatabase(string id, string fileName)
        {
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress, true))
                using (var input = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    input.CopyTo(zip);
                }
                database.Records[AutoCADFileReader.DatabasePrefix + id] = output.ToArray();
            }
        }

        public void WriteEmbeddedSchema(EmbeddedDrawingFiles schema)
        {
            var root = new XElement("EmbeddedDrawingFiles", schema.Databases.Select(d => new XElement("Database",
                new XAttribute("Id", d.Id ?? string.Empty), new XAttribute("Uri", d.Uri ?? string.Empty),
                (d.FeatureSourceId ?? new string[0]).Select(f => new XElement("FeatureSource", f)))));
            using (var stream = new MemoryStream())
            {
                new XDocument(root).Save(stream);
                database.Records[AutoCADFileReader.SchemaKey] = stream.ToArray();
            }
        }
    }
}
