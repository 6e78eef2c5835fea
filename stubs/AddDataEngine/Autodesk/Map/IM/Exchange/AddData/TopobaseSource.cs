// Stand-in for the add-data engine's source of an industry model database: its tables read through the SQLite provider, its domains from the document's relations to domain tables.
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class TopobaseSource : FdoDataSource
    {
        public TopobaseSource(TBConnection connection)
        {
            TBConnection = connection;
            Description = connection.DocumentName ?? connection.Database;
            ConnectionInfo.ProviderName = "OSGeo.SQLite";
            ConnectionInfo.ConnectionString = "File=" + connection.Database;
        }

        public TBConnection TBConnection { get; }

        /// <summary>The domain table a relation to a domain ties the property to, or null.</summary>
        public Domain GetAttributeValueDomain(string className, string propertyName)
        {
            return TopobaseTargetBase.DomainOf(TBConnection, className, propertyName);
        }
    }
}
