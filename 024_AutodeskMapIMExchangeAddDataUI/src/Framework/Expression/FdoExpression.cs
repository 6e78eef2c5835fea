using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Framework.Expression
{
    /// <summary>
    /// An expression of a mapping that names a property; a property definition converts to the expression naming it.
    /// </summary>
    public class FdoExpression
    {
        private FdoExpression(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static explicit operator FdoExpression(PropertyDefinition property)
        {
            return property == null ? null : new FdoExpression(property.Name);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
