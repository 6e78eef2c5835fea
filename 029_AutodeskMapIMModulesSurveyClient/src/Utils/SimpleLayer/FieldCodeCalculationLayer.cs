/*
 * Holds the settings of a new calculation field code for a dialog to bind and validate. These are
 * the code, the document placeholder and the target feature class, plus two point searches,
 * identical-point and existing-point. Each search has an on/off flag, identifier and position
 * matching switches, and a tolerance. Every property is a plain field whose setter passes the
 * property's name to NotifyPropertyChanged of ValidationBaseNotify. Nothing is computed or checked
 * here, and every assignment notifies, even when the value is unchanged.
 */
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The values of a new calculation field code: its code, target and the point searches it takes part in.
    /// </summary>
    public class FieldCodeCalculationLayer : ValidationBaseNotify
    {
        /// <summary>
        /// Null until set; no trimming or format check is applied to the code here.
        /// </summary>
        private string fieldCode;

        public string FieldCode
        {
            get { return fieldCode; }
            set
            {
                fieldCode = value;
                // The literal must equal the property name, because change notifications are
                // matched by name; renaming the property needs the same change to this string.
                NotifyPropertyChanged("FieldCode");
            }
        }

        private string documentPlaceholder;

        public string DocumentPlaceholder
        {
            get { return documentPlaceholder; }
            set
            {
                documentPlaceholder = value;
                NotifyPropertyChanged("DocumentPlaceholder");
            }
        }

        private string featureClassName;

        public string FeatureClassName
        {
            get { return featureClassName; }
            set
            {
                featureClassName = value;
                NotifyPropertyChanged("FeatureClassName");
            }
        }

        /// <summary>
        /// The identical-point flag and its identifier, position and tolerance settings are four
        /// independent properties; switching the search off does not clear or reset the other
        /// three.
        /// </summary>
        private bool identicalPointSearch;

        public bool IdenticalPointSearch
        {
            get { return identicalPointSearch; }
            set
            {
                identicalPointSearch = value;
                NotifyPropertyChanged("IdenticalPointSearch");
            }
        }

        private bool identicalPointSearchIdentifier;

        public bool IdenticalPointSearchIdentifier
        {
            get { return identicalPointSearchIdentifier; }
            set
            {
                identicalPointSearchIdentifier = value;
                NotifyPropertyChanged("IdenticalPointSearchIdentifier");
            }
        }

        private bool identicalPointSearchPosition;

        public bool IdenticalPointSearchPosition
        {
            get { return identicalPointSearchPosition; }
            set
            {
                identicalPointSearchPosition = value;
                NotifyPropertyChanged("IdenticalPointSearchPosition");
            }
        }

        /// <summary>
        /// Starts at 0.0; any double, including negative values or NaN, is stored as given, so
        /// range checks fall to whatever validates or reads the layer.
        /// </summary>
        private double identicalPointSearchTolerance;

        public double IdenticalPointSearchTolerance
        {
            get { return identicalPointSearchTolerance; }
            set
            {
                identicalPointSearchTolerance = value;
                NotifyPropertyChanged("IdenticalPointSearchTolerance");
            }
        }

        /// <summary>
        /// The existing-point search mirrors the identical-point group field by field, with its own
        /// tolerance that also starts at 0.0.
        /// </summary>
        private bool existingPointSearch;

        public bool ExistingPointSearch
        {
            get { return existingPointSearch; }
            set
            {
                existingPointSearch = value;
                NotifyPropertyChanged("ExistingPointSearch");
            }
        }

        private bool existingPointSearchIdentifier;

        public bool ExistingPointSearchIdentifier
        {
            get { return existingPointSearchIdentifier; }
            set
            {
                existingPointSearchIdentifier = value;
                NotifyPropertyChanged("ExistingPointSearchIdentifier");
            }
        }

        private bool existingPointSearchPosition;

        public bool ExistingPointSearchPosition
        {
            get { return existingPointSearchPosition; }
            set
            {
                existingPointSearchPosition = value;
                NotifyPropertyChanged("ExistingPointSearchPosition");
            }
        }

        private double existingPointSearchTolerance;

        public double ExistingPointSearchTolerance
        {
            get { return existingPointSearchTolerance; }
            set
            {
                existingPointSearchTolerance = value;
                NotifyPropertyChanged("ExistingPointSearchTolerance");
            }
        }
    }
}
