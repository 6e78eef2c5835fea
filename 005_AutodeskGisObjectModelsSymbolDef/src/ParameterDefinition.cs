/*
 * Keeps a simple symbol's ordered, observable parameter list and writes one Parameter child per
 * entry in list order, with no element of its own. An empty list writes nothing. Clone deep-copies
 * every parameter into a new definition.
 */
using System.Collections.ObjectModel;
using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// The parameters a simple symbol's expressions refer to, which a symbol instance may override.
    /// </summary>
    public class ParameterDefinition : SymbolDefinitionObject
    {
        public ObservableCollection<Parameter> Parameters { get; private set; }

        protected override void InitializeComplexMembers()
        {
            Parameters = new ObservableCollection<Parameter>();
            // Hooks list edits into the inherited OnCollectionChanged handler, so adding or
            // removing parameters reaches the base class.
            Parameters.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            foreach (Parameter parameter in Parameters)
                AddChild(doc, node, "Parameter", parameter);
        }

        public override SymbolDefinitionObject Clone()
        {
            ParameterDefinition clone = new ParameterDefinition();
            foreach (Parameter parameter in Parameters)
                clone.Parameters.Add((Parameter)parameter.Clone());
            return clone;
        }
    }
}
