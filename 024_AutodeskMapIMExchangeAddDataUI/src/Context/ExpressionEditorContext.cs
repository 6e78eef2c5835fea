/*
 * Supplies the expression editor with FDO classes, their expression and filter capabilities, and
 * property value lookups, all through one stored connection. Each constructor fills the inherited
 * ExtendedFdoClasses list and calls UpdateCapabilities for every class it adds. UpdateCapabilities
 * copies the connection's capabilities and then has SetSpatialOperations derive the selection and
 * boundary pairs from the provider name. GetValues later reuses the same connection to select one
 * property of a matching class, with a LIKE filter when the provider supports it. DefineBoundary
 * and ShowLocation move the add-data dialog out of the way while the base class works on the map,
 * and restore it afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Autodesk.Gis.UI.ExpressionEditor;
using AcMapExpressionUI;

using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Expression;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    [System.CLSCompliant(false)]
    public class ExpressionEditorContext : AcMapEvaluatorContextImp
    {
        /// <summary>
        /// Shared by UpdateCapabilities and GetValues; while it is null, UpdateCapabilities records
        /// no capabilities for a class.
        /// </summary>
        private IConnection _connection;

        /// <summary>
        /// Describes the schema through the connection and keeps only the first class whose
        /// qualified name equals fcName, using a case-sensitive comparison. If no class matches,
        /// the list stays empty.
        /// </summary>
        public ExpressionEditorContext(string fcName, IConnection connection)
        {
            Debug.Assert(connection != null && !string.IsNullOrEmpty(fcName));

            _connection = connection;

            if (_connection != null)
            {
                IDescribeSchema desSchema = _connection.CreateCommand(CommandType.CommandType_DescribeSchema) as IDescribeSchema;

                FeatureSchemaCollection schemaLst = desSchema.Execute();

                foreach (FeatureSchema schema in schemaLst)
                {
                    foreach (ClassDefinition cls in schema.Classes)
                    {
                        if (cls.QualifiedName.Equals(fcName))
                        {
                            // With an empty SourceName, GetValues finds this class only when the
                            // requested source name is also empty after its brackets are stripped.
                            ExtendedFdoClass clsExt =
                                new ExtendedFdoClass(cls)
                                {
                                    Tag = schema,
                                    SourceName = string.Empty
                                };

                            ExtendedFdoClasses.Add(clsExt);

                            UpdateCapabilities(clsExt);

                            // Returning here leaves both loops, so a class with the same name in a
                            // later schema is ignored.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When classes is null, every class of every schema in the source is loaded with an empty
        /// SourceName; otherwise the given classes are used with their own Tag and SourceName. If
        /// the source opens no connection, no classes are added.
        /// </summary>
        public ExpressionEditorContext(IAddDataSource source, IEnumerable<ExtendedFdoClass> classes = null)
        {
            Debug.Assert(source != null);

            _connection = source.CreateOpenSourceConnection();

            if (_connection != null)
            {
                if (classes == null)
                {
                    FeatureSchemaCollection schemaLst = source.GetSchemaList();

                    foreach (FeatureSchema schema in schemaLst)
                    {
                        foreach (ClassDefinition cls in schema.Classes)
                        {
                            ExtendedFdoClass clsExt =
                                new ExtendedFdoClass(cls)
                                {
                                    Tag = schema,
                                    SourceName = string.Empty
                                };

                            ExtendedFdoClasses.Add(clsExt);

                            UpdateCapabilities(clsExt);
                        }
                    }
                }
                else
                {
                    foreach(ExtendedFdoClass cls in classes)
                    {
                        ExtendedFdoClasses.Add(cls);

                        UpdateCapabilities(cls);
                    }
                }
            }
        }

        /// <summary>
        /// Classes are added even when target.Connection is null; in that case UpdateCapabilities
        /// leaves them without any capability entry.
        /// </summary>
        public ExpressionEditorContext(IAddDataTarget target, IEnumerable<ExtendedFdoClass> classes)
        {
            Debug.Assert(target != null);

            _connection = target.Connection;

            if (classes != null)
            {
                foreach (ExtendedFdoClass cls in classes)
                {
                    ExtendedFdoClasses.Add(cls);

                    UpdateCapabilities(cls);
                }
            }
        }

        /// <summary>
        /// Shifts the add-data dialog to Top 10000 and drops Topmost and focus so the user can pick
        /// a boundary on the map. The finally block restores the saved Top and Topmost even if the
        /// base call throws, but Focusable is always set back to true rather than to a saved value.
        /// </summary>
        [System.CLSCompliant(false)]
        public override DefinedBoundaryDetails DefineBoundary(BoundaryType boundaryType, SelectionType selectionType)
        {
            double top = AddDataDialog.CurrentInstance.Top;
            bool tp = AddDataDialog.CurrentInstance.Topmost;

            AddDataDialog.CurrentInstance.Topmost = false;
            AddDataDialog.CurrentInstance.Focusable = false;
            AddDataDialog.CurrentInstance.Top = 10000;

            DefinedBoundaryDetails bd = null;

            try
            {
                bd = base.DefineBoundary(boundaryType, selectionType);
            }
            finally
            {
                AddDataDialog.CurrentInstance.Topmost = tp;
                AddDataDialog.CurrentInstance.Focusable = true;
                AddDataDialog.CurrentInstance.Top = top;
            }

            return bd;
        }

        /// <summary>
        /// Returns a reader over one property's values, or null when no class matches both the
        /// class name and the source, or when the class lacks the property.
        /// </summary>
        [System.CLSCompliant(false)]
        public override ISimpleDataReader GetValues(string sourceName, string qualifiedClassName, string propertyName, string likeValue)
        {
            string source = sourceName;

            // if the sourceName is like "[source_name]:[view_name]", just get the "source_name" part.
            if (sourceName.StartsWith("[") && sourceName.EndsWith("]"))
            {
                // For "[roads]:[view1]" the index is 6, and Substring(1, 5) yields "roads". A
                // bracketed name without "]:[" keeps its brackets and is then compared as is.
                int index = sourceName.IndexOf("]:[");

                if (index != -1)
                {
                    source = sourceName.Substring(1, index - 1);
                }
            }

            foreach (ExtendedFdoClass extFdoCls in this.ExtendedFdoClasses)
            {
                ClassDefinition cd = extFdoCls.FdoClass;

                // Both comparisons are exact, so a source of "roads" does not match a class whose
                // SourceName is empty.
                if (qualifiedClassName == cd.QualifiedName && source == extFdoCls.SourceName)
                {
                    IPropertyDefinitionInfo propInfo = extFdoCls.GetProperty(propertyName);

                    if (propInfo == null)
                        return null;

                    // LIKE filtering is used only if the provider lists ConditionType_Like among
                    // its filter condition types; otherwise likeValue is ignored and no filter is
                    // set.
                    bool like = false;

                    IFilterCapabilities fltCap = this._connection.FilterCapabilities;

                    for (int i = 0; i < fltCap.ConditionTypes.Length; i++)
                    {
                        if (ConditionType.ConditionType_Like == fltCap.ConditionTypes[i])
                        {
                            like = true;
                            break;
                        }
                    }

                    ISelect select = this._connection.CreateCommand(CommandType.CommandType_Select) as ISelect;
                    string qualifiedName = cd.QualifiedName;

                    select.SetFeatureClassName(qualifiedName);

                    IdentifierCollection propNames = select.PropertyNames;
                    string tmpPropName = propertyName;
                    
                    // If the property equals task pane context, it is a calculation. The expression function would be added. 
                    // So it needs to judge whether it is a calculation. If not, propName shouldn't be added.                    
                    if (!propInfo.IsCalculation)
                    {
                        // For a plain property only that column is requested; for a calculation
                        // the property name list is left empty.
                        OSGeo.FDO.Expression.Identifier iden = new OSGeo.FDO.Expression.Identifier(tmpPropName);
                        propNames.Add(iden);
                    }                    
                    
                    // The filter text is the property name, " LIKE ", then likeValue verbatim. For
                    // Name and 'A%' this gives "Name LIKE 'A%'", so likeValue must already be in
                    // FDO filter syntax, quotes included, for Filter.Parse to accept it.
                    if (like && likeValue != null && likeValue.Length != 0)
                    {
                        string likeValueToUse = likeValue;
                        string tmpFilter = tmpPropName;

                        tmpFilter += " LIKE ";
                        tmpFilter += likeValueToUse;

                        OSGeo.FDO.Filter.Filter filter = OSGeo.FDO.Filter.Filter.Parse(tmpFilter);
                        select.Filter = filter;
                    }

                    IFeatureReader reader = select.Execute();
                    // The wrapper is handed the requested property name, which is also the name
                    // the LIKE filter used.
                    SimpleFeatReaderImp simpleFeatReader = new SimpleFeatReaderImp(reader, propertyName);

                    return simpleFeatReader;
                }
            }

            return null;
        }

        public override void Preview(string expression)
        {
        }

        /// <summary>
        /// Uses the same off-screen move as DefineBoundary, but the finally block sets Topmost to
        /// true whatever its earlier value was.
        /// </summary>
        public override void ShowLocation(string geometryCondition)
        {
            double top = AddDataDialog.CurrentInstance.Top;

            AddDataDialog.CurrentInstance.Topmost = false;
            AddDataDialog.CurrentInstance.Focusable = false;
            AddDataDialog.CurrentInstance.Top = 10000;

            try
            {
                base.ShowLocation(geometryCondition);
            }
            finally
            {
                AddDataDialog.CurrentInstance.Topmost = true;
                AddDataDialog.CurrentInstance.Focusable = true;
                AddDataDialog.CurrentInstance.Top = top;
            }
        }

        /// <summary>
        /// Checks syntax only, parsing the text as a filter when a filter is expected and as an
        /// expression otherwise; the parsed result is discarded. ErrorPosition stays -1 in both
        /// outcomes, and a parse exception's message becomes the error text.
        /// </summary>
        [System.CLSCompliant(false)]
        public override ValidateDetails ValidateExpression(string expression)
        {
            ValidateDetails vd = new ValidateDetails();

            vd.ErrorPosition = -1;

            try
            {
                if (ExpectedResultType == ExpressionType.Filter)
                {
                    Filter f = Filter.Parse(expression);
                }
                else
                {
                    OSGeo.FDO.Expression.Expression exp = OSGeo.FDO.Expression.Expression.Parse(expression);
                }

                vd.State = ValidateReturnType.Success;
                vd.Message = string.Empty;
            }
            catch (System.Exception ex)
            {
                vd.Message = ex.Message;
                vd.State = ValidateReturnType.Error;
            }

            return vd;
        }

        /// <summary>
        /// Offers no zoom at all; it shows only a resource message.
        /// </summary>
        public override void ZoomToExtents(ArrayList classNames)
        {
            Application.Active.MsgBox(Resources.CannotZoomToExtents);
        }

        /// <summary>
        /// Each call appends one new capability object to the class, so calling it twice for the
        /// same class leaves two entries. Any exception is caught and ignored.
        /// </summary>
        private void UpdateCapabilities(ExtendedFdoClass clsExt)
        {
            try
            {
                if (_connection != null)
                {
                    ExtendedFdoCapability extCap = new ExtendedFdoCapability();

                    // The capability is attached before it is filled, so a failure later in the
                    // method leaves a partly filled entry on the class.
                    clsExt.ExtendedCapabilities.Add(extCap);

                    IExpressionCapabilities exprCap = this._connection.ExpressionCapabilities;

                    if (exprCap != null)
                    {
                        extCap.ExpressionTypes.AddRange(exprCap.ExpressionTypes);
                        extCap.FunctionDefinitions.AddRange(exprCap.Functions);
                    }

                    IFilterCapabilities filtCap = this._connection.FilterCapabilities;

                    if (filtCap != null)
                    {
                        extCap.ConditionTypes.AddRange(filtCap.ConditionTypes);
                        extCap.SpatialOperations.AddRange(filtCap.SpatialOperations);
                        extCap.DistanceOperations.AddRange(filtCap.DistanceOperations);
                    }

                    // This must run after the filter capabilities are copied, because
                    // SetSpatialOperations reads extCap.SpatialOperations.
                    string pname = _connection.ConnectionInfo.ProviderName;

                    SetSpatialOperations(extCap, pname);
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Turns the provider's spatial operations into selection and boundary pairs, matching
        /// provider names by case-sensitive prefix. For example, an SDF provider listing Intersects
        /// and Within gets the five Regular pairs but no Crossing pairs.
        /// </summary>
        private void SetSpatialOperations(ExtendedFdoCapability extCap, string provName)
        {
            bool isODBC = provName.StartsWith("OSGeo.ODBC");
            bool isMySQL = provName.StartsWith("OSGeo.MySQL");
            bool isSDF = provName.StartsWith("OSGeo.SDF");

            SpatialOperationDefinition opDef;

            // For example, ODBC with Intersects, Inside and Within gets only Regular rectangle,
            // Fence rectangle and Crossing nearest-intersection in the else branch, while MySQL
            // also gets Regular polygon and Crossing segment.
            if (!isODBC && !isMySQL)
            {
                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Intersects))
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Rectangle);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Circle);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Line);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Feature);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Polygon);
                    extCap.DefinedSpatialOperations.Add(opDef);
                }

                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Inside))
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Fence, BoundaryType.Rectangle);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Fence, BoundaryType.Line);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Fence, BoundaryType.Circle);
                    extCap.DefinedSpatialOperations.Add(opDef);
                }

                // SDF is kept out of the Crossing pairs even when its provider lists Within.
                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Within) && !isSDF)
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.Polyline);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.Segment);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.Spline);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.NearestIntersection);
                    extCap.DefinedSpatialOperations.Add(opDef);
                }
            }
            else
            {
                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Intersects))
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Rectangle);
                    extCap.DefinedSpatialOperations.Add(opDef);

                    if (isMySQL)
                    {
                        opDef = new SpatialOperationDefinition(SelectionType.Regular, BoundaryType.Polygon);
                        extCap.DefinedSpatialOperations.Add(opDef);
                    }
                }

                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Inside))
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Fence, BoundaryType.Rectangle);
                    extCap.DefinedSpatialOperations.Add(opDef);
                }

                if (extCap.SpatialOperations.Contains(SpatialOperations.SpatialOperations_Within))
                {
                    opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.NearestIntersection);
                    extCap.DefinedSpatialOperations.Add(opDef);
                    
                    if (isMySQL)
                    {
                        opDef = new SpatialOperationDefinition(SelectionType.Crossing, BoundaryType.Segment);
                        extCap.DefinedSpatialOperations.Add(opDef);
                    }
                }
            }
        }
    }
}
