using System;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
namespace Autodesk.Map.IM.Display.DisplayModelManagement.Schema
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class ImageReference
    {

        private string resourceIdField;

        private string libraryItemNameField;

        public string ResourceId
        {
            get
            {
                return this.resourceIdField;
            }
            set
            {
                this.resourceIdField = value;
            }
        }

        public string LibraryItemName
        {
            get
            {
                return this.libraryItemNameField;
            }
            set
            {
                this.libraryItemNameField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class DisplayModelType
    {

        private string nameField;

        private string descriptionField;

        private bool showDeletedField;

        private bool showDeletedFieldSpecified;

        private string[] displayModelMapResourceIdField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public bool ShowDeleted
        {
            get
            {
                return this.showDeletedField;
            }
            set
            {
                this.showDeletedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowDeletedSpecified
        {
            get
            {
                return this.showDeletedFieldSpecified;
            }
            set
            {
                this.showDeletedFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DisplayModelMapResourceId")]
        public string[] DisplayModelMapResourceId
        {
            get
            {
                return this.displayModelMapResourceIdField;
            }
            set
            {
                this.displayModelMapResourceIdField = value;
            }
        }
    }
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class DisplayModelMapType
    {

        private string nameField;

        private string descriptionField;

        private DisplayModelMapTypeUnits unitsField;

        private bool unitsFieldSpecified;

        private string coordinateSystemField;

        private Box2DType lastViewportField;

        private WindowStatusType windowStatusField;

        private DisplayModelMapLayerType[] displayModelMapLayerField;

        private OrderedMapLayerGroupType[] mapLayerGroupField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public DisplayModelMapTypeUnits Units
        {
            get
            {
                return this.unitsField;
            }
            set
            {
                this.unitsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitsSpecified
        {
            get
            {
                return this.unitsFieldSpecified;
            }
            set
            {
                this.unitsFieldSpecified = value;
            }
        }

        public string CoordinateSystem
        {
            get
            {
                return this.coordinateSystemField;
            }
            set
            {
                this.coordinateSystemField = value;
            }
        }

        public Box2DType LastViewport
        {
            get
            {
                return this.lastViewportField;
            }
            set
            {
                this.lastViewportField = value;
            }
        }

        public WindowStatusType WindowStatus
        {
            get
            {
                return this.windowStatusField;
            }
            set
            {
                this.windowStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DisplayModelMapLayer")]
        public DisplayModelMapLayerType[] DisplayModelMapLayer
        {
            get
            {
                return this.displayModelMapLayerField;
            }
            set
            {
                this.displayModelMapLayerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("MapLayerGroup")]
        public OrderedMapLayerGroupType[] MapLayerGroup
        {
            get
            {
                return this.mapLayerGroupField;
            }
            set
            {
                this.mapLayerGroupField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class Box2DType
    {

        private double minXField;

        private double maxXField;

        private double minYField;

        private double maxYField;

        public double MinX
        {
            get
            {
                return this.minXField;
            }
            set
            {
                this.minXField = value;
            }
        }

        public double MaxX
        {
            get
            {
                return this.maxXField;
            }
            set
            {
                this.maxXField = value;
            }
        }

        public double MinY
        {
            get
            {
                return this.minYField;
            }
            set
            {
                this.minYField = value;
            }
        }

        public double MaxY
        {
            get
            {
                return this.maxYField;
            }
            set
            {
                this.maxYField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class WindowStatusType
    {

        private double leftField;

        private double topField;

        private double widthField;

        private double heightField;

        private WindowStatusTypeWindowState windowStateField;

        public double Left
        {
            get
            {
                return this.leftField;
            }
            set
            {
                this.leftField = value;
            }
        }

        public double Top
        {
            get
            {
                return this.topField;
            }
            set
            {
                this.topField = value;
            }
        }

        public double Width
        {
            get
            {
                return this.widthField;
            }
            set
            {
                this.widthField = value;
            }
        }

        public double Height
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

        public WindowStatusTypeWindowState WindowState
        {
            get
            {
                return this.windowStateField;
            }
            set
            {
                this.windowStateField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class DisplayModelMapLayerType
    {
        public DisplayModelMapLayerType()
        {
            this.loadOnOpenWorkspaceField = false;
            this.confineToViewportField = true;
        }

        private OrderedMapLayerType mapLayerField;

        private string featureSourceResourceIdField;

        private bool loadOnOpenWorkspaceField;

        private string blockDefinitionDWGField;

        private DisplayModelMapLayerTypeApplicationData applicationDataField;

        private bool confineToViewportField;

        public OrderedMapLayerType MapLayer
        {
            get
            {
                return this.mapLayerField;
            }
            set
            {
                this.mapLayerField = value;
            }
        }

        public string FeatureSourceResourceId
        {
            get
            {
                return this.featureSourceResourceIdField;
            }
            set
            {
                this.featureSourceResourceIdField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool LoadOnOpenWorkspace
        {
            get
            {
                return this.loadOnOpenWorkspaceField;
            }
            set
            {
                this.loadOnOpenWorkspaceField = value;
            }
        }

        public string BlockDefinitionDWG
        {
            get
            {
                return this.blockDefinitionDWGField;
            }
            set
            {
                this.blockDefinitionDWGField = value;
            }
        }

        public DisplayModelMapLayerTypeApplicationData ApplicationData
        {
            get
            {
                return this.applicationDataField;
            }
            set
            {
                this.applicationDataField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ConfineToViewport
        {
            get
            {
                return this.confineToViewportField;
            }
            set
            {
                this.confineToViewportField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MapLayerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrderedMapLayerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseMapLayerType))]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class MapLayerCommonType
    {

        private string nameField;

        private string resourceIdField;

        private bool selectableField;

        private bool showInLegendField;

        private string legendLabelField;

        private bool expandInLegendField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string ResourceId
        {
            get
            {
                return this.resourceIdField;
            }
            set
            {
                this.resourceIdField = value;
            }
        }

        public bool Selectable
        {
            get
            {
                return this.selectableField;
            }
            set
            {
                this.selectableField = value;
            }
        }

        public bool ShowInLegend
        {
            get
            {
                return this.showInLegendField;
            }
            set
            {
                this.showInLegendField = value;
            }
        }

        public string LegendLabel
        {
            get
            {
                return this.legendLabelField;
            }
            set
            {
                this.legendLabelField = value;
            }
        }

        public bool ExpandInLegend
        {
            get
            {
                return this.expandInLegendField;
            }
            set
            {
                this.expandInLegendField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrderedMapLayerType))]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class MapLayerType : MapLayerCommonType
    {

        private bool visibleField;

        private string groupField;

        private ExtendedDataType extendedData1Field;

        public bool Visible
        {
            get
            {
                return this.visibleField;
            }
            set
            {
                this.visibleField = value;
            }
        }

        public string Group
        {
            get
            {
                return this.groupField;
            }
            set
            {
                this.groupField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class OrderedMapLayerType : MapLayerType
    {

        private string orderField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Order
        {
            get
            {
                return this.orderField;
            }
            set
            {
                this.orderField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class ExtendedDataType
    {

        private System.Xml.XmlElement[] anyField;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class BaseMapLayerType : MapLayerCommonType
    {

        private ExtendedDataType extendedData1Field;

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

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class DisplayModelMapLayerTypeApplicationData
    {

        private System.Xml.XmlElement[] anyField;

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MapLayerGroupType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrderedMapLayerGroupType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseMapLayerGroupType))]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class MapLayerGroupCommonType
    {

        private string nameField;

        private bool visibleField;

        private bool showInLegendField;

        private bool expandInLegendField;

        private string legendLabelField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this.visibleField;
            }
            set
            {
                this.visibleField = value;
            }
        }

        public bool ShowInLegend
        {
            get
            {
                return this.showInLegendField;
            }
            set
            {
                this.showInLegendField = value;
            }
        }

        public bool ExpandInLegend
        {
            get
            {
                return this.expandInLegendField;
            }
            set
            {
                this.expandInLegendField = value;
            }
        }

        public string LegendLabel
        {
            get
            {
                return this.legendLabelField;
            }
            set
            {
                this.legendLabelField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrderedMapLayerGroupType))]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class MapLayerGroupType : MapLayerGroupCommonType
    {

        private string groupField;

        private ExtendedDataType extendedData1Field;

        public string Group
        {
            get
            {
                return this.groupField;
            }
            set
            {
                this.groupField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class OrderedMapLayerGroupType : MapLayerGroupType
    {

        private string orderField;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Order
        {
            get
            {
                return this.orderField;
            }
            set
            {
                this.orderField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class BaseMapLayerGroupType : MapLayerGroupCommonType
    {

        private BaseMapLayerType[] baseMapLayerField;

        private ExtendedDataType extendedData1Field;

        [System.Xml.Serialization.XmlElementAttribute("BaseMapLayer")]
        public BaseMapLayerType[] BaseMapLayer
        {
            get
            {
                return this.baseMapLayerField;
            }
            set
            {
                this.baseMapLayerField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class GridScaleRangeType
    {
        public GridScaleRangeType()
        {
            this.minScaleField = 0;
        }

        private double minScaleField;

        private double maxScaleField;

        private bool maxScaleFieldSpecified;

        private GridSurfaceStyleType surfaceStyleField;

        private GridColorStyleType colorStyleField;

        private double rebuildFactorField;

        private ExtendedDataType extendedData1Field;

        [System.ComponentModel.DefaultValueAttribute(0d)]
        public double MinScale
        {
            get
            {
                return this.minScaleField;
            }
            set
            {
                this.minScaleField = value;
            }
        }

        public double MaxScale
        {
            get
            {
                return this.maxScaleField;
            }
            set
            {
                this.maxScaleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxScaleSpecified
        {
            get
            {
                return this.maxScaleFieldSpecified;
            }
            set
            {
                this.maxScaleFieldSpecified = value;
            }
        }

        public GridSurfaceStyleType SurfaceStyle
        {
            get
            {
                return this.surfaceStyleField;
            }
            set
            {
                this.surfaceStyleField = value;
            }
        }

        public GridColorStyleType ColorStyle
        {
            get
            {
                return this.colorStyleField;
            }
            set
            {
                this.colorStyleField = value;
            }
        }

        public double RebuildFactor
        {
            get
            {
                return this.rebuildFactorField;
            }
            set
            {
                this.rebuildFactorField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class GridSurfaceStyleType
    {
        public GridSurfaceStyleType()
        {
            this.zeroValueField = 0;
            this.scaleFactorField = 1;
        }

        private string bandField;

        private double zeroValueField;

        private double scaleFactorField;

        private string defaultColorField;

        private ExtendedDataType extendedData1Field;

        public string Band
        {
            get
            {
                return this.bandField;
            }
            set
            {
                this.bandField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        public double ZeroValue
        {
            get
            {
                return this.zeroValueField;
            }
            set
            {
                this.zeroValueField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        public double ScaleFactor
        {
            get
            {
                return this.scaleFactorField;
            }
            set
            {
                this.scaleFactorField = value;
            }
        }

        public string DefaultColor
        {
            get
            {
                return this.defaultColorField;
            }
            set
            {
                this.defaultColorField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class GridColorStyleType
    {
        public GridColorStyleType()
        {
            this.brightnessFactorField = 0;
            this.contrastFactorField = 0;
        }

        private HillShadeType hillShadeField;

        private object transparencyColorField;

        private double brightnessFactorField;

        private double contrastFactorField;

        private GridColorRuleType[] colorRuleField;

        private ExtendedDataType extendedData1Field;

        public HillShadeType HillShade
        {
            get
            {
                return this.hillShadeField;
            }
            set
            {
                this.hillShadeField = value;
            }
        }

        public object TransparencyColor
        {
            get
            {
                return this.transparencyColorField;
            }
            set
            {
                this.transparencyColorField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        public double BrightnessFactor
        {
            get
            {
                return this.brightnessFactorField;
            }
            set
            {
                this.brightnessFactorField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        public double ContrastFactor
        {
            get
            {
                return this.contrastFactorField;
            }
            set
            {
                this.contrastFactorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ColorRule")]
        public GridColorRuleType[] ColorRule
        {
            get
            {
                return this.colorRuleField;
            }
            set
            {
                this.colorRuleField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class HillShadeType
    {
        public HillShadeType()
        {
            this.scaleFactorField = 1;
        }

        private string bandField;

        private double azimuthField;

        private double altitudeField;

        private double scaleFactorField;

        private ExtendedDataType extendedData1Field;

        public string Band
        {
            get
            {
                return this.bandField;
            }
            set
            {
                this.bandField = value;
            }
        }

        public double Azimuth
        {
            get
            {
                return this.azimuthField;
            }
            set
            {
                this.azimuthField = value;
            }
        }

        public double Altitude
        {
            get
            {
                return this.altitudeField;
            }
            set
            {
                this.altitudeField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        public double ScaleFactor
        {
            get
            {
                return this.scaleFactorField;
            }
            set
            {
                this.scaleFactorField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class GridColorRuleType
    {

        private string legendLabelField;

        private string filterField;

        private TextSymbolType labelField;

        private GridColorType colorField;

        private ExtendedDataType extendedData1Field;

        public string LegendLabel
        {
            get
            {
                return this.legendLabelField;
            }
            set
            {
                this.legendLabelField = value;
            }
        }

        public string Filter
        {
            get
            {
                return this.filterField;
            }
            set
            {
                this.filterField = value;
            }
        }

        public TextSymbolType Label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        public GridColorType Color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                this.colorField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MarkSymbolType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FontSymbolType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImageSymbolType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextSymbolType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BlockSymbolType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(W2DSymbolType))]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class SymbolType
    {
        public SymbolType()
        {
            this.rotationField = "0.0";
            this.maintainAspectField = true;
            this.insertionPointXField = "0.5";
            this.insertionPointYField = 0.5;
        }

        private LengthUnitType unitField;

        private SizeContextType sizeContextField;

        private string sizeXField;

        private string sizeYField;

        private string rotationField;

        private bool maintainAspectField;

        private string insertionPointXField;

        private double insertionPointYField;

        public LengthUnitType Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }

        public SizeContextType SizeContext
        {
            get
            {
                return this.sizeContextField;
            }
            set
            {
                this.sizeContextField = value;
            }
        }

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

        [System.ComponentModel.DefaultValueAttribute("0.0")]
        public string Rotation
        {
            get
            {
                return this.rotationField;
            }
            set
            {
                this.rotationField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool MaintainAspect
        {
            get
            {
                return this.maintainAspectField;
            }
            set
            {
                this.maintainAspectField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("0.5")]
        public string InsertionPointX
        {
            get
            {
                return this.insertionPointXField;
            }
            set
            {
                this.insertionPointXField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0.5)]
        public double InsertionPointY
        {
            get
            {
                return this.insertionPointYField;
            }
            set
            {
                this.insertionPointYField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class TextSymbolType : SymbolType
    {
        public TextSymbolType()
        {
            this.horizontalAlignmentField = "\'Center\'";
            this.verticalAlignmentField = "\'Baseline\'";
            this.boldField = "false";
            this.italicField = "false";
            this.underlinedField = "false";
        }

        private string textField;

        private string fontNameField;

        private string foregroundColorField;

        private string backgroundColorField;

        private BackgroundStyleType backgroundStyleField;

        private string horizontalAlignmentField;

        private string verticalAlignmentField;

        private string boldField;

        private string italicField;

        private string underlinedField;

        private TextSymbolTypeAdvancedPlacement advancedPlacementField;

        private ExtendedDataType extendedData1Field;

        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }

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

        public string ForegroundColor
        {
            get
            {
                return this.foregroundColorField;
            }
            set
            {
                this.foregroundColorField = value;
            }
        }

        public string BackgroundColor
        {
            get
            {
                return this.backgroundColorField;
            }
            set
            {
                this.backgroundColorField = value;
            }
        }

        public BackgroundStyleType BackgroundStyle
        {
            get
            {
                return this.backgroundStyleField;
            }
            set
            {
                this.backgroundStyleField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("\'Center\'")]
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

        [System.ComponentModel.DefaultValueAttribute("\'Baseline\'")]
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

        [System.ComponentModel.DefaultValueAttribute("false")]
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

        [System.ComponentModel.DefaultValueAttribute("false")]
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

        [System.ComponentModel.DefaultValueAttribute("false")]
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

        public TextSymbolTypeAdvancedPlacement AdvancedPlacement
        {
            get
            {
                return this.advancedPlacementField;
            }
            set
            {
                this.advancedPlacementField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class TextSymbolTypeAdvancedPlacement
    {

        private double scaleLimitField;

        private bool scaleLimitFieldSpecified;

        public double ScaleLimit
        {
            get
            {
                return this.scaleLimitField;
            }
            set
            {
                this.scaleLimitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScaleLimitSpecified
        {
            get
            {
                return this.scaleLimitFieldSpecified;
            }
            set
            {
                this.scaleLimitFieldSpecified = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class BlockSymbolType : SymbolType
    {

        private string drawingNameField;

        private string blockNameField;

        private string blockColorField;

        private string layerColorField;

        private ExtendedDataType extendedData1Field;

        public string DrawingName
        {
            get
            {
                return this.drawingNameField;
            }
            set
            {
                this.drawingNameField = value;
            }
        }

        public string BlockName
        {
            get
            {
                return this.blockNameField;
            }
            set
            {
                this.blockNameField = value;
            }
        }

        public string BlockColor
        {
            get
            {
                return this.blockColorField;
            }
            set
            {
                this.blockColorField = value;
            }
        }

        public string LayerColor
        {
            get
            {
                return this.layerColorField;
            }
            set
            {
                this.layerColorField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class W2DSymbolType : SymbolType
    {

        private W2DSymbolTypeW2DSymbol w2DSymbolField;

        private string fillColorField;

        private string lineColorField;

        private string textColorField;

        private ExtendedDataType extendedData1Field;

        public W2DSymbolTypeW2DSymbol W2DSymbol
        {
            get
            {
                return this.w2DSymbolField;
            }
            set
            {
                this.w2DSymbolField = value;
            }
        }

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

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    public class W2DSymbolTypeW2DSymbol
    {

        private object resourceIdField;

        private object libraryItemNameField;

        public object ResourceId
        {
            get
            {
                return this.resourceIdField;
            }
            set
            {
                this.resourceIdField = value;
            }
        }

        public object LibraryItemName
        {
            get
            {
                return this.libraryItemNameField;
            }
            set
            {
                this.libraryItemNameField = value;
            }
        }
    }
}
