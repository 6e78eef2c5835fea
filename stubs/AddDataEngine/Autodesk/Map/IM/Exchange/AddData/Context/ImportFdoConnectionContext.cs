// Stand-in for the add-data engine's choice of map feature sources to import: the active drawing's feature sources, those checked, and whether only one may be chosen.
using System.Collections.Generic;
using System.Linq;
using OSGeo.MapGuide;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Exchange.AddData.Context
{
    public class ImportFdoConnectionContext : ContextBase
    {
        private IList<ConnectionInformation> sources;

        public bool IsSingleMode { get; set; }

        /// <summary>The active drawing's feature sources, read once.</summary>
        public IList<ConnectionInformation> Sources
        {
            get
            {
                if (sources == null)
                {
                    var document = AcApplication.DocumentManager.MdiActiveDocument;
                    sources = document == null ? new List<ConnectionInformation>()
                        : AcMapFeatureSourceManager.GetInstance(document.Database).FeatureSources
                            .Select(s => new ConnectionInformation(s.Name, new MgResourceIdentifier(s.ResourceId))).ToList();
                }
                return sources;
            }
        }

        public IList<MgResourceIdentifier> SelectedConnectionSources => Sources.Where(s => s.IsSelected).Select(s => s.ResourceId).ToList();

        public class ConnectionInformation : ContextBase
        {
            private bool isSelected;

            public ConnectionInformation(string name, MgResourceIdentifier resourceId)
            {
                Name = name;
                ResourceId = resourceId;
            }

            public string Name { get; }

            public MgResourceIdentifier ResourceId { get; }

            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    isSelected = value;
                    NotifyChange(nameof(IsSelected));
                }
            }
        }
    }
}
