using System;
using System.Collections.Generic;
using OSGeo.FDO.Expression;

namespace Autodesk.Gis.Publish.Model
{
    /// <summary>
    /// Reads the identifiers a feature filter names.
    /// </summary>
    public static class FilterParseExtension
    {
        /// <summary>
        /// Words of the filter language, which name no property.
        /// </summary>
        private static readonly HashSet<string> KEYWORDS = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AND", "OR", "NOT", "LIKE", "IN", "NULL", "TRUE", "FALSE", "BEYOND", "WITHINDISTANCE", "CONTAINS",
            "COVEREDBY", "CROSSES", "DISJOINT", "ENVELOPEINTERSECTS", "EQUALS", "INTERSECTS", "INSIDE",
            "OVERLAPS", "TOUCHES", "WITHIN", "GEOMFROMTEXT", "DATE", "TIME", "TIMESTAMP"
        };

        /// <summary>
        /// Each identifier of the filter once, in order: a double-quoted name or a word that is no keyword,
        /// no number and no function name; text in single quotes is a literal. For example,
        /// "S.FC.Width &gt; 2 AND Name LIKE 'A%'" gives S.FC.Width and Name. An empty filter gives none.
        /// </summary>
        public static IEnumerable<Identifier> GetIdentifiers(string filter)
        {
            List<Identifier> identifiers = new List<Identifier>();
            if (string.IsNullOrEmpty(filter))
                return identifiers;
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            int i = 0;
            while (i < filter.Length)
            {
                char c = filter[i];
                string name = null;
                if (c == '\'' || c == '"')
                {
                    int end = filter.IndexOf(c, i + 1);
                    if (end < 0)
                        end = filter.Length;
                    if (c == '"')
                        name = filter.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '_' || filter[i] == '.'))
                        i++;
                    int next = i;
                    while (next < filter.Length && char.IsWhiteSpace(filter[next]))
                        next++;
                    string word = filter.Substring(start, i - start);
                    if (!KEYWORDS.Contains(word) && (next == filter.Length || filter[next] != '('))
                        name = word;
                }
                else if (char.IsDigit(c))
                {
                    while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '.'))
                        i++;
                }
                else
                {
                    i++;
                }
                if (!string.IsNullOrEmpty(name) && seen.Add(name))
                    identifiers.Add(new Identifier(name));
            }
            return identifiers;
        }
    }
}
