/*
 * Keeps an ordered, observable list of simple symbols and writes them after the inherited Name
 * element, one SimpleSymbol child per entry in list order. Clone copies Name and deep-clones every
 * entry into the new definition's own list.
 */
using System.Collections.ObjectModel;
using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// A symbol drawn as several simple symbols, each given inline or by resource id.
    /// </summary>
    public class CompoundSymbolDefinition : SymbolDefinitionBase
    {
        public ObservableCollection<SimpleSymbol> SimpleSymbols { get; private set; }

        protected override void InitializeComplexMembers()
        {
            SimpleSymbols = new ObservableCollection<SimpleSymbol>();
            // Hooks list edits into the inherited OnCollectionChanged handler, so adding or
            // removing symbols reaches the base class.
            SimpleSymbols.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            base.AddToDom(doc, node);
            foreach (SimpleSymbol symbol in SimpleSymbols)
                AddChild(doc, node, "SimpleSymbol", symbol);
        }

        public override SymbolDefinitionObject Clone()
        {
            CompoundSymbolDefinition clone = new CompoundSymbolDefinition { Name = Name };
            // Each symbol is cloned rather than shared, so editing the copy's symbols leaves this
            // definition's symbols untouched.
            foreach (SimpleSymbol symbol in SimpleSymbols)
                clone.SimpleSymbols.Add((SimpleSymbol)symbol.Clone());
            return clone;
        }
    }
}
