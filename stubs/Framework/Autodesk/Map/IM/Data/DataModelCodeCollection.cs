// Stand-in for the framework's data model codes of a document: the codes of the modules its version table lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class DataModelCodeCollection : IEnumerable<DataModelCode>
    {
        private readonly VersionCollection versions;

        public DataModelCodeCollection(VersionCollection versions)
        {
            this.versions = versions;
        }

        public bool ContainsKey(string code) => versions[code] != null;

        public IEnumerator<DataModelCode> GetEnumerator() => versions.Select(v => new DataModelCode(v.Code)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
