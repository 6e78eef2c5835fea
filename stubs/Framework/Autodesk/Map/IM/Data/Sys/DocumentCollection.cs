// Stand-in for the framework's registered-document list of a system connection, held in memory.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.Sys
{
    public class DocumentCollection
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

        public Document Add(string name, Provider.ConnectionIdentifier.ConnectionIdentifier identifier)
        {
            if (documents.ContainsKey(name))
                throw new ArgumentException("A document named '" + name + "' is already registered.", nameof(name));
            var document = new Document(name, identifier);
            documents.Add(name, document);
            return document;
        }

        public bool Remove(string name)
        {
            return documents.Remove(name);
        }
    }
}
