// Stand-in for the CAD host's drawing database: named binary records held in memory, written to and read from a plain file on save and open.
using System;
using System.Collections.Generic;
using System.IO;

// The map platform's embedded-file stand-ins keep their data in the drawing's records.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stubs.MapPlatform")]

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database
    {
        /// <summary>Data other stand-ins keep in the drawing (the map platform's embedded files), by key.</summary>
        internal readonly SortedDictionary<string, byte[]> Records = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        public string Filename { get; private set; } = string.Empty;

        public event DatabaseIOEventHandler BeginSave;

        public event DatabaseIOEventHandler SaveComplete;

        public event EventHandler AbortSave;

        internal static Database Read(string fileName)
        {
            var database = new Database { Filename = fileName };
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    string key = reader.ReadString();
                    database.Records[key] = reader.ReadBytes(reader.ReadInt32());
                }
            }
            return database;
        }

        /// <summary>Raises BeginSave, writes the records to the file and raises SaveComplete; a failure raises AbortSave.</summary>
        internal void Save(string fileName)
        {
            try
            {
                BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));
                using (var writer = new BinaryWriter(File.Create(fileName)))
                {
                    writer.Write(Records.Count);
                    foreach (var record in Records)
                    {
                        writer.Write(record.Key);
                        writer.Write(record.Value.Length);
                        writer.Write(record.Value);
                    }
                }
            }
            catch
            {
                AbortSave?.Invoke(this, EventArgs.Empty);
                throw;
            }
            Filename = fileName;
            SaveComplete?.Invoke(this, new DatabaseIOEventArgs(fileName));
        }
    }
}
