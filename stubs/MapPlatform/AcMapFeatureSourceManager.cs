// Stand-in for the map platform's native feature source manager: the feature sources of one drawing (those whose documents are stored in it too), by name.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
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

    /// <summary>
    /// Takes a feature source document stored in the drawing (provider and parameters) in as the connected feature source
    /// of its id "Library://name.FeatureSource", unless the drawing has it; it shows an industry model when a source of
    /// the drawing that does reads the same data (same provider, of any version, its parameters among that source's).
    /// </summary>
    internal void TakeIn(string resourceId, string content)
    {
        Match id = Regex.Match(resourceId, @"^Library://([^/]+)\.FeatureSource$");
        XElement document = id.Success && Find(resourceId) == null && content.TrimStart().StartsWith("<") ? XDocument.Parse(content).Root : null;
        string provider = (string)document?.Elements().FirstOrDefault(e => e.Name.LocalName == "Provider");
        if (provider == null)
            return;
        Dictionary<string, string> parameters = document.Elements().Where(e => e.Name.LocalName == "Parameter").ToDictionary(
            p => (string)p.Elements().First(e => e.Name.LocalName == "Name"), p => (string)p.Elements().FirstOrDefault(e => e.Name.LocalName == "Value") ?? string.Empty);
        string value;
        IGWSFeatureSource featureSource = Create(id.Groups[1].Value, provider, featureSources.Exists(s => s.IsModelBased && Unversioned(s.ProviderName) == Unversioned(provider)
            && parameters.All(p => s.Parameters.TryGetValue(p.Key, out value) && value == p.Value)));
        foreach (KeyValuePair<string, string> parameter in parameters)
            featureSource.Parameters[parameter.Key] = parameter.Value;
        try
        {
            featureSource.Connect();
        }
        catch (OSGeo.FDO.Common.Exception)
        {
            // A source whose data cannot be opened stays unconnected.
        }
    }

    /// <summary>The provider's name without its version ("OSGeo.SQLite" of "OSGeo.SQLite.4.2").</summary>
    private static string Unversioned(string providerName) => Regex.Replace(providerName, @"(\.\d+)+$", string.Empty);

    public IGWSFeatureSource Find(string nameOrResourceId)
    {
        return featureSources.Find(s => s.Name == nameOrResourceId || s.ResourceId == nameOrResourceId);
    }
}
