// Stand-in for the map platform's native feature source: provider, connection parameters and connection state; once connected, its document is among the active drawing's resources.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;

public class IGWSFeatureSource
{
    internal IGWSFeatureSource(string name, string providerName, bool modelBased)
    {
        Name = name;
        ProviderName = providerName;
        IsModelBased = modelBased;
    }

    public string Name { get; }

    public string ResourceId => "Library://" + Name + ".FeatureSource";

    public string ProviderName { get; }

    /// <summary>True when the source shows the data of an industry model (not of a plain file or server).</summary>
    public bool IsModelBased { get; }

    public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

    /// <summary>The coordinate systems that override a spatial context's own, by spatial context name.</summary>
    public IDictionary<string, string> CoordinateSystemOverrides { get; } = new Dictionary<string, string>();

    public bool IsConnected { get; private set; }

    /// <summary>Opens a connection with the parameters to check them, then counts as connected.</summary>
    public void Disconnect()
    {
        IsConnected = false;
    }

    public void Connect()
    {
        using (IConnection connection = CreateFdoConnection())
        {
            IsConnected = connection.ConnectionState == ConnectionState.ConnectionState_Open;
        }
        if (IsConnected && Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
        {
            var document = new XElement("FeatureSource", new XElement("Provider", ProviderName),
                Parameters.Select(p => new XElement("Parameter", new XElement("Name", p.Key), new XElement("Value", p.Value))));
            var resources = (OSGeo.MapGuide.MgResourceService)Autodesk.Gis.Map.Platform.AcMapServiceFactory.GetService(OSGeo.MapGuide.MgServiceType.ResourceService);
            resources.SetResource(new OSGeo.MapGuide.MgResourceIdentifier(ResourceId), new OSGeo.MapGuide.MgByteReader(document.ToString(), "text/xml"), null);
        }
    }

    /// <summary>A new open connection to the provider with the source's parameters; the caller disposes it.</summary>
    public IConnection CreateFdoConnection()
    {
        IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(ProviderName);
        using (IConnectionInfo info = connection.ConnectionInfo)
        using (IConnectionPropertyDictionary properties = info.ConnectionProperties)
        {
            foreach (KeyValuePair<string, string> parameter in Parameters)
                properties.SetProperty(parameter.Key, parameter.Value);
        }
        connection.Open();
        return connection;
    }
}
