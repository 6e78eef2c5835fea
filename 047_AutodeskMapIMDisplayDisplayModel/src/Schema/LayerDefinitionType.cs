/*
 * Maps the XML of layer, map, symbol and resource folder documents to plain classes with public
 * properties, which XmlSerializer fills on read and writes back. Where an element may take several
 * forms, stacked XmlElement attributes on one property pick the class by element name. Repeated
 * elements land in arrays with no wrapping element, and enums travel as their member names.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Autodesk.Map.IM.Display.DisplayModelManagement.Schema
{
    // XmlSerializer classes of the layer, map and symbol definitions that the display model
    // files and the map server's resources use, with the elements the display model code reads
    // and writes.

    public enum WindowStatusTypeWindowState
    {
        /// <summary>
        /// XmlSerializer writes these values by member name, so Normal appears as the text Normal
        /// and renaming a member changes what the files hold.
        /// </summary>
        Normal,
        Minimized,
        Maximized
    }

    public enum DisplayModelMapTypeUnits
    {
        Meters,
        Feet
    }

    public enum LengthUnitType
    {
        Millimeters,
        Centimeters,
        Meters
    }

    public enum SizeContextType
    {
        MappingUnits,
        DeviceUnits
    }

    public enum BackgroundStyleType
    {
        Transparent,
        Opaque,
        Ghosted
    }

    public enum ShapeType
    {
        Square,
        Circle,
        Triangle
    }

    public enum PermissionsType
    {
        /// <summary>
        /// The member names are the XML values, so files hold r and rw.
        /// </summary>
        r,
        rw
    }

    public class LayerDefinitionType
    {
        /// <summary>
        /// A VectorLayerDefinition element is read into a VectorLayerDefinitionType and a
        /// GridLayerDefinition element into a GridLayerDefinitionType; on write, the runtime type
        /// of Item chooses the element name.
        /// </summary>
        [XmlElement("VectorLayerDefinition", typeof(VectorLayerDefinitionType))]
        [XmlElement("GridLayerDefinition", typeof(GridLayerDefinitionType))]
        public BaseLayerDefinitionType Item { get; set; }

        /// <summary>
        /// The feature source a display model layer reads from, kept in the layer's file.
        /// </summary>
        public FeatureSourceType FeatureSource { get; set; }
    }

    /// <summary>
    /// XmlInclude makes the serializer know both subclasses wherever the base type is used, so a
    /// subclass object in a base-typed member can be written, with an xsi:type attribute where no
    /// element name picks it.
    /// </summary>
    [XmlInclude(typeof(VectorLayerDefinitionType))]
    [XmlInclude(typeof(GridLayerDefinitionType))]
    public class BaseLayerDefinitionType
    {
        public string ResourceId { get; set; }
    }

    public class VectorLayerDefinitionType : BaseLayerDefinitionType
    {
        public string FeatureName { get; set; }

        public string FeatureNameType { get; set; }

        public string Filter { get; set; }

        public string Geometry { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// No wrapper element: each VectorScaleRange child becomes one array entry, in document
        /// order.
        /// </summary>
        [XmlElement("VectorScaleRange")]
        public VectorScaleRangeType[] VectorScaleRange { get; set; }
    }

    public class GridLayerDefinitionType : BaseLayerDefinitionType
    {
        public string FeatureName { get; set; }

        public string Geometry { get; set; }

        public string Filter { get; set; }

        [XmlElement("GridScaleRange")]
        public GridScaleRangeType[] GridScaleRange { get; set; }
    }

    public class VectorScaleRangeType
    {
        /// <summary>
        /// With DefaultValue 0 the serializer leaves MinScale out when it is 0; a missing element
        /// reads back as 0 too, the default of double.
        /// </summary>
        [DefaultValue(0d)]
        public double MinScale { get; set; }

        /// <summary>
        /// MaxScale is written only when MaxScaleSpecified is true, and reading a MaxScale element
        /// sets the flag; without the flag, a missing MaxScale could not be told from 0.
        /// </summary>
        public double MaxScale { get; set; }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool MaxScaleSpecified { get; set; }

        /// <summary>
        /// Style elements of the four kinds may be mixed in any order and keep that order; each
        /// entry's runtime type picks its element name, so an object of any other type cannot be
        /// written.
        /// </summary>
        [XmlElement("AreaTypeStyle", typeof(AreaTypeStyleType))]
        [XmlElement("LineTypeStyle", typeof(LineTypeStyleType))]
        [XmlElement("PointTypeStyle", typeof(PointTypeStyleType))]
        [XmlElement("CompositeTypeStyle", typeof(CompositeTypeStyle))]
        public object[] Items { get; set; }

        public ExtendedDataType ExtendedData1 { get; set; }
    }

    public class StrokeType
    {
        public string LineStyle { get; set; }

        /// <summary>
        /// Thickness and Color are kept as unparsed text.
        /// </summary>
        public string Thickness { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Enums without a Specified flag are always written; when the element is missing, Unit
        /// reads as Millimeters and SizeContext as MappingUnits, their first members.
        /// </summary>
        public LengthUnitType Unit { get; set; }

        public SizeContextType SizeContext { get; set; }
    }

    public class FillType
    {
        public string FillPattern { get; set; }

        public string ForegroundColor { get; set; }

        public string BackgroundColor { get; set; }
    }

    public class LineTypeStyleType
    {
        [XmlElement("LineRule")]
        public LineRuleType[] LineRule { get; set; }
    }

    public class LineRuleType
    {
        public string LegendLabel { get; set; }

        public string Filter { get; set; }

        public TextSymbolType Label { get; set; }

        /// <summary>
        /// Each LineSymbolization2D child becomes one stroke entry.
        /// </summary>
        [XmlElement("LineSymbolization2D", typeof(StrokeType))]
        public StrokeType[] Items { get; set; }
    }

    public class AreaTypeStyleType
    {
        [XmlElement("AreaRule")]
        public AreaRuleType[] AreaRule { get; set; }
    }

    public class AreaRuleType
    {
        public string LegendLabel { get; set; }

        public string Filter { get; set; }

        public TextSymbolType Label { get; set; }

        [XmlElement("AreaSymbolization2D")]
        public AreaSymbolizationFillType Item { get; set; }
    }

    public class AreaSymbolizationFillType
    {
        public FillType Fill { get; set; }

        public StrokeType Stroke { get; set; }
    }

    public class PointTypeStyleType
    {
        /// <summary>
        /// Plain bools are always written; a missing element reads as false.
        /// </summary>
        public bool DisplayAsText { get; set; }

        public bool AllowOverpost { get; set; }

        [XmlElement("PointRule")]
        public PointRuleType[] PointRule { get; set; }
    }

    public class PointRuleType
    {
        public string LegendLabel { get; set; }

        public string Filter { get; set; }

        public TextSymbolType Label { get; set; }

        [XmlElement("PointSymbolization2D")]
        public PointSymbolization2DType Item { get; set; }
    }

    public class PointSymbolization2DType
    {
        /// <summary>
        /// The symbol element's name, one of five, picks the SymbolType subclass; on write, the
        /// object's type picks the name back.
        /// </summary>
        [XmlElement("Mark", typeof(MarkSymbolType))]
        [XmlElement("Image", typeof(ImageSymbolType))]
        [XmlElement("Font", typeof(FontSymbolType))]
        [XmlElement("W2D", typeof(W2DSymbolType))]
        [XmlElement("Block", typeof(BlockSymbolType))]
        public SymbolType Item { get; set; }
    }

    public class MarkSymbolType : SymbolType
    {
        public ShapeType Shape { get; set; }

        public FillType Fill { get; set; }

        public StrokeType Edge { get; set; }
    }

    public class FontSymbolType : SymbolType
    {
        public string FontName { get; set; }

        public string Character { get; set; }

        public string ForegroundColor { get; set; }
    }

    public class ImageSymbolType : SymbolType
    {
        /// <summary>
        /// Either an Image element, read into an ImageReference, or a Content element whose base64
        /// text becomes a byte array; a byte array value is written back as base64.
        /// </summary>
        [XmlElement("Image", typeof(ImageReference))]
        [XmlElement("Content", typeof(byte[]), DataType = "base64Binary")]
        public object Item { get; set; }
    }

    public class GridColorType
    {
        public string ExplicitColor { get; set; }

        public string Band { get; set; }
    }

    public class CompositeTypeStyle
    {
        [XmlElement("CompositeRule")]
        public CompositeRule[] CompositeRule { get; set; }
    }

    public class CompositeRule
    {
        public string LegendLabel { get; set; }

        public string Filter { get; set; }

        public CompositeSymbolization CompositeSymbolization { get; set; }
    }

    public class CompositeSymbolization
    {
        [XmlElement("SymbolInstance")]
        public SymbolInstance[] SymbolInstance { get; set; }
    }

    public class SymbolInstance
    {
        /// <summary>
        /// A string value is written as a ResourceId element, and the two definition classes as
        /// inline SimpleSymbolDefinition or CompoundSymbolDefinition elements.
        /// </summary>
        [XmlElement("ResourceId", typeof(string))]
        [XmlElement("SimpleSymbolDefinition", typeof(SimpleSymbolDefinition))]
        [XmlElement("CompoundSymbolDefinition", typeof(CompoundSymbolDefinition))]
        public object Item { get; set; }

        public ParameterOverrides ParameterOverrides { get; set; }

        public string AddToExclusionRegion { get; set; }
    }

    public class ParameterOverrides
    {
        [XmlElement("Override")]
        public Override[] Override { get; set; }
    }

    public class Override
    {
        public string SymbolName { get; set; }

        public string ParameterIdentifier { get; set; }

        public string ParameterValue { get; set; }
    }

    public class ParameterDefinition
    {
        [XmlElement("Parameter")]
        public Parameter[] Parameter { get; set; }
    }

    public class Parameter
    {
        public string Identifier { get; set; }

        public string DefaultValue { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public ExtendedDataType ExtendedData1 { get; set; }
    }

    public class LineUsage
    {
        public string Angle { get; set; }

        public string Repeat { get; set; }
    }

    public class AreaUsage
    {
        public string Angle { get; set; }

        public string RepeatX { get; set; }

        public string RepeatY { get; set; }
    }

    public class CompoundSymbolDefinition : SymbolDefinitionBase
    {
        [XmlElement("SimpleSymbol")]
        public SymbolInstance[] SimpleSymbol { get; set; }
    }

    public class MapDefinitionType
    {
        public string Name { get; set; }

        public string CoordinateSystem { get; set; }

        public Box2DType Extents { get; set; }

        public string BackgroundColor { get; set; }

        /// <summary>
        /// MapLayer and MapLayerGroup are two unwrapped arrays; on write all MapLayer elements come
        /// before all MapLayerGroup elements, in property order.
        /// </summary>
        [XmlElement("MapLayer")]
        public MapLayerType[] MapLayer { get; set; }

        [XmlElement("MapLayerGroup")]
        public MapLayerGroupType[] MapLayerGroup { get; set; }
    }

    public class WatermarkDefinitionType
    {
        public string Content { get; set; }
    }

    /// <summary>
    /// AnonymousType marks the class as the inline type of its element, not a named XML schema
    /// type.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class ResourceListResourceFolder
    {
        public string ResourceId { get; set; }

        /// <summary>
        /// DataType integer keeps Depth as the literal digits of an xs:integer, so no int range
        /// limits it.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Depth { get; set; }

        public string Owner { get; set; }

        /// <summary>
        /// Both dates are read and written as xs:dateTime text.
        /// </summary>
        public System.DateTime CreatedDate { get; set; }

        public System.DateTime ModifiedDate { get; set; }

        public ResourceFolderHeaderType ResourceFolderHeader { get; set; }
    }
}
