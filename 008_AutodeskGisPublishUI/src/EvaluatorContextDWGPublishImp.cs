/*
 * Gives the expression editor a context backed by an FDO connection to a DWG file. The constructor
 * opens the connection, finds one class by schema and class name, and records the provider's
 * expression and filter capabilities for that class. ValidateExpression parses text as an FDO
 * filter or as an expression, depending on the expected result type. GetValues runs a distinct
 * aggregate select over one property and wraps the reader in SimpleDataReader. All methods share
 * the one connection, which Dispose closes.
 */
using Autodesk.Gis.UI.ExpressionEditor;

using OSGeo.FDO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Common.Io;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.ClientServices;

using System;
using System.Collections;

namespace Autodesk.Gis.Publish.UI
{
	internal sealed class EvaluatorContextDWGPublishImp : EvaluatorContextBase
	{

		/// <summary>
		/// Adapts an FDO IDataReader to ISimpleDataReader for a single property name, so callers
		/// read one column without knowing its FDO type.
		/// </summary>
		class SimpleDataReader : ISimpleDataReader
		{
			IDataReader fdoReader;
			string propName;

			public SimpleDataReader(IDataReader reader, string propertyName)
			{
				fdoReader = reader;
				propName = propertyName;
			}

			public void Close()
			{
				fdoReader.Close();
			}

			public bool ReadNext()
			{
				if (fdoReader == null)
					return false;

				return fdoReader.ReadNext();
			}

			/// <summary>
			/// Returns null for a missing reader or a null property. Otherwise it picks the typed
			/// getter that matches the property's FDO data type, so an Int32 column yields a boxed
			/// int.
			/// </summary>
			public object ReadValue()
			{
				if (fdoReader == null)
					return null;

				if (fdoReader.IsNull(propName))
					return null;

				DataType dtype = fdoReader.GetDataType(propName);
				object value = "";

				switch (dtype)
				{
					// BLOB and CLOB both come back from GetLOB.
					case DataType.DataType_BLOB:
						value = fdoReader.GetLOB(propName);
						break;
					case DataType.DataType_Boolean:
						value = fdoReader.GetBoolean(propName);
						break;
					case DataType.DataType_Byte:
						value = fdoReader.GetByte(propName);
						break;
					case DataType.DataType_CLOB:
						value = fdoReader.GetLOB(propName);
						break;
					case DataType.DataType_DateTime:
						value = fdoReader.GetDateTime(propName);
						break;
					// Decimal values are read with GetDouble, the same as Double.
					case DataType.DataType_Decimal:
					case DataType.DataType_Double:
						value = fdoReader.GetDouble(propName);
						break;
					case DataType.DataType_Int16:
						value = fdoReader.GetInt16(propName);
						break;
					case DataType.DataType_Int32:
						value = fdoReader.GetInt32(propName);
						break;
					case DataType.DataType_Int64:
						value = fdoReader.GetInt64(propName);
						break;
					case DataType.DataType_Single:
						value = fdoReader.GetSingle(propName);
						break;
					case DataType.DataType_String:
						value = fdoReader.GetString(propName);
						break;
				}

				// A data type with no case here, such as geometry, returns the empty string set
				// above.
				return value;
			}

		}

		private readonly IConnection fdoConnection;

		/// <summary>
		/// The configuration stream must be assigned before Open, so the provider applies it when
		/// the file is opened.
		/// </summary>
		public EvaluatorContextDWGPublishImp(string dwgFilePath, string configurationXMLContent, string schemaName, string featureName)
		{
			IConnectionManager connMgr = FeatureAccessManager.GetConnectionManager();
			fdoConnection = connMgr.CreateConnection(DesignServiceHelper.FDO_PROVIDER_DLL_NAME);
			fdoConnection.ConnectionString = DesignServiceHelper.GetConnectionString(dwgFilePath);

			if (configurationXMLContent.Length > 0)
			{
				// The buffer's size is taken from the string's character count; an empty string
				// skips configuration entirely.
				using (IoMemoryStream fdoStream = new IoMemoryStream((uint)configurationXMLContent.Length))
				{
					IoTextWriter outStream = new IoTextWriter(fdoStream);
					outStream.Write(configurationXMLContent);
					fdoStream.Reset(); //Required only because we used it as an input stream

					fdoConnection.Configuration = fdoStream;
				}
			}

			//Open the connection with the loaded file
			fdoConnection.Open();

			ExtendedFdoCapability extCap = new ExtendedFdoCapability();

			IDescribeSchema cmdDescribe = (IDescribeSchema)fdoConnection.CreateCommand(CommandType.CommandType_DescribeSchema);
			FeatureSchemaCollection theSchemaCollection = cmdDescribe.Execute();
			ClassDefinition fClass = null;

			// Matching is ordinal and case-sensitive. The inner break leaves the class loop and
			// the check after it leaves the schema loop, so the first match wins.
			foreach (FeatureSchema theSchema in theSchemaCollection)
			{
				// This won't work where Layouts are inside a DWG file as a different schema would exist
				if (String.Equals(theSchema.Name, schemaName, StringComparison.Ordinal))
				{
					foreach (ClassDefinition cl in theSchema.Classes)
					{
						if (String.Equals(cl.Name, featureName, StringComparison.Ordinal))
						{
							fClass = cl;
							break;
						}
					}
				}
				if (fClass != null)
					break;

			}

			// If no class matched, fClass is still null here and is wrapped as is.
			ExtendedFdoClass extClass = new ExtendedFdoClass(fClass);
			ExtendedFdoClasses.Add(extClass);

			extClass.ExtendedCapabilities.Add(extCap);

			IExpressionCapabilities expCap = fdoConnection.ExpressionCapabilities;
			IFilterCapabilities filterCap = fdoConnection.FilterCapabilities;

			//get expression capabities allowed by FDO
			if (expCap.ExpressionTypes != null && expCap.ExpressionTypes.Length > 0)
			{
				extCap.ExpressionTypes.AddRange(expCap.ExpressionTypes);
			}

			//get function definition allowed by FDO
			if (expCap.Functions != null)
			{
				extCap.FunctionDefinitions.AddRange(expCap.Functions);
			}

			//get filter types allowed by FDO - will use this for "Is Null" and "Between" operators
			if (filterCap.ConditionTypes != null && filterCap.ConditionTypes.Length > 0)
			{
				extCap.ConditionTypes.AddRange(filterCap.ConditionTypes);
			}

			//get distance operations allowed from FDO
			if (filterCap.DistanceOperations != null && filterCap.DistanceOperations.Length > 0)
			{
				extCap.DistanceOperations.AddRange(filterCap.DistanceOperations);

			}

			//get spatial operations allowed from FDO
			if (filterCap.SpatialOperations != null && filterCap.SpatialOperations.Length > 0)
			{
				extCap.SpatialOperations.AddRange(filterCap.SpatialOperations);
			}
		}

		protected override void Dispose(bool disposing)
		{

			// The connection is closed only when it is open and Dispose was called with disposing
			// true; base.Dispose runs in every case.
			if (disposing)
			{
				if (fdoConnection.ConnectionState == ConnectionState.ConnectionState_Open)
					fdoConnection.Close();
			}

			base.Dispose(disposing);
		}

		public override ValidateDetails ValidateExpression(string expression)
		{
			ValidateDetails validateDetail = new ValidateDetails();

			try
			{
				// Both enum values are compared as integers. A spatial comparison is checked as a
				// full FDO filter; anything else is checked as a value expression.
				if ((int)ExpectedResultType == (int)ValueExpressionType.ValueExpressionType_SpatialCmp)
				{
					OSGeo.FDO.Filter.Filter.Parse(expression);
				}
				else
				{
					Expression.Parse(expression);
				}

				validateDetail.State = ValidateReturnType.ReturnType_NoError;
			}
			catch (OSGeo.FDO.Common.Exception ex)
			{
				validateDetail.Message = ex.Message;
				// The error position is set to -1 because none is taken from the exception.
				validateDetail.ErrorPosition = -1;
				validateDetail.State = ValidateReturnType.ReturnType_Error;
			}
			return validateDetail;
		}

		public override ISimpleDataReader GetValues(string sourceName, string qualifiedClassName, string propertyName, string likeValue)
		{
			ISelectAggregates agg = (ISelectAggregates)fdoConnection.CreateCommand(CommandType.CommandType_SelectAggregates);
			agg.SetFeatureClassName(qualifiedClassName);

			// likeValue is inserted verbatim, so the caller supplies quotes and wildcards:
			// propertyName Layer with likeValue 'A%' gives Layer LIKE 'A%'. A null or empty
			// likeValue selects every value.
			if (!string.IsNullOrEmpty(likeValue))
			{
				string filter = propertyName + " LIKE " + likeValue;
				agg.SetFilter(filter);
			}
			// Distinct makes each value appear once, which suits a pick list of existing values.
			agg.Distinct = true;

			IdentifierCollection idc = agg.PropertyNames;
			idc.Add(new Identifier(propertyName));

			IDataReader rdr = agg.Execute();

			// The wrapper takes over the FDO reader, and the caller's Close on the wrapper closes
			// it.
			return new SimpleDataReader(rdr, propertyName);
		}

		public override Autodesk.Gis.UI.ExpressionEditor.DefinedBoundaryDetails DefineBoundary(BoundaryType boundaryType, SelectionType selectionType)
		{
			return null;
		}

		public override void Preview(string expression)
		{

		}

		public override void ShowLocation(string geometryCondition)
		{

		}

		public override void ZoomToExtents(ArrayList classNames)
		{

		}

	}
}
