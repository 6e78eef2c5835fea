// Stand-in for the map platform's identity of a map feature: the properties that identify it (the FID).
using System.Collections.ObjectModel;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapIdentityCollection : Collection<MgProperty>
    {
    }
}
