// Stand-in for the framework's registered document: a name bound to a database identifier.
using System;

namespace Autodesk.Map.IM.Data.Sys
{
    public class Document
    {
        private TBConnection connection;

        public Document(string name, Provider.ConnectionIdentifier identifier)
        {
            Name = name;
            ConnectionIdentifier = identifier;
            Id = Guid.NewGuid().ToString();
        }

        public string Name { get; set; }

        internal DocumentCollection Owner { get; set; }

        /// <summary>Stores a changed name in the registry of the system connection.</summary>
        public void Update()
        {
            Owner?.Rename(this);
        }

        public string Id { get; }

        public Provider.ConnectionIdentifier ConnectionIdentifier { get; }

        /// <summary>The connection to the document's database, made on first use; it carries the document's name.</summary>
        public TBConnection TBConnection
        {
            get { return connection ?? (connection = new TBConnection(ConnectionIdentifier) { DocumentName = Name }); }
        }
    }
}
