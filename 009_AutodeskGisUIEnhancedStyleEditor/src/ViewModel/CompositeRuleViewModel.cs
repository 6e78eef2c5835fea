using System.Collections.ObjectModel;
using System.Windows.Input;
using Autodesk.Gis.ObjectModels.LayerDefinition;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// A style rule of a point, line or area layer: the symbol instances it draws and its labels.
    /// </summary>
    public class CompositeRuleViewModel : ViewModelBase
    {
        private readonly GeometryContextType _geometryContextType;
        private readonly SizeContext _sizeContext;
        private readonly ObservableCollection<SymbolInstance> _symbols = new ObservableCollection<SymbolInstance>();
        private readonly ObservableCollection<SymbolInstance> _labels = new ObservableCollection<SymbolInstance>();
        private AddTextLabelCommand _addTextLabelCommand;

        public CompositeRuleViewModel(GeometryContextType geometryContextType, SizeContext sizeContext)
        {
            _geometryContextType = geometryContextType;
            _sizeContext = sizeContext;
        }

        public GeometryContextType GeometryContextType
        {
            get { return _geometryContextType; }
        }

        /// <summary>
        /// Whether the rule's symbol sizes are in device or mapping units; new symbols take it.
        /// </summary>
        public SizeContext SizeContext
        {
            get { return _sizeContext; }
        }

        public bool IsPointRule
        {
            get { return _geometryContextType == GeometryContextType.Point; }
        }

        public bool IsLineRule
        {
            get { return _geometryContextType == GeometryContextType.Line; }
        }

        public bool IsAreaRule
        {
            get { return _geometryContextType == GeometryContextType.Area; }
        }

        public ObservableCollection<SymbolInstance> Symbols
        {
            get { return _symbols; }
        }

        public ObservableCollection<SymbolInstance> Labels
        {
            get { return _labels; }
        }

        /// <summary>
        /// Adds a text label to this rule; the command parameter is the editor's window.
        /// </summary>
        public ICommand AddLabelCommand
        {
            get
            {
                if (_addTextLabelCommand == null)
                    _addTextLabelCommand = new AddTextLabelCommand(this);
                return _addTextLabelCommand;
            }
        }

        public void AddSymbol(SymbolInstance instance)
        {
            _symbols.Add(instance);
        }

        public void AddLabel(SymbolInstance instance)
        {
            _labels.Add(instance);
            if (_addTextLabelCommand != null)
                _addTextLabelCommand.RaiseCanExecuteChangedEvent();
        }
    }
}
