// Stand-in for the framework's registered-document list of a system connection, held in memory.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.Sys
{
    public class DocumentCollection : IEnumerable<Document>
    {
        private readonly Dictionary<string, Document> documents = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

        public Document this[string name]
        {
            get
            {
                Document document;
                return documents.TryGetValue(name, out document) ? document : null;
            }
        }

        public bool Contains(string name)
        {
            return documents.ContainsKey(name);
        }

        public Document Add(string name, Provider.ConnectionIdentifier identifier)
        {
            if (documents.ContainsKey(name))
                throw new ArgumentException("A document named '" + name + "' is already registered.", nameof(name));
            var document = new Document(name, identifier) { Owner = this };
            documents.Add(name, document);
            return document;
        }

        /// <summary>The document with the given id, or null.</summary>
        public Document Find(Guid id)
        {
            foreach (Document document in documents.Values)
                if (new Guid(document.Id) == id)
                    return document;
            return null;
        }

        /// <summary>Raised when a registered document has been updated.</summary>
        public event EventHandler<Events.DocumentEventArgs> Updated;

        /// <summary>Files a renamed document under its new name.</summary>
        internal void Rename(Document document)
        {
            foreach (var entry in new List<KeyValuePair<string, Document>>(documents))
                if (entry.Value == document)
                    documents.Remove(entry.Key);
            documents[document.Name] = document;
            Updated?.Invoke(this, new Events.DocumentEventArgs(document));
        }

        public bool Remove(string name)
        {
            return documents.Remove(name);
        }

        public int Count => documents.Count;

        public IEnumerator<Document> GetEnumerator() => documents.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
