using System.Collections.ObjectModel;
using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// The graphics of a simple symbol, drawn in their order.
    /// </summary>
    public class Graphics : SymbolDefinitionObject
    {
        public ObservableCollection<GraphicBase> GraphicBases { get; private set; }

        protected override void InitializeComplexMembers()
        {
            GraphicBases = new ObservableCollection<GraphicBase>();
            GraphicBases.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            // Each graphic is written under its kind's name: Path, Text or Image.
            foreach (GraphicBase graphic in GraphicBases)
                AddChild(doc, node, graphic.GetType().Name, graphic);
        }

        public override SymbolDefinitionObject Clone()
        {
            Graphics clone = new Graphics();
            foreach (GraphicBase graphic in GraphicBases)
                clone.GraphicBases.Add((GraphicBase)graphic.Clone());
            return clone;
        }
    }
}
