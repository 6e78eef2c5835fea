// Stand-in for the feature data objects identifier: "a.b.c" has the name c and the scope a, b.
using System;

namespace OSGeo.FDO.Expression
{
    public class Identifier : Expression
    {
        public Identifier(string text) : base(text)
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
    }
}
