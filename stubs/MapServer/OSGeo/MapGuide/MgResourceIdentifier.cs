// Stand-in for the map server's resource identifier: "Library://Path/Name.Type".
using System;

namespace OSGeo.MapGuide
{
    public class MgResourceIdentifier : IDisposable
    {
        private readonly string repository;
        private string path;
        private string name;
        private readonly string type;

        public MgResourceIdentifier(string resource)
        {
            int start = resource.IndexOf("//", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 2;
            repository = resource.Substring(0, start);
            int slash = resource.LastIndexOf('/');
            path = slash < start ? string.Empty : resource.Substring(start, slash - start);
            name = resource.Substring(Math.Max(slash + 1, start));
            int dot = name.LastIndexOf('.');
            type = dot < 0 ? string.Empty : name.Substring(dot + 1);
            name = dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>The part between the last '/' and the type's '.', or the name that was set.</summary>
        public string Name => name;

        /// <summary>The folders between the repository and the name, or the path that was set.</summary>
        public string Path => path;

        public void SetPath(string value)
        {
            path = value ?? string.Empty;
        }

        public void SetName(string value)
        {
            name = value ?? string.Empty;
        }

        public override string ToString()
        {
            return repository + (path.Length == 0 ? string.Empty : path + "/") + name + (type.Length == 0 ? string.Empty : "." + type);
        }

        /// <summary>Two identifiers are equal when they name the same resource.</summary>
        public override bool Equals(object obj) => obj is MgResourceIdentifier other && other.ToString() == ToString();

        public override int GetHashCode() => ToString().GetHashCode();

        public void Dispose()
        {
        }
    }
}
