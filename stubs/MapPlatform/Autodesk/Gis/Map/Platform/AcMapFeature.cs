// Stand-in for the map platform's map feature: its class, its property values and the properties among them that identify it.
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapFeature
    {
        private readonly MgClassDefinition classDefinition;
        private readonly MgPropertyCollection properties;
        private readonly AcMapIdentityCollection identity = new AcMapIdentityCollection();

        /// <summary>A feature of the class with the properties; those named as identity properties identify it.</summary>
        public AcMapFeature(MgClassDefinition classDefinition, MgPropertyCollection properties, params string[] identityPropertyNames)
        {
            this.classDefinition = classDefinition;
            this.properties = properties;
            foreach (string name in identityPropertyNames)
            {
                int index = properties.IndexOf(name);
                if (index >= 0)
                    identity.Add(properties.GetItem(index));
            }
        }

        public MgClassDefinition GetClassDefinition() => classDefinition;

        /// <summary>The feature's property values; changing them changes what the map writes.</summary>
        public MgPropertyCollection GetProperties() => properties;

        public AcMapIdentityCollection GetIdentity() => identity;
    }
}
