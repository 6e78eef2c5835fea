/*
 * Holds the settings of a new distribution field code for a dialog to bind and validate. These are
 * the code, its tolerances as free text, the rule name, the document placeholder, the target
 * feature class, two switches (use identifier, update coordinate) and ten attribute slots, each
 * made of a name and a value. All values are stored exactly as assigned, through setters that pass
 * the property's name to NotifyPropertyChanged of ValidationBaseNotify. No parsing, trimming or
 * cross-field check happens here, and every assignment notifies even when the value has not
 * changed.
 */
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer
{
    /// <summary>
    /// The values of a new distribution field code: its code, tolerances, rule, target feature class and up to ten attribute values.
    /// </summary>
    public class FieldCodeDistributionLayer : ValidationBaseNotify
    {
        /// <summary>
        /// String fields start as null, so a text or slot never touched reads null, not an empty
        /// string.
        /// </summary>
        private string fieldCode;

        public string FieldCode
        {
            get { return fieldCode; }
            set
            {
                fieldCode = value;
                // Each literal must match its property name exactly; a renamed property left with
                // the old string gets no change notifications under its new name.
                NotifyPropertyChanged("FieldCode");
            }
        }

        /// <summary>
        /// Tolerances is kept as a single string; it is not split or converted to numbers here, so
        /// any text entered, valid or not, is stored as is.
        /// </summary>
        private string tolerances;

        public string Tolerances
        {
            get { return tolerances; }
            set
            {
                tolerances = value;
                NotifyPropertyChanged("Tolerances");
            }
        }

        /// <summary>
        /// RuleName and DocumentPlaceholder are plain text; nothing here checks that they name an
        /// existing rule or placeholder.
        /// </summary>
        private string ruleName;

        public string RuleName
        {
            get { return ruleName; }
            set
            {
                ruleName = value;
                NotifyPropertyChanged("RuleName");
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

        /// <summary>
        /// FeatureClassName is likewise only text and is not resolved against the data model here.
        /// </summary>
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
        /// Both switches start false and are independent of each other and of the attribute slots.
        /// </summary>
        private bool useIdentifier;

        public bool UseIdentifier
        {
            get { return useIdentifier; }
            set
            {
                useIdentifier = value;
                NotifyPropertyChanged("UseIdentifier");
            }
        }

        private bool updateCoordinate;

        public bool UpdateCoordinate
        {
            get { return updateCoordinate; }
            set
            {
                updateCoordinate = value;
                NotifyPropertyChanged("UpdateCoordinate");
            }
        }

        /// <summary>
        /// Attribute slots run from 1 to 10 as separate name and value properties. A value is tied
        /// to its name only by the shared number, e.g. AttributeValue3 belongs with AttributeName3.
        /// Nothing checks that a value has a name or that names are unique.
        /// </summary>
        private string attributeName1;

        public string AttributeName1
        {
            get { return attributeName1; }
            set
            {
                attributeName1 = value;
                NotifyPropertyChanged("AttributeName1");
            }
        }

        /// <summary>
        /// A value whose slot has no name is stored the same way as a full pair; what empty or
        /// half-filled slots mean is left to the code that reads the layer.
        /// </summary>
        private string attributeValue1;

        public string AttributeValue1
        {
            get { return attributeValue1; }
            set
            {
                attributeValue1 = value;
                NotifyPropertyChanged("AttributeValue1");
            }
        }

        private string attributeName2;

        public string AttributeName2
        {
            get { return attributeName2; }
            set
            {
                attributeName2 = value;
                NotifyPropertyChanged("AttributeName2");
            }
        }

        private string attributeValue2;

        public string AttributeValue2
        {
            get { return attributeValue2; }
            set
            {
                attributeValue2 = value;
                NotifyPropertyChanged("AttributeValue2");
            }
        }

        private string attributeName3;

        public string AttributeName3
        {
            get { return attributeName3; }
            set
            {
                attributeName3 = value;
                NotifyPropertyChanged("AttributeName3");
            }
        }

        private string attributeValue3;

        public string AttributeValue3
        {
            get { return attributeValue3; }
            set
            {
                attributeValue3 = value;
                NotifyPropertyChanged("AttributeValue3");
            }
        }

        private string attributeName4;

        public string AttributeName4
        {
            get { return attributeName4; }
            set
            {
                attributeName4 = value;
                NotifyPropertyChanged("AttributeName4");
            }
        }

        private string attributeValue4;

        public string AttributeValue4
        {
            get { return attributeValue4; }
            set
            {
                attributeValue4 = value;
                NotifyPropertyChanged("AttributeValue4");
            }
        }

        private string attributeName5;

        public string AttributeName5
        {
            get { return attributeName5; }
            set
            {
                attributeName5 = value;
                NotifyPropertyChanged("AttributeName5");
            }
        }

        private string attributeValue5;

        public string AttributeValue5
        {
            get { return attributeValue5; }
            set
            {
                attributeValue5 = value;
                NotifyPropertyChanged("AttributeValue5");
            }
        }

        private string attributeName6;

        public string AttributeName6
        {
            get { return attributeName6; }
            set
            {
                attributeName6 = value;
                NotifyPropertyChanged("AttributeName6");
            }
        }

        private string attributeValue6;

        public string AttributeValue6
        {
            get { return attributeValue6; }
            set
            {
                attributeValue6 = value;
                NotifyPropertyChanged("AttributeValue6");
            }
        }

        private string attributeName7;

        public string AttributeName7
        {
            get { return attributeName7; }
            set
            {
                attributeName7 = value;
                NotifyPropertyChanged("AttributeName7");
            }
        }

        private string attributeValue7;

        public string AttributeValue7
        {
            get { return attributeValue7; }
            set
            {
                attributeValue7 = value;
                NotifyPropertyChanged("AttributeValue7");
            }
        }

        private string attributeName8;

        public string AttributeName8
        {
            get { return attributeName8; }
            set
            {
                attributeName8 = value;
                NotifyPropertyChanged("AttributeName8");
            }
        }

        private string attributeValue8;

        public string AttributeValue8
        {
            get { return attributeValue8; }
            set
            {
                attributeValue8 = value;
                NotifyPropertyChanged("AttributeValue8");
            }
        }

        private string attributeName9;

        public string AttributeName9
        {
            get { return attributeName9; }
            set
            {
                attributeName9 = value;
                NotifyPropertyChanged("AttributeName9");
            }
        }

        private string attributeValue9;

        public string AttributeValue9
        {
            get { return attributeValue9; }
            set
            {
                attributeValue9 = value;
                NotifyPropertyChanged("AttributeValue9");
            }
        }

        /// <summary>
        /// Slot 10 is the last one; the slots are not held in a collection, so a further slot needs
        /// its own field and property pair following the same pattern.
        /// </summary>
        private string attributeName10;

        public string AttributeName10
        {
            get { return attributeName10; }
            set
            {
                attributeName10 = value;
                NotifyPropertyChanged("AttributeName10");
            }
        }

        private string attributeValue10;

        public string AttributeValue10
        {
            get { return attributeValue10; }
            set
            {
                attributeValue10 = value;
                NotifyPropertyChanged("AttributeValue10");
            }
        }
    }
}
