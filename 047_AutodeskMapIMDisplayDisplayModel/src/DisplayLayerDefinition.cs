/*
 * Builds layer definition resources for feature classes, either as schema objects or as serialized
 * XML. CreateLayerDefinitionObject picks a template file path from the settings by geometric type.
 * If that file exists it is deserialized and pointed at the feature source, feature class and
 * geometry; otherwise MakeDefaultStyle and its per-geometry helpers build a default style in code.
 * In enhanced mode the result is serialized, checked for standard styles and, when any are found,
 * converted and parsed back. Default colors come from GetColor, which advances static per-geometry
 * counters on every call, so the colors handed out depend on how many layers were made earlier.
 */
using System;
using System.Linq;
using Autodesk.Map.IM.Display.ResourceManager;
using Autodesk.Map.IM.Display.Settings;
using OSGeo.MapGuide;
using Autodesk.Map.IM.Data;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;

using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Data.UnitSupport;



namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// This class generates LayerDefinition xml
    /// </summary>
    internal static class DisplayLayerDefinition
    {
        /// <summary>
        /// Starting colors for each geometry kind as 32-bit values. GetColor overwrites the top
        /// byte of what it returns. These fields change on every GetColor call and keep their
        /// values for as long as the class stays loaded, so all callers share one color sequence
        /// per kind.
        /// </summary>
        static UInt32 _polygonColor = 0xFFFBAF5A;
        static UInt32 _pointColor = 0xFFFFF467;
        static UInt32 _curveColor = 0x0FFF8000;
        static UInt32 _mutiGeometry = 0xFFF5A0A0;

        /// <summary>
        /// Step added to a color counter after each use. In hex it is 0x208040, so it raises the
        /// low three bytes. Any carry into the top byte is overwritten when GetColor forces that
        /// byte back to FF.
        /// </summary>
        static UInt32 _delta = 2129984;


        /// <summary>
        /// Returns the layer definition as XML text. Passing an MgResourceIdentifier selects the
        /// internal overload below, which uses the identifier's string form. LayerDef2String
        /// serializes whatever object results, including the empty object that is left when a
        /// template fails to parse.
        /// </summary>
        public static string CreateLayerDefinitionXml(ISettings settings, MgResourceIdentifier featureSourceId, FeatureClass fc, string geometryName, int geometricType)
        {
            LayerDefinition ld = CreateLayerDefinitionObject(settings, featureSourceId, fc, geometryName, geometricType);
            return LayerDef2String(ld);
        }


        

        /// <summary>
        /// Produces a layer definition for one geometry property of a feature class. A template
        /// file from the settings takes precedence. A style is generated in code only when no path
        /// applies or the file is missing, and only that branch draws a color from GetColor. Both
        /// branches set the same three fields: resource id, geometry property, and a feature name
        /// in the form schema:CLASSNAME with the class name upper-cased. For example, schema S and
        /// class pipe give S:PIPE.
        /// </summary>
        public static LayerDefinition CreateLayerDefinitionObject(ISettings settings, string featureSourceId, FeatureClass fc, string geometryName, int geometricType)
        {
            LayerDefinition ld = new LayerDefinition();
            string templateUri = string.Empty;
            
            // Any type not listed, such as a multi-geometry, falls to the collection template.
            // Solid sets no path, so it always takes the generated-style branch below.
            switch (geometricType)
            {
                case (int)FdoGeometricType.Point:

                    // Within the point case, the class type rather than the geometric type decides
                    // between the label template and the point template.
                    if (fc.Type == FeatureClassType.Label)
                    {
                        templateUri = settings.PathLabelTemplate;
                    }
                    else
                    {
                        templateUri = settings.PathPointTemplate;
                    }


                    break;
                case (int)FdoGeometricType.Curve:

                    templateUri = settings.PathLineTemplate;
                    break;

                case (int)FdoGeometricType.Surface: 

                    templateUri = settings.PathPolygonTemplate;
                    break;

                case (int)FdoGeometricType.Solid:

                    System.Diagnostics.Debugger.Break();
                    break;

                default:

                    templateUri = settings.PathCollectionTemplate;
                    break;


            }

            string templateContent = string.Empty;

            // An empty path and a missing file both lead to the generated style. File.Exists
            // returns false rather than throwing for a path it cannot check, so no exception comes
            // from this test.
            if (templateUri != string.Empty && File.Exists(templateUri))
            {
                templateContent = File.ReadAllText(templateUri);

                // Any failure inside the try is only written to Trace. That includes a parse error
                // and a template whose Item is not a vector layer, since the cast then yields
                // null. After a failure, ld stays as it was at that moment: either the empty
                // object from the start, or the parsed template with some fields not yet set.
                try
                {
                    ld = String2LayerDef(templateContent);
                    VectorLayerDefinitionType vld = ld.Item as VectorLayerDefinitionType;

                    // Overwrites the resource, feature name and geometry the template file held,
                    // so one template file serves every feature class of its geometry kind.
                    vld.ResourceId = featureSourceId;
                    string schemaName = ResourceService.GetSchemaNameForFeatureClass(fc);
                    vld.FeatureName = schemaName + ":" + fc.Name.ToUpper();
                    vld.Geometry = geometryName;
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
            else
            {
                // GetColor runs before the style is built and advances the counter for this
                // geometry kind, so the n-th generated layer of a kind receives the n-th color of
                // that kind.
                VectorLayerDefinitionType vld = MakeDefaultStyle(settings, fc, geometricType, new MgColor(GetColor(geometricType)));
                vld.ResourceId = featureSourceId;
                string schemaName = ResourceService.GetSchemaNameForFeatureClass(fc);
                vld.FeatureName = schemaName + ":" + fc.Name.ToUpper();
                vld.Geometry = geometryName;
                // In this branch ld is still the fresh object from the start, so Item is the only
                // content set on it.
                ld.Item = vld;
            }

            // If the application is an enhanced application use the style converter tool
            // to convert any standard style definitions to enhanced style definitions
            if (Autodesk.Gis.Map.Platform.Interop.AcMapDisplayManagementService.IsEnhancedMode())
            {
                // The style converter is opened with the current drawing's file name. When
                // Filename is null or empty, OriginalFileName is used instead.
                string dwgFileName = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.Filename;

                if (string.IsNullOrEmpty(dwgFileName))
                {
                    dwgFileName = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.OriginalFileName;
                }

                // The converter works on XML text, so the object is serialized first. It is parsed
                // again only when the converter reports standard styles; otherwise ld is returned
                // as built. The using block disposes the converter on every exit, including an
                // exception from conversion, which is not caught here.
                using (Autodesk.Gis.Utility.StyleConverter styleConverter = new Autodesk.Gis.Utility.StyleConverter(dwgFileName)) 
                {
                    string ldString = LayerDef2String(ld);

                    if (styleConverter.HasStandardStyle(ldString))
                    {
                        string convertedString = styleConverter.ConvertStandardToEnhancedStyles(ldString);

                        ld = String2LayerDef(convertedString);
                    }
                }
            }
                
            // When conversion happened, the returned object is a fresh parse of the converted XML,
            // not the instance built above.
            return ld;
        }

        internal static LayerDefinition CreateLayerDefinitionObject(ISettings settings, MgResourceIdentifier featureSourceId, FeatureClass fc, string geometryName, int geometricType)
        {
            // Passes the identifier's string form, so featureSourceId must not be null here or
            // ToString throws.
            return CreateLayerDefinitionObject(settings, featureSourceId.ToString(), fc, geometryName, geometricType);
        }





        /// <summary>
        /// Make a default resource content
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="fc"></param>
        /// <param name="geometricType"></param>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        private static VectorLayerDefinitionType MakeDefaultStyle(ISettings settings, FeatureClass fc, int geometricType, MgColor defaultColor)
        {
            VectorLayerDefinitionType vld = null;

            // The dispatch mirrors the template choice in CreateLayerDefinitionObject. For label
            // classes the settings choose between a composite annotation symbol and a plain text
            // label. Solid leaves vld null.
            switch (geometricType)
            {
                case (int)FdoGeometricType.Point:

                    if (fc.Type == FeatureClassType.Label)
                    {
                        if (settings.UseAnnotationForLabelFeatureClasses)
                        {
                            // FirstOrDefault passes null when the class has no label definitions.
                            // The angle unit comes from the class's connection and decides the
                            // rotation expression.
                            vld = MakeDefaultStyleForLabelAnnotation(defaultColor, fc.LabelDefinitions.FirstOrDefault(), fc.Connection.GetUnit(MeasuringUnitType.Angle));
                        }
                        else
                        {
                            vld = MakeDefaultStyleForLabel(defaultColor, fc.LabelDefinitions.FirstOrDefault(), fc.Connection.GetUnit(MeasuringUnitType.Angle));
                        }
                    }
                    else
                    {
                        vld = MakeDefaultStyleForPoint(defaultColor);
                    }


                    break;
                case (int)FdoGeometricType.Curve:

                    vld = MakeDefaultStyleForCurve(defaultColor);
                    break;

                case (int)FdoGeometricType.Surface:

                    vld = MakeDefaultStyleForSurface(defaultColor);

                    break;

                case (int)FdoGeometricType.Solid:

                     System.Diagnostics.Debugger.Break();
                    break;

                default:

                    vld = MakeDefaultStyleForMultiGeometry(defaultColor);

                    break;


            }

            return vld;
        }



        /// <summary>
        /// Make a default style for curve.
        /// </summary>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        private static VectorLayerDefinitionType MakeDefaultStyleForCurve(MgColor defaultColor)
        {
            // Builds one solid stroke of zero thickness in device units in the given color. The
            // stroke is wrapped in one line rule, one line style and one scale range with no scale
            // limits set.
            StrokeType strokeType = new StrokeType();
            strokeType.LineStyle = "Solid";
            strokeType.Thickness = "0.0";
            strokeType.Color = defaultColor.Color;
            strokeType.Unit = LengthUnitType.Centimeters;
            strokeType.SizeContext = SizeContextType.DeviceUnits;

            // The stroke goes into Items as an array of one. The empty Filter makes the rule apply
            // to every feature.
            LineRuleType lineRuleType = new LineRuleType();
            lineRuleType.Items = new Schema.StrokeType[] { strokeType };
            lineRuleType.Filter = "";

            LineTypeStyleType lineTypeStyleType = new LineTypeStyleType();
            lineTypeStyleType.LineRule = new LineRuleType[] { lineRuleType };

            // Items is an object array because a scale range can hold line, area, point or
            // composite styles side by side, as MakeDefaultStyleForMultiGeometry does.
            VectorScaleRangeType vecType = new VectorScaleRangeType();
            vecType.Items = new object[] { lineTypeStyleType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            // SetValue on index 0 of a one-element array has the same effect as a direct
            // assignment. Each builder in this class returns exactly one scale range.
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vecType, 0);

            return ld;
        }

        /// <summary>
        /// Make a default style for surface.
        /// </summary>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        private static VectorLayerDefinitionType MakeDefaultStyleForSurface(MgColor defaultColor)
        {
            // The fill uses the given color as foreground. The fixed value FF000000 serves both as
            // fill background and as outline color, and the outline is zero thickness in device
            // units.
            FillType fillType = new FillType();
            fillType.FillPattern = "Solid";
            fillType.ForegroundColor = defaultColor.Color;
            fillType.BackgroundColor = "FF000000";

            StrokeType strokeType = new StrokeType();
            strokeType.LineStyle = "Solid";
            strokeType.Thickness = "0.0";
            strokeType.Color = "FF000000";
            strokeType.Unit = LengthUnitType.Centimeters;
            strokeType.SizeContext = SizeContextType.DeviceUnits;

            // Fill and outline are joined in one area symbolization, held by a single rule with an
            // empty legend label.
            AreaSymbolizationFillType areaSymbolizationFillType = new AreaSymbolizationFillType();
            areaSymbolizationFillType.Fill = fillType;
            areaSymbolizationFillType.Stroke = strokeType;

            AreaRuleType aRuleType = new AreaRuleType();
            aRuleType.Item = areaSymbolizationFillType;
            aRuleType.LegendLabel = "";


            AreaTypeStyleType areaTypeStyleType = new AreaTypeStyleType();
            areaTypeStyleType.AreaRule = new AreaRuleType[] { aRuleType };

            VectorScaleRangeType vecType = new VectorScaleRangeType();
            vecType.Items = new object[] { areaTypeStyleType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vecType, 0);

            return ld;
        }

        /// <summary>
        /// Make a default style for point.
        /// </summary>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        private static VectorLayerDefinitionType MakeDefaultStyleForPoint(MgColor defaultColor)
        {
            // Draws each point as a solid square mark, 1 mm by 1 mm. The size is in device units
            // rather than mapping units, so it does not grow with the map scale. The mark is
            // filled with the given color and edged with FF000000.
            FillType fillType = new FillType();
            fillType.FillPattern = "Solid";
            fillType.ForegroundColor = defaultColor.Color;
            fillType.BackgroundColor = "FF000000";

            StrokeType strokeType = new StrokeType();
            strokeType.LineStyle = "Solid";
            strokeType.Thickness = "0.0";
            strokeType.Color = "FF000000";
            strokeType.Unit = LengthUnitType.Centimeters;


            //point
            MarkSymbolType markSymType = new MarkSymbolType();
            markSymType.Unit = LengthUnitType.Millimeters;
            markSymType.SizeContext = SizeContextType.DeviceUnits;
            markSymType.SizeX = "1.0";
            markSymType.SizeY = "1.0";
            markSymType.Rotation = "0";
            markSymType.Shape = ShapeType.Square;
            markSymType.Fill = fillType;
            markSymType.Edge = strokeType;

            PointSymbolization2DType pTSymType = new PointSymbolization2DType();
            pTSymType.Item = markSymType;

            PointRuleType pointRuleType = new PointRuleType();
            pointRuleType.LegendLabel = "";
            pointRuleType.Item = pTSymType;

            PointTypeStyleType pointTypeStyleType = new PointTypeStyleType();
            pointTypeStyleType.DisplayAsText = false;
            pointTypeStyleType.AllowOverpost = false;
            pointTypeStyleType.PointRule = new PointRuleType[] { pointRuleType };


            VectorScaleRangeType vecType = new VectorScaleRangeType();
            // Items receives a PointTypeStyleType array, which array covariance lets stand in for
            // the object array. Storing a style of another type into this same array later would
            // throw ArrayTypeMismatchException.
            vecType.Items = new PointTypeStyleType[] { pointTypeStyleType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vecType, 0);

            return ld;
        }


        /// <summary>
        /// Builds the point style in composite form. It defines one simple symbol named Square,
        /// whose path traces a square from (-1,-1) to (1,1). The path's fill color, line color and
        /// line weight, and the point usage's angle, are bound to parameters through %NAME%
        /// placeholders.
        /// </summary>
        private static VectorLayerDefinitionType MakeEnhancedStyleForPoint()
        {
            Schema.Path path = new Schema.Path();

            // The path uses move and line commands, and the last point repeats the first so the
            // outline closes.
            path.Geometry = "M -1.0,-1.0 L 1.0,-1.0 L 1.0,1.0 L -1.0,1.0 L -1.0,-1.0";
            path.FillColor = "%FILLCOLOR%";
            path.LineColor = "%LINECOLOR%";
            path.LineWeight = "%LINEWEIGHT%";

            PointUsage pointUsage = new PointUsage();
            pointUsage.Angle = "%ROTATION%";

            // Each placeholder in the path or point usage has a matching parameter whose
            // Identifier is the text between the percent signs. DefaultValue supplies that
            // parameter's value in the definition.
            Parameter parameter1 = new Parameter();

            parameter1.Identifier = "FILLCOLOR";
            parameter1.DisplayName = "Fill Color";
            parameter1.DefaultValue = "ffffffff";
            parameter1.DisplayName = "Fill Color";

            Parameter parameter2 = new Parameter();

            parameter2.Identifier = "LINECOLOR";
            parameter2.DisplayName = "Line Color";
            parameter2.DefaultValue = "ff000000";
            parameter2.DisplayName = "Line Color";

            Parameter parameter3 = new Parameter();

            parameter3.Identifier = "LINEWEIGHT";
            parameter3.DisplayName = "Line Thickness";
            parameter3.DefaultValue = "0.0";
            parameter3.DisplayName = "Line Thickness";

            Parameter parameter4 = new Parameter();

            parameter4.Identifier = "ROTATION";
            parameter4.DisplayName = "Rotation";
            parameter4.DefaultValue = "0.0";
            parameter4.DisplayName = "Rotation";

            Parameter[] parameterArray = 
                new Parameter[] { 
                    parameter1, 
                    parameter2, 
                    parameter3, 
                    parameter4
                };

            ParameterDefinition pd = new ParameterDefinition();
            pd.Parameter = parameterArray;

            // The symbol is set inline as the instance's Item rather than referenced, so the layer
            // carries its own symbol definition.
            SimpleSymbolDefinition simpleSymbolDefinition = new SimpleSymbolDefinition();
            simpleSymbolDefinition.Description = "Default symbol";
            simpleSymbolDefinition.Name = "Square";
            simpleSymbolDefinition.Graphics = new GraphicBase[] { path };
            simpleSymbolDefinition.PointUsage = pointUsage;
            simpleSymbolDefinition.ParameterDefinition = pd;

            // Overrides name the symbol Square and the parameters by identifier, so both must stay
            // in step with the definition above. Here they repeat the default values.
            Override override1 = new Override();
            override1.SymbolName = "Square";
            override1.ParameterIdentifier = "FILLCOLOR";
            override1.ParameterValue = "ffffffff";

            Override override2 = new Override();
            override2.SymbolName = "Square";
            override2.ParameterIdentifier = "LINECOLOR";
            override2.ParameterValue = "ff000000";

            Override override3 = new Override();
            override3.SymbolName = "Square";
            override3.ParameterIdentifier = "LINEWEIGHT";
            override3.ParameterValue = "0.0";

            Override override4 = new Override();
            override4.SymbolName = "Square";
            override4.ParameterIdentifier = "ROTATION";
            override4.ParameterValue = "0.0";

            Override[] overrideArray = 
                new Override[] { 
                    override1, 
                    override2, 
                    override3, 
                    override4
                };

            ParameterOverrides parameterOverrides = new ParameterOverrides();
            parameterOverrides.Override = overrideArray;

            SymbolInstance si = new SymbolInstance();
            si.ParameterOverrides = parameterOverrides;
            si.Item = simpleSymbolDefinition;
            si.AddToExclusionRegion = "true";

            CompositeSymbolization cs = new CompositeSymbolization();
            cs.SymbolInstance = new SymbolInstance[] { si };


            CompositeRule compositeRule = new CompositeRule();
            compositeRule.CompositeSymbolization = cs;
            compositeRule.LegendLabel = "";

            CompositeTypeStyle compositeType = new CompositeTypeStyle();
            compositeType.CompositeRule = new CompositeRule[] { compositeRule };

            VectorScaleRangeType vsrType = new VectorScaleRangeType();
            vsrType.Items = new CompositeTypeStyle[] { compositeType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vsrType, 0);

            return ld;
        }


        /// <summary>
        /// Make a default style for point label annotations.
        /// </summary>
        /// <param name="defaultColor"></param>
        /// <param name="labelDef"></param>
        /// <param name="angleUnit"></param>
        /// <returns></returns>
        private static VectorLayerDefinitionType MakeDefaultStyleForLabelAnnotation(MgColor defaultColor, LabelDef labelDef, MeasuringUnit angleUnit)
        {
            // Builds the annotation style from a fixed XML template rather than from objects. Only
            // the ROTATION override varies; it is spliced in from GetLabelRotationExpression,
            // whose expressions contain no XML special characters, so the text stays well-formed.
            // The resource id, feature name and geometry written in the template are replaced
            // later by CreateLayerDefinitionObject. Content is the concatenation of the PRE,
            // LABEL_TEXT and SUF properties, and alignment comes from the HORIZONTAL_ALIGNMENT and
            // VERTICAL_ALIGNMENT properties. Sizes are in mapping units, and the scale range
            // carries a maximum scale of 4000.
            string s =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<LayerDefinition xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <VectorLayerDefinition>
    <ResourceId>fsd://Topobase_1</ResourceId>
    <FeatureName>TB2009_LM_P234:ALIGNED_DIMENSION_TBL</FeatureName>
    <FeatureNameType>FeatureClass</FeatureNameType>
    <Geometry>GEOM</Geometry>
    <VectorScaleRange>
      <MaxScale>4000</MaxScale>
      <ExtendedData1>
        <CompositeTypeStyle>
          <CompositeRule>
            <LegendLabel></LegendLabel>
            <CompositeSymbolization>
              <SymbolInstance>
                <SimpleSymbolDefinition>
                  <Name>Rich Text</Name>
                  <Description>Default Plain Text Symbol</Description>
                  <Graphics>
                    <Text>
                      <Content>%CONTENT%</Content>
                      <FontName>%FONTNAME%</FontName>
                      <Bold>%BOLD%</Bold>
                      <Italic>%ITALIC%</Italic>
                      <Underlined>%UNDERLINED%</Underlined>
                      <Height>%FONTHEIGHT%</Height>
                      <HorizontalAlignment>%HORIZONTALALIGNMENT%</HorizontalAlignment>
                      <VerticalAlignment>%VERTICALALIGNMENT%</VerticalAlignment>
                      <Justification>%JUSTIFICATION%</Justification>
                      <LineSpacing>%LINESPACING%</LineSpacing>
                      <TextColor>%TEXTCOLOR%</TextColor>
                      <GhostColor>%GHOSTCOLOR%</GhostColor>
                      <Frame>
                        <LineColor>%FRAMELINECOLOR%</LineColor>
                        <FillColor>%FRAMEFILLCOLOR%</FillColor>
                      </Frame>
                      <ExtendedData1>
                        <Overlined>%OVERLINED%</Overlined>
                        <Markup>%MARKUP%</Markup>
                      </ExtendedData1>
                    </Text>
                  </Graphics>
                  <PointUsage>
                    <Angle>%ROTATION%</Angle>
                  </PointUsage>
                  <ParameterDefinition>
                    <Parameter>
                      <Identifier>MARKUP</Identifier>
                      <DefaultValue>&apos;MTEXT&apos;</DefaultValue>
                      <DisplayName>&amp;Text Type</DisplayName>
                      <Description>Markup format</Description>
                      <ExtendedData1>
                        <DataType>Markup</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>CONTENT</Identifier>
                      <DefaultValue>&apos;label&apos;</DefaultValue>
                      <DisplayName>T&amp;ext</DisplayName>
                      <Description>Content</Description>
                      <ExtendedData1>
                        <DataType>Content</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>FONTNAME</Identifier>
                      <DefaultValue>&apos;Arial&apos;</DefaultValue>
                      <DisplayName>&amp;Font Name</DisplayName>
                      <Description>FontName</Description>
                      <ExtendedData1>
                        <DataType>FontName</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>FONTHEIGHT</Identifier>
                      <DefaultValue>1290.000</DefaultValue>
                      <DisplayName>Font &amp;Size</DisplayName>
                      <Description>Font Height</Description>
                      <ExtendedData1>
                        <DataType>FontHeight</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>BOLD</Identifier>
                      <DefaultValue>false</DefaultValue>
                      <DisplayName>Bold</DisplayName>
                      <Description>Bold</Description>
                      <ExtendedData1>
                        <DataType>Bold</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>ITALIC</Identifier>
                      <DefaultValue>false</DefaultValue>
                      <DisplayName>Italic</DisplayName>
                      <Description>Italic</Description>
                      <ExtendedData1>
                        <DataType>Italic</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>UNDERLINED</Identifier>
                      <DefaultValue>false</DefaultValue>
                      <DisplayName>Underlined</DisplayName>
                      <Description>Underlined</Description>
                      <ExtendedData1>
                        <DataType>Underlined</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>OVERLINED</Identifier>
                      <DefaultValue>false</DefaultValue>
                      <DisplayName>Overlined</DisplayName>
                      <Description>Overlined</Description>
                      <ExtendedData1>
                        <DataType>Overlined</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>JUSTIFICATION</Identifier>
                      <DefaultValue>&apos;FromAlignment&apos;</DefaultValue>
                      <DisplayName>Justification</DisplayName>
                      <Description>Justification</Description>
                      <ExtendedData1>
                        <DataType>Justification</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>LINESPACING</Identifier>
                      <DefaultValue>1.05</DefaultValue>
                      <DisplayName>Line Spacing</DisplayName>
                      <Description>Line Spacing</Description>
                      <ExtendedData1>
                        <DataType>LineSpacing</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>GHOSTCOLOR</Identifier>
                      <DefaultValue></DefaultValue>
                      <DisplayName>Text &apos;Ghost&apos; Color</DisplayName>
                      <Description>Ghost Color</Description>
                      <ExtendedData1>
                        <DataType>GhostColor</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>FRAMELINECOLOR</Identifier>
                      <DefaultValue></DefaultValue>
                      <DisplayName>Frame Line Color</DisplayName>
                      <Description>Line Color</Description>
                      <ExtendedData1>
                        <DataType>FrameLineColor</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>FRAMEFILLCOLOR</Identifier>
                      <DefaultValue></DefaultValue>
                      <DisplayName>Frame Fill Color</DisplayName>
                      <Description>Fill Color</Description>
                      <ExtendedData1>
                        <DataType>FrameFillColor</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>TEXTCOLOR</Identifier>
                      <DefaultValue>ff000000</DefaultValue>
                      <DisplayName>Text Color</DisplayName>
                      <Description>TextColor</Description>
                      <ExtendedData1>
                        <DataType>TextColor</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>HORIZONTALALIGNMENT</Identifier>
                      <DefaultValue>&apos;Center&apos;</DefaultValue>
                      <DisplayName>Hori&amp;zontal Alignment</DisplayName>
                      <Description>Horizontal Alignment</Description>
                      <ExtendedData1>
                        <DataType>HorizontalAlignment</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>VERTICALALIGNMENT</Identifier>
                      <DefaultValue>&apos;Halfline&apos;</DefaultValue>
                      <DisplayName>&amp;Vertical Alignment</DisplayName>
                      <Description>Vertical Alignment</Description>
                      <ExtendedData1>
                        <DataType>VerticalAlignment</DataType>
                      </ExtendedData1>
                    </Parameter>
                    <Parameter>
                      <Identifier>ROTATION</Identifier>
                      <DefaultValue>0.0</DefaultValue>
                      <DisplayName>&amp;Rotation</DisplayName>
                      <Description>Rotation</Description>
                      <ExtendedData1>
                        <DataType>Angle</DataType>
                      </ExtendedData1>
                    </Parameter>
                  </ParameterDefinition>
                </SimpleSymbolDefinition>
                <ParameterOverrides>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>MARKUP</ParameterIdentifier>
                    <ParameterValue>&apos;MTEXT&apos;</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>CONTENT</ParameterIdentifier>
                    <ParameterValue>Concat(Concat(PRE,LABEL_TEXT),SUF)</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>FONTNAME</ParameterIdentifier>
                    <ParameterValue>&apos;Arial&apos;</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>FONTHEIGHT</ParameterIdentifier>
                    <ParameterValue>1290.000</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>BOLD</ParameterIdentifier>
                    <ParameterValue>false</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>ITALIC</ParameterIdentifier>
                    <ParameterValue>false</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>UNDERLINED</ParameterIdentifier>
                    <ParameterValue>false</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>OVERLINED</ParameterIdentifier>
                    <ParameterValue>false</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>JUSTIFICATION</ParameterIdentifier>
                    <ParameterValue>&apos;FromAlignment&apos;</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>LINESPACING</ParameterIdentifier>
                    <ParameterValue>1.05</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>GHOSTCOLOR</ParameterIdentifier>
                    <ParameterValue></ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>FRAMELINECOLOR</ParameterIdentifier>
                    <ParameterValue></ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>FRAMEFILLCOLOR</ParameterIdentifier>
                    <ParameterValue></ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>TEXTCOLOR</ParameterIdentifier>
                    <ParameterValue>ff000000</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>HORIZONTALALIGNMENT</ParameterIdentifier>
                    <ParameterValue>HORIZONTAL_ALIGNMENT</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>VERTICALALIGNMENT</ParameterIdentifier>
                    <ParameterValue>VERTICAL_ALIGNMENT</ParameterValue>
                  </Override>
                  <Override>
                    <SymbolName>Rich Text</SymbolName>
                    <ParameterIdentifier>ROTATION</ParameterIdentifier>
                    <ParameterValue>" + GetLabelRotationExpression(angleUnit) + 
                        @"</ParameterValue>
                  </Override>
                </ParameterOverrides>
                <SizeContext>MappingUnits</SizeContext>
                <AddToExclusionRegion>true</AddToExclusionRegion>
                <ExtendedData1>
                  <GeometryContext>Point</GeometryContext>
                </ExtendedData1>
              </SymbolInstance>
            </CompositeSymbolization>
          </CompositeRule>
        </CompositeTypeStyle>
      </ExtendedData1>
    </VectorScaleRange>
  </VectorLayerDefinition>
</LayerDefinition>";

            // Deserializes the template and returns its vector layer. Malformed XML makes
            // Deserialize throw. The as casts yield null rather than throwing when the types do
            // not match.
            LayerDefinition layerDef = new LayerDefinition();
            XmlSerializer serializer = new XmlSerializer(typeof(LayerDefinition));

            using (StringReader reader = new StringReader(s))
            {
                layerDef = serializer.Deserialize(reader) as LayerDefinition;
            }

            return layerDef.Item as VectorLayerDefinitionType;
        }
        
        /// <summary>
        /// Builds a plain text label for label feature classes. The text is the LABEL_TEXT property
        /// in Arial, with a transparent background. It is 1 m high and wide in mapping units, so it
        /// scales with the map, and its rotation comes from the angle-unit expression.
        /// </summary>
        private static VectorLayerDefinitionType MakeDefaultStyleForLabel(MgColor defaultColor, LabelDef labelDef, MeasuringUnit angleUnit)
        {
            //fill
            FillType fillType = new FillType();
            fillType.FillPattern = "Solid";
            fillType.ForegroundColor = defaultColor.Color;
            fillType.BackgroundColor = "FF000000";

            //mark symbol edge line
            StrokeType markEdgeStrokeType = new StrokeType();
            markEdgeStrokeType.LineStyle = "Solid";
            markEdgeStrokeType.Thickness = "0.0";
            markEdgeStrokeType.Color = "FF000000";
            markEdgeStrokeType.Unit = LengthUnitType.Centimeters;

            //point mark symbol for point labeling
            MarkSymbolType markSymType = new MarkSymbolType();
            markSymType.Unit = LengthUnitType.Centimeters;
            markSymType.SizeContext = SizeContextType.DeviceUnits;
            markSymType.SizeX = "0.3";
            markSymType.SizeY = "0.3";
            markSymType.Rotation = "0";
            markSymType.Shape = ShapeType.Square;
            markSymType.Fill = fillType;
            markSymType.Edge = markEdgeStrokeType;

            //text
            TextSymbolType textSymType = new TextSymbolType();
            textSymType.Unit = LengthUnitType.Meters;
            textSymType.SizeContext = SizeContextType.MappingUnits;
            textSymType.SizeX = "1.0";
            textSymType.SizeY = "1.0";
            // Rotation holds an expression string over the ORIENTATION property, not a fixed
            // number.
            textSymType.Rotation = GetLabelRotationExpression(angleUnit);
            textSymType.Text = "LABEL_TEXT";
            textSymType.FontName = "Arial";
            textSymType.ForegroundColor = "FF000000";
            textSymType.BackgroundColor = "FFFFFFFF";
            textSymType.BackgroundStyle = BackgroundStyleType.Transparent;

            PointRuleType pointRuleType = new PointRuleType();
            pointRuleType.LegendLabel = "";
            pointRuleType.Label = textSymType;

            PointTypeStyleType pointTypeStyleType = new PointTypeStyleType();
            pointTypeStyleType.DisplayAsText = false;
            pointTypeStyleType.AllowOverpost = false;
            pointTypeStyleType.PointRule = new PointRuleType[] { pointRuleType };


            VectorScaleRangeType vecType = new VectorScaleRangeType();
            // XmlSerializer writes MaxScale only when MaxScaleSpecified is true, so both lines are
            // needed for the 4000 limit to reach the XML. The limit matches the one in the
            // annotation template.
            vecType.MaxScale = 4000;
            vecType.MaxScaleSpecified = true;
            vecType.Items = new PointTypeStyleType[] { pointTypeStyleType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vecType, 0);

            return ld;
        }

        /// <summary>
        /// Combines a line style, an area style and a point style, all in the given color, in one
        /// scale range. A collection class therefore draws its lines, areas and points alike.
        /// </summary>
        private static VectorLayerDefinitionType MakeDefaultStyleForMultiGeometry(MgColor defaultColor)
        {
            //line
            StrokeType lineStrokeType = new StrokeType();
            lineStrokeType.LineStyle = "Solid";
            lineStrokeType.Thickness = "0.0";
            lineStrokeType.Color = defaultColor.Color;
            lineStrokeType.Unit = LengthUnitType.Centimeters;
            lineStrokeType.SizeContext = SizeContextType.DeviceUnits;

            LineRuleType lineRuleType = new LineRuleType();
            lineRuleType.Items = new Schema.StrokeType[] { lineStrokeType };
            lineRuleType.Filter = "";

            LineTypeStyleType lineTypeStyleType = new LineTypeStyleType();
            lineTypeStyleType.LineRule = new LineRuleType[] { lineRuleType };

            //fill
            FillType areaFillType = new FillType();
            areaFillType.FillPattern = "Solid";
            areaFillType.ForegroundColor = defaultColor.Color;
            areaFillType.BackgroundColor = "FF000000";

            StrokeType areaStrokeType = new StrokeType();
            areaStrokeType.LineStyle = "Solid";
            areaStrokeType.Thickness = "0.0";
            areaStrokeType.Color = "FF000000";
            areaStrokeType.Unit = LengthUnitType.Centimeters;

            AreaSymbolizationFillType areaSymbolizationFillType = new AreaSymbolizationFillType();
            areaSymbolizationFillType.Fill = areaFillType;
            areaSymbolizationFillType.Stroke = areaStrokeType;

            AreaRuleType arearuleType = new AreaRuleType();
            arearuleType.Item = areaSymbolizationFillType;
            arearuleType.LegendLabel = "";


            AreaTypeStyleType areaTypeStyleType = new AreaTypeStyleType();
            areaTypeStyleType.AreaRule = new AreaRuleType[] { arearuleType };

            //point
            //fill
            FillType fillType = new FillType();
            fillType.FillPattern = "Solid";
            fillType.ForegroundColor = defaultColor.Color;
            fillType.BackgroundColor = "FF000000";

            StrokeType strokeType = new StrokeType();
            strokeType.LineStyle = "Solid";
            strokeType.Thickness = "0.0";
            strokeType.Color = "FF000000";
            strokeType.Unit = LengthUnitType.Centimeters;


            //point
            MarkSymbolType markSymType = new MarkSymbolType();
            markSymType.Unit = LengthUnitType.Millimeters;
            markSymType.SizeContext = SizeContextType.DeviceUnits;
            markSymType.SizeX = "1.0";
            markSymType.SizeY = "1.0";
            markSymType.Rotation = "0";
            markSymType.Shape = ShapeType.Square;
            markSymType.Fill = fillType;
            markSymType.Edge = strokeType;

            PointSymbolization2DType pTSymType = new PointSymbolization2DType();
            pTSymType.Item = markSymType;

            PointRuleType pointRuleType = new PointRuleType();
            pointRuleType.LegendLabel = "";
            pointRuleType.Item = pTSymType;

            PointTypeStyleType pointTypeStyleType = new PointTypeStyleType();
            pointTypeStyleType.DisplayAsText = false;
            pointTypeStyleType.AllowOverpost = false;
            pointTypeStyleType.PointRule = new PointRuleType[] { pointRuleType };


            VectorScaleRangeType vecType = new VectorScaleRangeType();
            vecType.Items = new object[] { lineTypeStyleType, areaTypeStyleType, pointTypeStyleType };

            VectorLayerDefinitionType ld = new VectorLayerDefinitionType();
            ld.VectorScaleRange = new VectorScaleRangeType[1];
            ld.VectorScaleRange.SetValue(vecType, 0);

            return ld;
        }

        /// <summary>
        /// Turns the connection's angle unit into an expression string over the ORIENTATION
        /// property. Units not listed return ORIENTATION unchanged. Counterclockwise cases add 90;
        /// clockwise cases subtract from 90. For example, with GradiansClockwiseFromEast an
        /// ORIENTATION of 30 gives 90 - 30 = 60. With GradiansCounterclockwiseFromNorth, 100 gives
        /// 100 * 9 / 10 + 90 = 180.
        /// </summary>
        private static string GetLabelRotationExpression(MeasuringUnit angleUnit)
        {
            string rotationExpression = "ORIENTATION";

            switch (angleUnit)
            {
                case MeasuringUnit.GradiansCounterclockwiseFromEast:
                    rotationExpression = "ORIENTATION + 90";
                    break;
                case MeasuringUnit.GradiansCounterclockwiseFromNorth:
                    rotationExpression = "((ORIENTATION * 9 / 10) + 90)";
                    break;
                case MeasuringUnit.GradiansCounterclockwiseFromSouth:
                    rotationExpression = "((ORIENTATION * 1800000 / 31415) + 90)";
                    break;
                case MeasuringUnit.GradiansClockwiseFromEast:
                    rotationExpression = "(90 - ORIENTATION)";
                    break;
                case MeasuringUnit.GradiansClockwiseFromNorth:
                    rotationExpression = "(90 - (ORIENTATION * 9 / 10))";
                    break;
                case MeasuringUnit.GradiansClockwiseFromSouth:
                    rotationExpression = "(90 - (ORIENTATION * 1800000 / 31415) )";
                    break;
                default:
                    rotationExpression = "ORIENTATION";
                    break;
            }

            return rotationExpression;
        }


        /// <summary>
        /// Hands out the next color for a geometry kind and advances that kind's counter, so
        /// repeated calls give different colors. The first point call returns A0FFF467. The counter
        /// then becomes 0xFFFFF467 + 0x208040, which in the default unchecked arithmetic wraps to
        /// 0x002074A7 and is forced to 0xFF2074A7, so the second point call returns A02074A7. Solid
        /// leaves color at 0 and returns A0000000.
        /// </summary>
        public static string GetColor(int geometricType)
        {
            UInt32 color = 0;

            switch (geometricType)
            {
                case (int)FdoGeometricType.Point:

                    color = _pointColor;
                    _pointColor += _delta;

                    // Forces the stored counter's top byte back to FF, so carries from the step
                    // never accumulate there.
                    _pointColor |= 0xFF000000;
                    break;

                case (int)FdoGeometricType.Curve:

                    color = _curveColor;
                    _curveColor += _delta;
                    _curveColor |= 0xFF000000;
                    break;

                case (int)FdoGeometricType.Surface:

                    color = _polygonColor;
                    _polygonColor += _delta;

                    _polygonColor |= 0xFF000000;
                    break;

                case (int)FdoGeometricType.Solid:

                    System.Diagnostics.Debugger.Break();
                    break;

                default:

                    color = _mutiGeometry;
                    _mutiGeometry += _delta;
                    _mutiGeometry |= 0xFF000000;
                    break;
            }

            // OR then AND leave exactly A0 in the top byte, whatever it held, while keeping the
            // low 24 bits. For example, the curve start 0x0FFF8000 comes out as A0FF8000, always
            // eight hex digits.
            color |= 0xA0000000;
            color &= 0xA0FFFFFF;

            return color.ToString("X");
        }

        /// <summary>
        /// Variant that shares the point and polygon counters with the overload above, so calls to
        /// either overload advance the same sequences. Only the point and surface cases read and
        /// advance a counter. For example, a first surface call returns 80FBAF5A when transparent
        /// is true and FFFBAF5A when it is false.
        /// </summary>
        public static string GetColor(int geometricType, bool transparent)
        {
            UInt32 color = 0;

            switch (geometricType)
            {
                case (int)FdoGeometricType.Point:

                    color = _pointColor;
                    _pointColor += _delta;

                    _pointColor |= 0xFF000000;
                    break;

                case (int)FdoGeometricType.Curve:

                    System.Diagnostics.Debugger.Break();

                    break;

                case (int)FdoGeometricType.Surface:

                    color = _polygonColor;
                    _polygonColor += _delta;

                    _polygonColor |= 0xFF000000;
                    break;

                case (int)FdoGeometricType.Solid:

                    System.Diagnostics.Debugger.Break();
                    break;

                default:

                    System.Diagnostics.Debugger.Break();
                    break;
            }

            if(transparent)
            {
                // Setting then masking gives exactly 80 in the top byte, whatever it held; without
                // the flag the stored FF top byte is kept.
                color |= 0x80000000;
                color &= 0x80FFFFFF;
            }
            
            return color.ToString("X");
        }

        /// <summary>
        /// Serializes using the runtime type of ld, so a subclass instance keeps its own members.
        /// The text comes from a StringWriter, so the XML declaration states utf-16. It is the
        /// inverse of String2LayerDef, and the two are used on either side of the style converter.
        /// </summary>
        private static string LayerDef2String(LayerDefinition ld)
        {
            System.IO.StringWriter writer = new System.IO.StringWriter();

            XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(ld.GetType());

            serializer.Serialize(writer, ld);

            return writer.ToString();
        }

        private static LayerDefinition String2LayerDef(string str)
        {
            // Parses layer definition XML. Malformed input makes Deserialize throw. The as cast
            // returns null rather than throwing if the result is not a LayerDefinition.
            XmlSerializer serializer = new XmlSerializer(typeof(LayerDefinition));
            System.IO.StringReader reader = new System.IO.StringReader(str);

            return (serializer.Deserialize(reader) as LayerDefinition);

        }

    }
}
