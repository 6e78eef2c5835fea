// Stand-in for the map platform's native feature source manager: the feature sources of one drawing, by name.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.DataConnect;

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
    /// <summary>Removes the feature source and tells the reactors; false when there is none of that name.</summary>
    public bool Remove(string name)
    {
        IGWSFeatureSource featureSource = Find(name);
        if (featureSource == null)
            return false;
        featureSources.Remove(featureSource);
        foreach (IDataConnectUI reactor in reactors.ToArray())
            reactor.FeatureSourceRemoved(featureSource.Name);
        return true;
    }

    private readonly List<IDataConnectUI> reactors = new List<IDataConnectUI>();

    /// <summary>The palettes told of feature sources and layers that this drawing's commands add or remove.</summary>
    public IList<IDataConnectUI> Reactors => reactors.AsReadOnly();

    public void AddReactor(IDataConnectUI reactor)
    {
        if (!reactors.Contains(reactor))
            reactors.Add(reactor);
    }

    public void RemoveReactor(IDataConnectUI reactor)
    {
        reactors.Remove(reactor);
    }

    public IGWSFeatureSource Find(string nameOrResourceId)
    {
        return featureSources.Find(s => s.Name == nameOrResourceId || s.ResourceId == nameOrResourceId);
    }
}
