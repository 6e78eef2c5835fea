// Stand-in for the framework's list of features, held in memory.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    public class FeatureList : List<Feature>
    {
    }
}
