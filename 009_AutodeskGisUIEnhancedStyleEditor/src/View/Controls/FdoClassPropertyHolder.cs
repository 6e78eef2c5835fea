/*
 * Holds a property name and a flag marking it as a string property, both set only in the
 * constructor and exposed read-only.
 */
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.View.Controls
{
    class FdoClassPropertyHolder
    {
        private string propertyName;
        private bool bIsStringProperty;

        public FdoClassPropertyHolder(string propertyName, bool bIsStringProperty)
        {
            this.propertyName = propertyName;
            this.bIsStringProperty = bIsStringProperty;
        }

        /// <summary>
        /// Returns just the name, so any display relying on ToString shows the bare property name.
        /// </summary>
        public override string ToString()
        {
            return propertyName;
        }

        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        public bool IsStringProperty
        {
            get
            {
                return bIsStringProperty;
            }
        }
    }
}
