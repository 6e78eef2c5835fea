// Stand-in for the framework's comparison of coordinate system codes: any case, surrounding blanks left out, null as empty.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public sealed class CodeEqualityComparer : IEqualityComparer<string>
    {
        public static CodeEqualityComparer Instance { get; } = new CodeEqualityComparer();

        private CodeEqualityComparer()
        {
        }

        public bool Equals(string x, string y) => string.Equals((x ?? string.Empty).Trim(), (y ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);

        public int GetHashCode(string code) => StringComparer.OrdinalIgnoreCase.GetHashCode((code ?? string.Empty).Trim());
    }
}
