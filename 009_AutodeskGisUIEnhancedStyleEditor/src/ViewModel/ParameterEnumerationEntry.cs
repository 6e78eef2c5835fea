namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// One value that an enumerated symbol parameter may take.
    /// </summary>
    public class ParameterEnumerationEntry
    {
        private readonly object _value;

        public ParameterEnumerationEntry(object value)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
        }
    }
}
