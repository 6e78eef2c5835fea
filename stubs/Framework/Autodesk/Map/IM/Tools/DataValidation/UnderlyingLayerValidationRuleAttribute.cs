// Stand-in for the framework's rule that takes over the rules of a property of the layer a value is written to.
using System;
using System.Reflection;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    public class UnderlyingLayerValidationRuleAttribute : ValidationRuleAttribute
    {
        public UnderlyingLayerValidationRuleAttribute(Type layerType, string propertyName)
        {
            LayerType = layerType;
            PropertyName = propertyName;
        }

        public Type LayerType { get; }

        public string PropertyName { get; }

        /// <summary>The value must meet the rules of the layer's property; a layer property without rules accepts it.</summary>
        public override string Check(object value)
        {
            PropertyInfo property = LayerType.GetProperty(PropertyName);
            string error = property == null ? null : Validate(property, value);
            return error == null ? null : ErrorMessage ?? error;
        }
    }
}
