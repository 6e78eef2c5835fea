// Stand-in for the feature data objects identifier: the name of a property; "a.b.c" has the name c and the scope a, b.
using System;
using System.Linq;

namespace OSGeo.FDO.Expression
{
    public class Identifier : Expression
    {
        public Identifier(string text)
        {
            Text = text;
            string[] parts = text.Split('.');
            Name = parts[parts.Length - 1];
            Scope = new string[parts.Length - 1];
            Array.Copy(parts, Scope, Scope.Length);
        }

        public string Text { get; }

        public string Name { get; }

        public string[] Scope { get; }

        /// <summary>The text; quoted when it is not a plain word.</summary>
        public override string ToString()
        {
            bool plain = Text.Length > 0 && !char.IsDigit(Text[0]) && Text.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':');
            return plain ? Text : "\"" + Text.Replace("\"", "\"\"") + "\"";
        }
    }
}
