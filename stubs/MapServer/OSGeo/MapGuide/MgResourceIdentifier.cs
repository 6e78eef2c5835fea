// Stand-in for the map server's resource identifier: "Library://Path/Name.Type".
using System;

namespace OSGeo.MapGuide
{
    public class MgResourceIdentifier : IDisposable
    {
        private readonly string resource;

        public MgResourceIdentifier(string resource)
        {
            this.resource = resource;
        }

        /// <summary>The part between the last '/' and the type's '.'.</summary>
        public string Name
        {
            get
            {
                string name = resource.Substring(resource.LastIndexOf('/') + 1);
                int dot = name.LastIndexOf('.');
                return dot < 0 ? name : name.Substring(0, dot);
            }
        }

        public override string ToString() => resource;

        public void Dispose()
        {
        }
    }
}
