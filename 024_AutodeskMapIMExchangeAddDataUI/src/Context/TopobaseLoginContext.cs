using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Exchange.AddData.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// What the industry model login dialog shows and takes: the kinds of database and the chosen one with its
    /// connection values, and, for an enterprise login, the user, the system connection and its industry models.
    /// </summary>
    public class TopobaseLoginContext : ContextBase
    {
        private ConnectionIdentifier _connectionIdentifier;
        private SysConnection _sysConnection;
        private Document _enterpriseIndustryModel;
        private string _enterpriseUserName;

        public ObservableCollection<ConnectionIdentifier> ConnectionIdentifiers { get; } =
            new ObservableCollection<ConnectionIdentifier>(ConnectionIdentifier.CreateConnectionIdentifiers());

        public ConnectionIdentifier ConnectionIdentifier
        {
            get { return _connectionIdentifier; }
            set
            {
                _connectionIdentifier = value;
                NotifyChange("ConnectionIdentifier");
            }
        }

        /// <summary>The system connection of an enterprise login, once it is checked.</summary>
        public SysConnection SysConnection
        {
            get { return _sysConnection; }
            set
            {
                _sysConnection = value;
                EnterpriseIndustryModel = null;
                NotifyChange("SysConnection");
                NotifyChange("EnterpriseIndustryModels");
            }
        }

        public string EnterpriseUserName
        {
            get { return _enterpriseUserName; }
            set
            {
                _enterpriseUserName = value;
                NotifyChange("EnterpriseUserName");
            }
        }

        public string EnterpriseUserPassword { get; set; }

        /// <summary>The industry models the system connection knows; none without one.</summary>
        public IList<Document> EnterpriseIndustryModels
        {
            get { return _sysConnection == null ? new List<Document>() : _sysConnection.Documents.ToList(); }
        }

        public Document EnterpriseIndustryModel
        {
            get { return _enterpriseIndustryModel; }
            set
            {
                _enterpriseIndustryModel = value;
                NotifyChange("EnterpriseIndustryModel");
            }
        }
    }
}
