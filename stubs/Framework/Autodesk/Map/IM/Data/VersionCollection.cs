// Stand-in for the framework's version table of a document: the data model modules installed, held in memory and found by code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class VersionCollection : IEnumerable<ModuleVersion>
    {
        private readonly List<ModuleVersion> versions = new List<ModuleVersion>();

        /// <summary>The entry of the module's code; null when the module is not installed.</summary>
        public ModuleVersion this[string code] => versions.FirstOrDefault(v => string.Equals(v.Code, code, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<ModuleVersion> GetEnumerator() => versions.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
