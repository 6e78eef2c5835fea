/*
 * Defines data classes that XmlSerializer maps to and from XML documents for display models,
 * symbols, maps, layers, feature sources and resource repository listings. Each class only keeps
 * values in private fields behind get/set pairs, with no parsing, checks or links between members,
 * so the text that is read is the text written back. Element and attribute names come from the
 * property names or from the XmlElement and XmlRoot attributes, so renaming a property changes the
 * XML. Most scalar values are kept as strings. A field initializer paired with a DefaultValue
 * attribute decides two things: what a missing element reads as, and which values are left out on
 * output.
 */
using System.Xml.Serialization;

namespace Autodesk.Map.IM.Display.DisplayModelManagement.Schema
{

    #region Path
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Path : GraphicBase
    {

        /// <summary>
        /// The geometry is kept as text that is never parsed here. It has no initializer, so it is
        /// null until it is set or read from XML, and a null value is left out of the written
        /// document. Path adds these members to those of GraphicBase, which XmlSerializer writes
        /// before the members of the derived class.
        /// </summary>
        private string geometryField;

        /// <remarks/>
        public string Geometry
        {
            get
            {
                // Each accessor here only returns or replaces the backing field;
                // DebuggerStepThrough on the class makes the debugger step over them.
                return this.geometryField;
            }
            set
            {
                this.geometryField = value;
            }
        }

        /// <summary>
        /// The initializer and DefaultValue both hold "1.0", so a new Path reads "1.0" here, and
        /// XmlSerializer leaves the element out whenever the value equals that string. The match is
        /// on text, not on number, so "1" or "1.00" is still written. If only one of the two values
        /// is changed, fresh objects start emitting the element, or a missing element reads back as
        /// something other than the declared default.
        /// </summary>
        private string scaleXField = "1.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("1.0")]
        public string ScaleX
        {
            get
            {
                return this.scaleXField;
            }
            set
            {
                this.scaleXField = value;
            }
        }

        /// <summary>
        /// This field follows the same pairing as ScaleX: when ScaleY is absent on input it stays
        /// "1.0", and when it holds exactly "1.0" it is omitted on output.
        /// </summary>
        private string scaleYField = "1.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("1.0")]
        public string ScaleY
        {
            get
            {
                return this.scaleYField;
            }
            set
            {
                this.scaleYField = value;
            }
        }

        /// <summary>
        /// This field has no default, so null means the element is absent. Any non-null string is
        /// written, including an empty one, which appears as an empty element and reads back as an
        /// empty string rather than null.
        /// </summary>
        private string fillColorField;

        /// <remarks/>
        public string FillColor
        {
            get
            {
                return this.fillColorField;
            }
            set
            {
                this.fillColorField = value;
            }
        }

        /// <summary>
        /// The line color follows the same rule as FillColor: it stays null unless the XML holds a
        /// LineColor element, and it is written only when it is not null.
        /// </summary>
        private string lineColorField;

        /// <remarks/>
        public string LineColor
        {
            get
            {
                return this.lineColorField;
            }
            set
            {
                this.lineColorField = value;
            }
        }

        /// <summary>
        /// The default weight is the text "0.0". A value such as "0" is not equal to it as a
        /// string, so it is written out even though it means the same number.
        /// </summary>
        private string lineWeightField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string LineWeight
        {
            get
            {
                return this.lineWeightField;
            }
            set
            {
                this.lineWeightField = value;
            }
        }

        /// <summary>
        /// This flag is a string, not a bool, so only the exact text "true" counts as the default
        /// and is omitted. "True" or "1" is written as given, and any code that reads it has to
        /// parse it.
        /// </summary>
        private string lineWeightScalableField = "true";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("true")]
        public string LineWeightScalable
        {
            get
            {
                return this.lineWeightScalableField;
            }
            set
            {
                this.lineWeightScalableField = value;
            }
        }

        /// <summary>
        /// The single quotes belong to the stored string, so the default is the seven-character
        /// text 'Round' with the quotes. A caller that sets Round without quotes gets a value that
        /// differs from the default and is written out, and comparisons against the unquoted word
        /// will not match.
        /// </summary>
        private string lineCapField = "'Round'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'Round'")]
        public string LineCap
        {
            get
            {
                return this.lineCapField;
            }
            set
            {
                this.lineCapField = value;
            }
        }

        /// <summary>
        /// LineJoin uses the same quoted-string convention as LineCap, and its default is also the
        /// quoted 'Round'.
        /// </summary>
        private string lineJoinField = "'Round'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'Round'")]
        public string LineJoin
        {
            get
            {
                return this.lineJoinField;
            }
            set
            {
                this.lineJoinField = value;
            }
        }

        /// <summary>
        /// The miter limit defaults to the text "5.0"; nothing here checks that the value is
        /// numeric or positive.
        /// </summary>
        private string lineMiterLimitField = "5.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("5.0")]
        public string LineMiterLimit
        {
            get
            {
                return this.lineMiterLimitField;
            }
            set
            {
                this.lineMiterLimitField = value;
            }
        }

        /// <summary>
        /// The extended data object is created by the reader only when an ExtendedData1 element is
        /// present; otherwise it stays null and is not written.
        /// </summary>
        private ExtendedDataType extendedData1Field;

        /// <remarks/>
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }
    #endregion
    #region Text
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Text : GraphicBase
    {

        /// <summary>
        /// The text content is stored verbatim with no default, so a Text read without a Content
        /// element holds null here. Text adds these members to those of GraphicBase, in the same
        /// way as Path.
        /// </summary>
        private string contentField;

        /// <remarks/>
        public string Content
        {
            get
            {
                return this.contentField;
            }
            set
            {
                this.contentField = value;
            }
        }

        /// <summary>
        /// FontName has an initializer but, unlike its neighbours, no DefaultValue attribute.
        /// XmlSerializer therefore writes it on every output, including the quoted 'Arial' that a
        /// fresh Text starts with. Adding a DefaultValue would drop that element from documents
        /// that carry the default.
        /// </summary>
        private string fontNameField = "'Arial'";

        /// <remarks/>
        public string FontName
        {
            get
            {
                return this.fontNameField;
            }
            set
            {
                this.fontNameField = value;
            }
        }

        /// <summary>
        /// The style flags from here through Overlined are strings that default to the exact text
        /// "false"; only that exact string is omitted on output.
        /// </summary>
        private string boldField = "false";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("false")]
        public string Bold
        {
            get
            {
                return this.boldField;
            }
            set
            {
                this.boldField = value;
            }
        }

        private string italicField = "false";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("false")]
        public string Italic
        {
            get
            {
                return this.italicField;
            }
            set
            {
                this.italicField = value;
            }
        }

        /// <summary>
        /// Underlined works like Bold: a missing element leaves "false", and "False" with a capital
        /// letter is written out because it is not the default string.
        /// </summary>
        private string underlinedField = "false";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("false")]
        public string Underlined
        {
            get
            {
                return this.underlinedField;
            }
            set
            {
                this.underlinedField = value;
            }
        }

        private string overlinedField = "false";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("false")]
        public string Overlined
        {
            get
            {
                return this.overlinedField;
            }
            set
            {
                this.overlinedField = value;
            }
        }

        /// <summary>
        /// The oblique angle defaults to the text "0.0"; no unit or range is enforced here.
        /// </summary>
        private string obliqueAngleField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string ObliqueAngle
        {
            get
            {
                return this.obliqueAngleField;
            }
            set
            {
                this.obliqueAngleField = value;
            }
        }

        /// <summary>
        /// The track spacing defaults to "1.0" and follows the same omit-on-match rule as the scale
        /// values of Path.
        /// </summary>
        private string trackSpacingField = "1.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("1.0")]
        public string TrackSpacing
        {
            get
            {
                return this.trackSpacingField;
            }
            set
            {
                this.trackSpacingField = value;
            }
        }

        /// <summary>
        /// The default height is "4.0" as text. A Text read without a Height element keeps "4.0",
        /// and a written Text whose height is still "4.0" carries no Height element.
        /// </summary>
        private string heightField = "4.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("4.0")]
        public string Height
        {
            get
            {
                return this.heightField;
            }
            set
            {
                this.heightField = value;
            }
        }

        /// <summary>
        /// This flag is kept as the string "true", in the same way as LineWeightScalable on Path.
        /// </summary>
        private string heightScalableField = "true";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("true")]
        public string HeightScalable
        {
            get
            {
                return this.heightScalableField;
            }
            set
            {
                this.heightScalableField = value;
            }
        }

        /// <summary>
        /// The rotation angle defaults to "0.0". For example, after setting Angle to "0" the
        /// element is written with "0", because the comparison with the default is on strings.
        /// </summary>
        private string angleField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Angle
        {
            get
            {
                return this.angleField;
            }
            set
            {
                this.angleField = value;
            }
        }

        /// <summary>
        /// PositionX and PositionY default to "0.0" and are written only when they differ from that
        /// text.
        /// </summary>
        private string positionXField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string PositionX
        {
            get
            {
                return this.positionXField;
            }
            set
            {
                this.positionXField = value;
            }
        }

        private string positionYField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string PositionY
        {
            get
            {
                return this.positionYField;
            }
            set
            {
                this.positionYField = value;
            }
        }

        /// <summary>
        /// The alignment values carry single quotes inside the string, as LineCap does. The default
        /// for HorizontalAlignment is the quoted 'Center', and for VerticalAlignment it is the
        /// quoted 'Halfline'.
        /// </summary>
        private string horizontalAlignmentField = "'Center'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'Center'")]
        public string HorizontalAlignment
        {
            get
            {
                return this.horizontalAlignmentField;
            }
            set
            {
                this.horizontalAlignmentField = value;
            }
        }

        private string verticalAlignmentField = "'Halfline'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'Halfline'")]
        public string VerticalAlignment
        {
            get
            {
                return this.verticalAlignmentField;
            }
            set
            {
                this.verticalAlignmentField = value;
            }
        }

        /// <summary>
        /// Justification defaults to the quoted 'FromAlignment'; what the value selects is not
        /// decided in this class.
        /// </summary>
        private string justificationField = "'FromAlignment'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'FromAlignment'")]
        public string Justification
        {
            get
            {
                return this.justificationField;
            }
            set
            {
                this.justificationField = value;
            }
        }

        /// <summary>
        /// The line spacing defaults to "1.05". A value of "1.050" counts as different text, so it
        /// is written out and read back unchanged as "1.050".
        /// </summary>
        private string lineSpacingField = "1.05";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("1.05")]
        public string LineSpacing
        {
            get
            {
                return this.lineSpacingField;
            }
            set
            {
                this.lineSpacingField = value;
            }
        }

        /// <summary>
        /// The text color is kept as a string without parsing. The match with the default is exact
        /// and case-sensitive, so "FF000000" in capitals is not treated as the default and is
        /// written.
        /// </summary>
        private string textColorField = "ff000000";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("ff000000")]
        public string TextColor
        {
            get
            {
                return this.textColorField;
            }
            set
            {
                this.textColorField = value;
            }
        }

        /// <summary>
        /// The ghost color has no default, so it is null and omitted unless it is set or read.
        /// </summary>
        private string ghostColorField;

        /// <remarks/>
        public string GhostColor
        {
            get
            {
                return this.ghostColorField;
            }
            set
            {
                this.ghostColorField = value;
            }
        }

        /// <summary>
        /// The frame is a nested TextFrame element. When it is null the Frame element is left out.
        /// When it is present, its own defaults apply inside it, independently of the Text that
        /// holds it.
        /// </summary>
        private TextFrame frameField;

        /// <remarks/>
        public TextFrame Frame
        {
            get
            {
                return this.frameField;
            }
            set
            {
                this.frameField = value;
            }
        }

        /// <summary>
        /// Markup defaults to the quoted 'Plain' and is omitted only when it equals that text
        /// exactly.
        /// </summary>
        private string markupField = "'Plain'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'Plain'")]
        public string Markup
        {
            get
            {
                return this.markupField;
            }
            set
            {
                this.markupField = value;
            }
        }

        /// <summary>
        /// This is the same optional extended-data slot as on Path; it is null when absent.
        /// </summary>
        private ExtendedDataType extendedData1Field;

        /// <remarks/>
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }
    #endregion
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TextFrame
    {

        /// <summary>
        /// TextFrame is held by Text.Frame and has no base class, so only these members go into a
        /// Frame element. LineColor and FillColor have no default, so each is null and omitted
        /// until it is given a value.
        /// </summary>
        private string lineColorField;

        /// <remarks/>
        public string LineColor
        {
            get
            {
                return this.lineColorField;
            }
            set
            {
                this.lineColorField = value;
            }
        }

        private string fillColorField;

        /// <remarks/>
        public string FillColor
        {
            get
            {
                return this.fillColorField;
            }
            set
            {
                this.fillColorField = value;
            }
        }

        /// <summary>
        /// OffsetX and OffsetY default to "0.0" and follow the same omit-on-match rule; an unmoved
        /// frame writes neither element.
        /// </summary>
        private string offsetXField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OffsetX
        {
            get
            {
                return this.offsetXField;
            }
            set
            {
                this.offsetXField = value;
            }
        }

        private string offsetYField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OffsetY
        {
            get
            {
                return this.offsetYField;
            }
            set
            {
                this.offsetYField = value;
            }
        }

        /// <summary>
        /// The extended data of the frame is optional and is written only when it is not null.
        /// </summary>
        private ExtendedDataType extendedData1Field;

        /// <remarks/>
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }


    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PointUsage
    {

        /// <summary>
        /// PointUsage has no base class. AngleControl uses the quoted-string convention, with the
        /// default 'FromAngle' stored including the single quotes.
        /// </summary>
        private string angleControlField = "'FromAngle'";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("'FromAngle'")]
        public string AngleControl
        {
            get
            {
                return this.angleControlField;
            }
            set
            {
                this.angleControlField = value;
            }
        }

        /// <summary>
        /// The angle defaults to the text "0.0" and is omitted when it still holds exactly that
        /// text.
        /// </summary>
        private string angleField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Angle
        {
            get
            {
                return this.angleField;
            }
            set
            {
                this.angleField = value;
            }
        }

        /// <summary>
        /// The origin offsets default to "0.0" and are omitted on output when unchanged; a
        /// PointUsage read without them keeps "0.0".
        /// </summary>
        private string originOffsetXField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OriginOffsetX
        {
            get
            {
                return this.originOffsetXField;
            }
            set
            {
                this.originOffsetXField = value;
            }
        }

        private string originOffsetYField = "0.0";

        /// <remarks/>
        [global::System.ComponentModel.DefaultValueAttribute("0.0")]
        public string OriginOffsetY
        {
            get
            {
                return this.originOffsetYField;
            }
            set
            {
                this.originOffsetYField = value;
            }
        }

        private ExtendedDataType extendedData1Field;

        /// <remarks/>
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }


    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResizeBox
    {

        /// <summary>
        /// Each ResizeBox field has an initializer, but none has a DefaultValue attribute. As a
        /// result every element is written on each output, even when unchanged, while an element
        /// missing on input keeps its initializer value. For example, an absent SizeX reads as
        /// "1.0".
        /// </summary>
        private string sizeXField = "1.0";

        /// <remarks/>
        public string SizeX
        {
            get
            {
                return this.sizeXField;
            }
            set
            {
                this.sizeXField = value;
            }
        }

        private string sizeYField = "1.0";

        /// <remarks/>
        public string SizeY
        {
            get
            {
                return this.sizeYField;
            }
            set
            {
                this.sizeYField = value;
            }
        }

        /// <summary>
        /// PositionX and PositionY start at "0.0" and, as with the sizes, are always written.
        /// </summary>
        private string positionXField = "0.0";

        /// <remarks/>
        public string PositionX
        {
            get
            {
                return this.positionXField;
            }
            set
            {
                this.positionXField = value;
            }
        }

        private string positionYField = "0.0";

        /// <remarks/>
        public string PositionY
        {
            get
            {
                return this.positionYField;
            }
            set
            {
                this.positionYField = value;
            }
        }

        /// <summary>
        /// GrowControl starts as the quoted 'GrowInXYMaintainAspect' and is always written, because
        /// no DefaultValue attribute suppresses it.
        /// </summary>
        private string growControlField = "'GrowInXYMaintainAspect'";

        /// <remarks/>
        public string GrowControl
        {
            get
            {
                return this.growControlField;
            }
            set
            {
                this.growControlField = value;
            }
        }

        /// <summary>
        /// The extended data reference stays null unless an ExtendedData1 element is read or the
        /// property is set.
        /// </summary>
        private ExtendedDataType extendedData1Field;

        /// <remarks/>
        public ExtendedDataType ExtendedData1
        {
            get
            {
                return this.extendedData1Field;
            }
            set
            {
                this.extendedData1Field = value;
            }
        }
    }


    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CompoundSymbolDefinition1 : CompoundSymbolDefinition
    {

        /// <summary>
        /// This field adds a version attribute to the members of the CompoundSymbolDefinition base
        /// class. With an initializer and no DefaultValue, the attribute appears on every output: a
        /// fresh object is stamped "2.4.0", a document with another version keeps its own value,
        /// and a document without the attribute reads as "2.4.0".
        /// </summary>
        private string versionField = "2.4.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            // The lowercase property name is used unchanged as the XML attribute name, because
            // XmlAttribute is given no name.
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class WatermarkDefinition : WatermarkDefinitionType
    {
        /// <summary>
        /// WatermarkDefinition is the root element form of WatermarkDefinitionType, named after the
        /// class, and it carries a version attribute that is always written and defaults to
        /// "2.4.0".
        /// </summary>
        private string versionField = "2.4.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MapDefinition : MapDefinitionType
    {
        /// <summary>
        /// MapDefinition is the root element form of MapDefinitionType. Its version follows the
        /// same rule: it is written every time, and a document without it reads as "2.4.0".
        /// </summary>
        private string versionField = "2.4.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LayerDefinition : LayerDefinitionType
    {
        /// <summary>
        /// LayerDefinition is the root element form of LayerDefinitionType, with the same
        /// always-written version attribute that defaults to "2.4.0".
        /// </summary>
        private string versionField = "2.4.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DisplayModelMap : DisplayModelMapType
    {

        /// <summary>
        /// DisplayModelMap is the root wrapper of DisplayModelMapType, and its version starts at
        /// "1.3.0" rather than "2.4.0". The initializer is the only place that sets this stamp for
        /// new documents.
        /// </summary>
        private string versionField = "1.3.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }

    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DisplayModel : DisplayModelType
    {
        /// <summary>
        /// DisplayModel is the root wrapper of DisplayModelType, with an always-written version
        /// attribute that starts at "1.0.0".
        /// </summary>
        private string versionField = "1.0.0";

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlRootAttribute("FeatureSource", Namespace="", IsNullable=false)]
    public class FeatureSourceType {
    
        /// <summary>
        /// XmlRoot names the root element FeatureSource instead of the class name. That name
        /// applies only when a FeatureSourceType is the top-level object. The fields are grouped
        /// here, and output lists the elements in the order the properties are declared, from
        /// Provider through Extension.
        /// </summary>
        private string providerField;
    
        /// <summary>
        /// Because of XmlElement("Parameter"), each entry is written as a Parameter element
        /// directly under the feature source, with no wrapping element. A null array writes no
        /// Parameter elements.
        /// </summary>
        private NameValuePairType[] parameterField;
    
        /// <summary>
        /// Each spatial context entry becomes a SupplementalSpatialContextInfo element placed
        /// directly inside the feature source, in array order.
        /// </summary>
        private SpatialContextType[] supplementalSpatialContextInfoField;
    
        /// <summary>
        /// The configuration document and the long transaction are plain text elements that are
        /// omitted when null.
        /// </summary>
        private string configurationDocumentField;
    
        private string longTransactionField;
    
        /// <summary>
        /// Extensions are repeated Extension elements, each mapped to a FeatureSourceTypeExtension,
        /// so their order in the array is their order in the XML.
        /// </summary>
        private FeatureSourceTypeExtension[] extensionField;

        /// <summary>
        /// Unlike the root wrappers above, this version has no initializer. It stays null unless it
        /// is read or set, and a null attribute is not written.
        /// </summary>
        private string versionField;
    
        /// <remarks/>
        public string Provider {
            get {
                return this.providerField;
            }
            set {
                this.providerField = value;
            }
        }
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public NameValuePairType[] Parameter {
            get {
                return this.parameterField;
            }
            set {
                this.parameterField = value;
            }
        }
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("SupplementalSpatialContextInfo")]
        public SpatialContextType[] SupplementalSpatialContextInfo {
            get {
                return this.supplementalSpatialContextInfoField;
            }
            set {
                this.supplementalSpatialContextInfoField = value;
            }
        }
    
        /// <remarks/>
        public string ConfigurationDocument {
            get {
                return this.configurationDocumentField;
            }
            set {
                this.configurationDocumentField = value;
            }
        }
    
        /// <remarks/>
        public string LongTransaction {
            get {
                return this.longTransactionField;
            }
            set {
                this.longTransactionField = value;
            }
        }
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("Extension")]
        public FeatureSourceTypeExtension[] Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }

        /// <remarks/>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public string version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NameValuePairType {
    
        /// <summary>
        /// One name and value pair used by FeatureSourceType.Parameter. Both are child elements,
        /// not attributes, and nothing checks that names are unique, so duplicate names read and
        /// write back as separate entries.
        /// </summary>
        private string nameField;
    
        private string valueField;
    
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    
        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RelatePropertyType {
    
        /// <summary>
        /// This class pairs a property name of the feature class with a property name of the
        /// attribute class. Instances are the entries of AttributeRelateType.RelateProperty.
        /// </summary>
        private string featureClassPropertyField;
    
        private string attributeClassPropertyField;
    
        /// <remarks/>
        public string FeatureClassProperty {
            get {
                return this.featureClassPropertyField;
            }
            set {
                this.featureClassPropertyField = value;
            }
        }
    
        /// <remarks/>
        public string AttributeClassProperty {
            get {
                return this.attributeClassPropertyField;
            }
            set {
                this.attributeClassPropertyField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AttributeRelateType {
    
        /// <summary>
        /// The RelateProperty entries are written as repeated RelateProperty elements ahead of
        /// AttributeClass, ResourceId and Name. A relate with several pairs keeps them in array
        /// order.
        /// </summary>
        private RelatePropertyType[] relatePropertyField;
    
        private string attributeClassField;
    
        /// <summary>
        /// The resource id and the name are text elements; no lookup or format check is made here.
        /// </summary>
        private string resourceIdField;
    
        private string nameField;
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("RelateProperty")]
        public RelatePropertyType[] RelateProperty {
            get {
                return this.relatePropertyField;
            }
            set {
                this.relatePropertyField = value;
            }
        }
    
        /// <remarks/>
        public string AttributeClass {
            get {
                return this.attributeClassField;
            }
            set {
                this.attributeClassField = value;
            }
        }
    
        /// <remarks/>
        public string ResourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
            }
        }
    
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CalculatedPropertyType {
    
        /// <summary>
        /// The expression is stored as text and is never evaluated in this class. Name and
        /// Expression are independent elements that can each be null and are then omitted.
        /// </summary>
        private string nameField;
    
        private string expressionField;
    
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    
        /// <remarks/>
        public string Expression {
            get {
                return this.expressionField;
            }
            set {
                this.expressionField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SpatialContextType {
    
        /// <summary>
        /// This class pairs a context name with a coordinate system given as text; it serves as the
        /// entry type of FeatureSourceType.SupplementalSpatialContextInfo.
        /// </summary>
        private string nameField;
    
        private string coordinateSystemField;
    
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    
        /// <remarks/>
        public string CoordinateSystem {
            get {
                return this.coordinateSystemField;
            }
            set {
                this.coordinateSystemField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FeatureSourceTypeExtension {
    
        /// <summary>
        /// FeatureSourceTypeExtension is the entry type of FeatureSourceType.Extension and is
        /// marked AnonymousType, so it has no named schema type of its own. The calculated property
        /// and attribute relate lists it holds become repeated child elements inside each Extension
        /// element.
        /// </summary>
        private CalculatedPropertyType[] calculatedPropertyField;
    
        private AttributeRelateType[] attributeRelateField;
    
        /// <summary>
        /// The name and the feature class follow the two arrays in element order, and each is
        /// omitted when null.
        /// </summary>
        private string nameField;
    
        private string featureClassField;
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("CalculatedProperty")]
        public CalculatedPropertyType[] CalculatedProperty {
            get {
                return this.calculatedPropertyField;
            }
            set {
                this.calculatedPropertyField = value;
            }
        }
    
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("AttributeRelate")]
        public AttributeRelateType[] AttributeRelate {
            get {
                return this.attributeRelateField;
            }
            set {
                this.attributeRelateField = value;
            }
        }
    
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    
        /// <remarks/>
        public string FeatureClass {
            get {
                return this.featureClassField;
            }
            set {
                this.featureClassField = value;
            }
        }
    }
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlRootAttribute("ResourceFolderHeader", Namespace = "", IsNullable = false)]
    public class ResourceFolderHeaderType {
        
        /// <summary>
        /// XmlRoot names the root element ResourceFolderHeader. Its only content is the Security
        /// element, which uses the same ResourceSecurityType as document headers.
        /// </summary>
        private ResourceSecurityType securityField;
        
        /// <remarks/>
        public ResourceSecurityType Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceSecurityType {
        
        /// <summary>
        /// Inherited is a plain bool, so it is written on every output, and a Security element read
        /// without Inherited yields false.
        /// </summary>
        private bool inheritedField;
        
        /// <summary>
        /// Users and Groups are wrapper objects. When either is null, its Users or Groups element
        /// is left out entirely.
        /// </summary>
        private ResourceSecurityTypeUsers usersField;
        
        private ResourceSecurityTypeGroups groupsField;
        
        /// <remarks/>
        public bool Inherited {
            get {
                return this.inheritedField;
            }
            set {
                this.inheritedField = value;
            }
        }
        
        /// <remarks/>
        public ResourceSecurityTypeUsers Users {
            get {
                return this.usersField;
            }
            set {
                this.usersField = value;
            }
        }
        
        /// <remarks/>
        public ResourceSecurityTypeGroups Groups {
            get {
                return this.groupsField;
            }
            set {
                this.groupsField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceSecurityTypeUsers {
        
        /// <summary>
        /// Because the array sits on its own wrapper class, each user becomes a User element inside
        /// a Users element instead of sitting directly under Security.
        /// </summary>
        private ResourceSecurityTypeUsersUser[] userField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("User")]
        public ResourceSecurityTypeUsersUser[] User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceSecurityTypeUsersUser {
        
        /// <summary>
        /// Each user entry holds a name and a PermissionsType element; nothing here checks for
        /// duplicate names.
        /// </summary>
        private string nameField;
        
        private PermissionsType permissionsField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public PermissionsType Permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceSecurityTypeGroups {
        
        /// <summary>
        /// Groups mirror the users: each group is a Group element inside the Groups wrapper.
        /// </summary>
        private ResourceSecurityTypeGroupsGroup[] groupField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("Group")]
        public ResourceSecurityTypeGroupsGroup[] Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceSecurityTypeGroupsGroup {
        
        /// <summary>
        /// A group entry has the same shape as a user entry, with a name and a Permissions element.
        /// </summary>
        private string nameField;
        
        private PermissionsType permissionsField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public PermissionsType Permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlRootAttribute("ResourceDocumentHeader", Namespace = "", IsNullable = false)]
    public class ResourceDocumentHeaderType {
        
        /// <summary>
        /// XmlRoot names the root element ResourceDocumentHeader when this class is the top-level
        /// object. When it is nested, as in ResourceListResourceDocument, the element takes the
        /// property name instead. General, Security and Metadata are each optional and are written
        /// in that order.
        /// </summary>
        private ResourceDocumentHeaderTypeGeneral generalField;
        
        private ResourceSecurityType securityField;
        
        private ResourceDocumentHeaderTypeMetadata metadataField;
        
        /// <remarks/>
        public ResourceDocumentHeaderTypeGeneral General {
            get {
                return this.generalField;
            }
            set {
                this.generalField = value;
            }
        }
        
        /// <remarks/>
        public ResourceSecurityType Security {
            get {
                return this.securityField;
            }
            set {
                this.securityField = value;
            }
        }
        
        /// <remarks/>
        public ResourceDocumentHeaderTypeMetadata Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ResourceDocumentHeaderTypeGeneral {
        
        /// <summary>
        /// IconName is the only member of the General section, and it is stored as text.
        /// </summary>
        private string iconNameField;
        
        /// <remarks/>
        public string IconName {
            get {
                return this.iconNameField;
            }
            set {
                this.iconNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceDocumentHeaderTypeMetadata {
        
        /// <summary>
        /// Metadata holds a Simple element, which in turn holds the Property list, so a property
        /// sits three levels below the header.
        /// </summary>
        private ResourceDocumentHeaderTypeMetadataSimple simpleField;
        
        /// <remarks/>
        public ResourceDocumentHeaderTypeMetadataSimple Simple {
            get {
                return this.simpleField;
            }
            set {
                this.simpleField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceDocumentHeaderTypeMetadataSimple {
        
        /// <summary>
        /// Each metadata entry is a Property element directly inside Simple, with no further
        /// wrapper.
        /// </summary>
        private ResourceDocumentHeaderTypeMetadataSimpleProperty[] propertyField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("Property")]
        public ResourceDocumentHeaderTypeMetadataSimpleProperty[] Property {
            get {
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceDocumentHeaderTypeMetadataSimpleProperty {
        
        /// <summary>
        /// The metadata name and value are child elements; duplicate names are kept as separate
        /// entries.
        /// </summary>
        private string nameField;
        
        private string valueField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceList {
        
        /// <summary>
        /// Two XmlElement attributes on one object array let document and folder entries share a
        /// single list in their original order. On reading, a ResourceDocument element becomes a
        /// ResourceListResourceDocument and a ResourceFolder element becomes a
        /// ResourceListResourceFolder. On writing, each item's runtime type selects the element
        /// name, and an item of any other type makes XmlSerializer throw, so callers check each
        /// item's type before casting it.
        /// </summary>
        private object[] itemsField;
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute("ResourceDocument", typeof(ResourceListResourceDocument))]
        [global::System.Xml.Serialization.XmlElementAttribute("ResourceFolder", typeof(ResourceListResourceFolder))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResourceListResourceDocument {
        
        /// <summary>
        /// The resource id of the listed document is kept as text.
        /// </summary>
        private string resourceIdField;
        
        /// <summary>
        /// DataType integer marks Depth as a schema integer, yet the value is kept as a string. It
        /// is never converted to a .NET number here, so no int range limits it.
        /// </summary>
        private string depthField;
        
        private string ownerField;
        
        /// <summary>
        /// The created and modified dates are DateTime value types with no matching Specified
        /// member, so both are always written. A listing read without them holds DateTime.MinValue.
        /// </summary>
        private System.DateTime createdDateField;
        
        private System.DateTime modifiedDateField;
        
        /// <summary>
        /// The header reuses ResourceDocumentHeaderType, whose XmlRoot name is ignored at this
        /// depth; the element is called ResourceDocumentHeader because of this property name, and
        /// it is omitted when null.
        /// </summary>
        private ResourceDocumentHeaderType resourceDocumentHeaderField;
        
        /// <remarks/>
        public string ResourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Depth {
            get {
                return this.depthField;
            }
            set {
                this.depthField = value;
            }
        }
        
        /// <remarks/>
        public string Owner {
            get {
                return this.ownerField;
            }
            set {
                this.ownerField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public ResourceDocumentHeaderType ResourceDocumentHeader {
            get {
                return this.resourceDocumentHeaderField;
            }
            set {
                this.resourceDocumentHeaderField = value;
            }
        }
    }
}
