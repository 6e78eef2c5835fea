// Stand-in for the map platform's native feature source manager: the feature sources of one drawing, by name.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

public class AcMapFeatureSourceManager
{
    private static readonly Dictionary<Database, AcMapFeatureSourceManager> managers = new Dictionary<Database, AcMapFeatureSourceManager>();
    private readonly List<IGWSFeatureSource> featureSources = new List<IGWSFeatureSource>();

    private AcMapFeatureSourceManager()
    {
    }

    /// <summary>The manager of the drawing, made when first asked for.</summary>
    public static AcMapFeatureSourceManager GetInstance(Database database)
    {
        lock (managers)
        {
            AcMapFeatureSourceManager manager;
            if (!managers.TryGetValue(database, out manager))
                managers.Add(database, manager = new AcMapFeatureSourceManager());
            return manager;
        }
    }

    public IList<IGWSFeatureSource> FeatureSources => featureSources.AsReadOnly();

    public IList<string> Names => featureSources.ConvertAll(s => s.Name);

    /// <summary>Adds a feature source; null when the name is taken.</summary>
    public IGWSFeatureSource Create(string name, string providerName, bool modelBased)
    {
        if (Find(name) != null)
            return null;
        IGWSFeatureSource featureSource = new IGWSFeatureSource(name, providerName, modelBased);
        featureSources.Add(featureSource);
        return featureSource;
    }

    /// <summary>The feature source of the name or of the resource id "Library://name.FeatureSource"; null when absent.</summary>
    public IGWSFeatureSource Find(string nameOrResourceId)
    {
        return featureSources.Find(s => s.Name == nameOrResourceId || s.ResourceId == nameOrResourceId);
    }
}
