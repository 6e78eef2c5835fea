// Stand-in for the framework's workspace: a named set of the system connection's documents, and the edit-set template its database names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.IDM.AutoCADEmbedded;
using Autodesk.IDM.Embedded.Schema;

namespace Autodesk.Map.IM.Data.Sys
{
    public class Workspace
    {
        private readonly SysConnection connection;

        internal Workspace(SysConnection connection, string name)
        {
            this.connection = connection;
            Name = name;
        }

        public string Name { get; set; }

        public Guid ID { get; } = Guid.NewGuid();

        private byte[] editSetDrawingTemplate;

        /// <summary>The variable (TB_VARIABLE, for all users) of the workspace database that names the database edit sets are made from: a file, absolute or beside the workspace database.</summary>
        internal const string EditSetTemplateVariable = "EditSetTemplate";

        /// <summary>
        /// The drawing template (a drawing holding the embedded databases) edit sets are made from: the one set, else a
        /// drawing holding the database that the workspace database names in <see cref="EditSetTemplateVariable"/>; null when neither is.
        /// </summary>
        public byte[] EditSetDrawingTemplate
        {
            get { return editSetDrawingTemplate ?? TemplateOfDatabase(); }
            set { editSetDrawingTemplate = value; }
        }

        private byte[] TemplateOfDatabase()
        {
            TBConnection database = Documents.FirstOrDefault()?.TBConnection;
            if (database == null || !database.IsOpen || !new DBTable(database, Variables.VariableTable).Exists())
                return null;
            string file = database.QueryRows("SELECT VALUE FROM " + Variables.VariableTable + " WHERE NAME = @P1", EditSetTemplateVariable)
                .Select(row => row["VALUE"] as string).FirstOrDefault(value => !string.IsNullOrEmpty(value));
            if (file == null)
                return null;
            file = Path.Combine(Path.GetDirectoryName(database.Database), file);
            var drawing = new Autodesk.AutoCAD.DatabaseServices.Database(true, true);
            var writer = new AutoCADFileWriter(drawing);
            writer.CompressAndWriteSqLiteDatabase(Path.GetFileName(file), file);
            var schema = new EmbeddedDrawingFiles();
            schema.AddDatabase(new EmbeddedDrawingFilesDatabase { Id = Path.GetFileName(file) });
            writer.WriteEmbeddedSchema(schema);
            string saved = Path.GetTempFileName();
            try
            {
                drawing.SaveAs(saved, Autodesk.AutoCAD.DatabaseServices.DwgVersion.Current);
                return File.ReadAllBytes(saved);
            }
            finally
            {
                File.Delete(saved);
            }
        }

        /// <summary>The file name of the edit set drawing template; empty when none is set.</summary>
        public string EditSetFileName { get; set; }

        /// <summary>The documents checked in to the workspace.</summary>
        public IList<Document> Documents
        {
            get { return connection.WorkspaceDocumentList.Select(connection.Documents.Find).Where(d => d != null).ToList(); }
        }

        /// <summary>Stores the changed properties; the workspace is held in memory, so they are stored already.</summary>
        public void Update()
        {
        }
    }
}
