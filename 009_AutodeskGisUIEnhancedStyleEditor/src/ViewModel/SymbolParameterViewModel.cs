using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// One value of a symbol's graphic as an instance sees it. When the graphic's expression is a parameter (%NAME%),
    /// the value is the instance's override of it, else the parameter's default; only such a value is the instance's
    /// to edit, and setting it writes the override. A plain expression is kept here as set.
    /// </summary>
    public class SymbolParameterViewModel : ViewModelBase
    {
        private readonly SymbolInstanceViewModel _owner;
        private readonly SimpleSymbolDefinition _symbolDef;
        private readonly string _defaultValue;
        private readonly string _instanceScale;
        private readonly Parameter _parameter;
        private readonly DataType _dataType;
        private string _value;

        public SymbolParameterViewModel(SymbolInstanceViewModel owner, SimpleSymbolDefinition symbolDef, string expression, string defaultValue, string instanceScale)
            : this(owner, symbolDef, expression, defaultValue, DataType.String, instanceScale)
        {
        }

        /// <param name="instanceScale">The instance's scale that the value is shown with; null when it takes none.</param>
        public SymbolParameterViewModel(SymbolInstanceViewModel owner, SimpleSymbolDefinition symbolDef, string expression, string defaultValue, DataType dataType, string instanceScale)
        {
            _owner = owner;
            _symbolDef = symbolDef;
            _defaultValue = defaultValue;
            _dataType = dataType;
            _instanceScale = instanceScale;
            _value = string.IsNullOrEmpty(expression) ? defaultValue : expression;

            Match reference = Regex.Match(expression ?? string.Empty, @"^\s*%(\w+)%\s*$");
            if (reference.Success)
                _parameter = symbolDef.ParameterDefinition.Parameters.FirstOrDefault(p => p.Identifier == reference.Groups[1].Value);
        }

        public DataType DataType
        {
            get { return _dataType; }
        }

        public bool IsEditable
        {
            get { return _parameter != null; }
        }

        public string ValueParameter
        {
            get
            {
                if (_parameter == null)
                    return _value;
                Override parameterOverride = FindOverride();
                if (parameterOverride != null)
                    return parameterOverride.ParameterValue;
                return string.IsNullOrEmpty(_parameter.DefaultValue) ? _defaultValue : _parameter.DefaultValue;
            }
            set
            {
                if (_parameter == null)
                    _value = value;
                else
                {
                    Override parameterOverride = FindOverride();
                    if (parameterOverride == null)
                    {
                        parameterOverride = new Override { SymbolName = _symbolDef.Name, ParameterIdentifier = _parameter.Identifier };
                        _owner.Instance.ParameterOverrides.Overrides.Add(parameterOverride);
                    }
                    parameterOverride.ParameterValue = value;
                }
                OnPropertyChanged("ValueParameter");
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueWithScaleAndUnit");
            }
        }

        /// <summary>
        /// The value as the editor shows it for editing, the same as ValueParameter.
        /// </summary>
        public string Value
        {
            get { return ValueParameter; }
            set { ValueParameter = value; }
        }

        /// <summary>
        /// The value times the instance's scale: a product of numbers, else "(value)*(scale)". Setting it divides the
        /// scale out again.
        /// </summary>
        public string ValueWithScaleAndUnit
        {
            get
            {
                string value = ValueParameter;
                if (TakesNoScale)
                    return value;
                if (value.IsDouble() && _instanceScale.IsDouble())
                    return (value.ToDouble() * _instanceScale.ToDouble()).ToString(CultureInfo.InvariantCulture);
                return string.Format("({0})*({1})", value, _instanceScale);
            }
            set
            {
                if (TakesNoScale)
                    ValueParameter = value;
                else if (value.IsDouble() && _instanceScale.IsDouble())
                    ValueParameter = (value.ToDouble() / _instanceScale.ToDouble()).ToString(CultureInfo.InvariantCulture);
                else
                    ValueParameter = string.Format("({0})/({1})", value, _instanceScale);
            }
        }

        private bool TakesNoScale
        {
            get { return string.IsNullOrEmpty(_instanceScale) || (_instanceScale.IsDouble() && _instanceScale.ToDouble() == 1.0); }
        }

        private Override FindOverride()
        {
            return _owner.Instance.ParameterOverrides.Overrides.FirstOrDefault(o => o.SymbolName == _symbolDef.Name && o.ParameterIdentifier == _parameter.Identifier);
        }
    }
}
