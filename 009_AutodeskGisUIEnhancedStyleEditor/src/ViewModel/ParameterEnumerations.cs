/*
 * Gives callers one lazily created instance whose Justifications property builds a list of five
 * justification entries on first read. It then caches that list in a static field, so every later
 * read returns the same collection object.
 */
using ADF = Autodesk.Gis.ObjectModels.SymbolDefinition;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    // A singleton class encapsulating the list of enumeration values.
    class ParameterEnumerations
    {
        static ParameterEnumerations _Instance;

        public static ParameterEnumerations Instance 
        {
            get 
            {
                if(_Instance == null) {
                    _Instance = new ParameterEnumerations();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Private, so outside code can only get an instance through Instance.
        /// </summary>
        private ParameterEnumerations()
        {
        }

        /// <summary>
        /// Static, so the cached list is stored once for the class rather than per object.
        /// </summary>
        static ICollection<ParameterEnumerationEntry> _justifications;

        public ICollection<ParameterEnumerationEntry> Justifications
        {
            get
            {
                if(_justifications == null)
                {
                    // ObservableCollection lets bound views see later changes, and items are
                    // enumerated in the order they are added here.
                    _justifications = new ObservableCollection<ParameterEnumerationEntry>();
                    _justifications.Add(new ParameterEnumerationEntry(ADF.Justification.BottomLeft));
                    _justifications.Add(new ParameterEnumerationEntry(ADF.Justification.BottomRight));
                    _justifications.Add(new ParameterEnumerationEntry(ADF.Justification.Center));
                    _justifications.Add(new ParameterEnumerationEntry(ADF.Justification.TopLeft));
                    _justifications.Add(new ParameterEnumerationEntry(ADF.Justification.TopRight));
                }
                return _justifications;
            }
        }
    }
}
