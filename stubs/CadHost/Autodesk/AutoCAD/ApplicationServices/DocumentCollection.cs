// Stand-in for the CAD host's document manager: the open drawings and the active one.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents = new List<Document>();

        public Document MdiActiveDocument { get; set; }

        public int Count => documents.Count;

        /// <summary>Opens a new drawing in memory and makes it the active one.</summary>
        public Document Add(string templateFileName)
        {
            Document document = new Document("Drawing" + (documents.Count + 1) + ".dwg", new Database(true, false));
            documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }

        public Document GetDocument(Database database)
        {
            return documents.Find(d => d.Database == database);
        }

        public IEnumerator GetEnumerator() => documents.GetEnumerator();
    }
}
