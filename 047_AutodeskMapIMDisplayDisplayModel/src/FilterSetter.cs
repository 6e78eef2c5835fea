using System;

using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.Factory;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// REMARK: To create a new instance of this class, use the <see cref="FilterSetterFactory"/>.
	/// </summary>
	internal class FilterSetter : IFilterSetter
	{
		/// <summary>
		/// The default geometry column name.
		/// </summary>
		protected const string DefaultGeometryColumnName = "GEOM";

		/// <summary>
		/// Exactly one of these three targets is set, by the constructor used; every loop below
		/// checks them in the order model, map, layer and acts on the first that is non-null.
		/// </summary>
		private IDisplayModel displayModel;
		private IDisplayModelMap displayModelMap;
		private IDisplayModelMapLayer displayModelMapLayer;

		/// <summary>
		/// Specifies the way that the filter or viewport will be or is applied.
		/// </summary>
		protected enum CombineType
		{
			/// <summary>
			/// Applies the filter to the <see cref="IDisplayModelMapLayer.Filter"/>.
			/// </summary>
			Overwrite = 0,
			/// <summary>
			/// Applies the filter to the <see cref="IDisplayModelMapLayer.Filter"/> by adding a OR statement.
			/// </summary>
			CombineOr = 1,
			/// <summary>
			/// Applies the filter to the <see cref="IDisplayModelMapLayer.Filter"/> by adding a AND statement.
			/// </summary>
			CombineAnd = 2,
			/// <summary>
			/// Applies the filter to the <see cref="IDisplayModelMapLayer.Filter"/> as spatial filter by replacing existing spatial filters.
			/// </summary>
			CombineAttribute = 3
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterSetter"/> class which applies filters to the given <see cref="IDisplayModel"/>.
		/// </summary>
		/// <param name="displayModel">The display model to which the filters are applied.</param>
		public FilterSetter(IDisplayModel displayModel)
		{
			this.displayModel = displayModel;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterSetter"/> class which applies filters to the given <see cref="IDisplayModelMap"/>.
		/// </summary>
		/// <param name="displayModelMap">The display model map to which the filters are applied.</param>
		public FilterSetter(IDisplayModelMap displayModelMap)
		{
			this.displayModelMap = displayModelMap;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FilterSetter"/> class which applies filters to the given <see cref="IDisplayModelMapLayer"/>.
		/// </summary>
		/// <param name="displayModelMapLayer">The display model map layer to which the filters are applied.</param>
		public FilterSetter(IDisplayModelMapLayer displayModelMapLayer)
		{
			this.displayModelMapLayer = displayModelMapLayer;
		}

		/// <summary>
		/// Sets if the filter should be applied to all or only to topobase layers.
		/// </summary>
		/// <value><c>true</c> if only on topobase layers; otherwise, <c>false</c>.</value>
		public bool OnlyOnTopobaseLayers { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the coordinate system of the geometry in the filter should be transformed into the layer coordinate system before applying the filter to the layer filter.
		/// </summary>
		/// <value><c>true</c> if coordinate system in the filter should be transformed; otherwise, <c>false</c>.</value>
		public bool TransformCoordSysInFilter { get; set; }

		#region IFilterSetter Members

		/// <summary>
		/// Applies a filter to a display model.
		/// </summary>
		/// <param name="filter">The filter.</param>
		public void ApplyFilter(string filter)
		{
			// A plain filter replaces each layer filter, and an empty string clears it, because
			// Overwrite assigns the filter as given.
			ApplyFilter(filter, CombineType.Overwrite, false);
		}

		/// <summary>
		/// Applies the polygon as and spatial envelope intersects filter on the geometry column with name GEOM.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		public void ApplyViewport(Polygon polygon)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, SpatialOperations.SpatialOperations_EnvelopeIntersects, CombineType.Overwrite);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the geometry column with name GEOM.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void ApplyViewport(Polygon polygon, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, spatialOperation, CombineType.Overwrite);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the passed geometry column.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		/// <param name="geometryColumnName">Name of the geometry column.</param>
		public void ApplyViewport(Polygon polygon, SpatialOperations spatialOperation, string geometryColumnName)
		{
			ApplyViewport(polygon, geometryColumnName, spatialOperation, CombineType.Overwrite);
		}

		/// <summary>
		/// Combines a existing filter with the given filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		public void CombineFilter(string filter)
		{
			ApplyFilter(filter, CombineType.CombineAnd, false);
		}

		/// <summary>
		/// Applies the polygon as and spatial envelope intersects filter on the geometry column with name GEOM combined with and AND to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		public void CombineViewport(Polygon polygon)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, SpatialOperations.SpatialOperations_EnvelopeIntersects, CombineType.CombineAnd);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the geometry column with name GEOM combined with and AND to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewport(Polygon polygon, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, spatialOperation, CombineType.CombineAnd);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the passed geometry column combined with and AND to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="geometryColumnName">Name of the geometry column.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewport(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, geometryColumnName, spatialOperation, CombineType.CombineAnd);
		}

		/// <summary>
		/// Combines a existing filter with an OR to the given filter.
		/// </summary>
		/// <param name="filter">The filter</param>
		public void CombineFilterWithOr(string filter)
		{
			ApplyFilter(filter, CombineType.CombineOr, false);
		}

		/// <summary>
		/// Applies the polygon as and spatial envelope intersects filter on the geometry column with name GEOM combined with and OR to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		public void CombineViewportWithOr(Polygon polygon)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, SpatialOperations.SpatialOperations_EnvelopeIntersects, CombineType.CombineOr);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the geometry column with name GEOM combined with and OR to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewportWithOr(Polygon polygon, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, spatialOperation, CombineType.CombineOr);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the passed geometry column combined with and OR to the existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="geometryColumnName">Name of the geometry column.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewportWithOr(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, geometryColumnName, spatialOperation, CombineType.CombineOr);
		}

		/// <summary>
		/// Applies the polygon as and spatial envelope intersects filter on the geometry column with name GEOM within another existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		public void CombineViewportWithAttribute(Polygon polygon)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, SpatialOperations.SpatialOperations_EnvelopeIntersects, CombineType.CombineAttribute);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the geometry column with name GEOM within another existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewportWithAttribute(Polygon polygon, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, DefaultGeometryColumnName, spatialOperation, CombineType.CombineAttribute);
		}

		/// <summary>
		/// Applies the polygon as and spatial filter on the passed geometry column within another existing filter.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="geometryColumnName">Name of the geometry column.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		public void CombineViewportWithAttribute(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation)
		{
			ApplyViewport(polygon, geometryColumnName, spatialOperation, CombineType.CombineAttribute);
		}

		/// <summary>
		/// This method replaces substrings in the layer filters. The Method <see cref="System.Text.RegularExpressions.Regex.Replace(string,string,string)"/> from .NET is 
		/// used internally. Thus, <paramref name="filterPattern"/> may contain regular expressions. If the filter patter is not found in a filter, 
		/// the replacement filter will be appended to existing filter with AND.
		/// </summary>
		/// <param name="filterPattern">The filter expression or a regular expression to search for in the filter.</param>
		/// <param name="replacementFilter">The replacement filter.</param>
		public void ReplaceFilter(string filterPattern, string replacementFilter)
		{
			if (filterPattern == null)
				throw new ArgumentNullException("filterPattern");
			if (replacementFilter == null)
				throw new ArgumentNullException("replacementFilter");
			// Parsing only validates the replacement; it throws on bad syntax before any layer is
			// touched, so no layer is left half changed. An empty replacement skips the check.
			if (replacementFilter.Length > 0)
			{
				using (OSGeo.FDO.Filter.Filter testFilter = OSGeo.FDO.Filter.Filter.Parse(replacementFilter))
					/* nop; try parse */;
			}
			if (displayModel != null)
			{
				foreach (IDisplayModelMap map in displayModel.Maps)
				{
					foreach (IDisplayModelMapLayer layer in map.Layers)
						Replace(layer, filterPattern, replacementFilter);
				}
			}
			else if (displayModelMap != null)
			{
				foreach (IDisplayModelMapLayer layer in displayModelMap.Layers)
					Replace(layer, filterPattern, replacementFilter);
			}
			else if (displayModelMapLayer != null)
			{
				Replace(displayModelMapLayer, filterPattern, replacementFilter);
			}
		}

		#endregion

		/// <summary>
		/// Applies the given polygon as spatial condition through the <see cref="SpatialCondition"/> to all layers.
		/// </summary>
		/// <param name="polygon">The polygon.</param>
		/// <param name="geometryColumnName">Name of the geometry column.</param>
		/// <param name="spatialOperation">The spatial operation.</param>
		/// <param name="combineType">Type of the combine.</param>
		protected void ApplyViewport(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation, CombineType combineType)
		{
			if (polygon == null)
				throw new ArgumentNullException("polygon");
			if (geometryColumnName == null)
				throw new ArgumentNullException("geometryColumnName");

			//Convert to fgf
			IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.Fgf);
			// The polygon is serialized to FGF bytes so FDO can embed it as a geometry literal in
			// the spatial condition.
			byte[] fgfBytes = (byte[])converter.ConvertTo(polygon, typeof (byte[]));
			GeometryValue geometryValue = new GeometryValue(fgfBytes);

			//Build filter
			SpatialCondition filter = new SpatialCondition(geometryColumnName, spatialOperation, geometryValue);
			// The condition is turned back into text because layer filters are kept as strings.
			string filterString = filter.ToString();

			// Marked spatial so that grid layers and layers not confined to the viewport are left
			// out.
			ApplyFilter(filterString, combineType, true);
		}

		/// <summary>
		/// Sets the filter to all layers
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="combineType">Type of the combine.</param>
		/// <param name="isSpatialFilter">True, if the applied filter is a spatial filter.</param>
		private void ApplyFilter(string filter, CombineType combineType, bool isSpatialFilter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");

			// Parsing here only validates; invalid syntax throws before any layer changes. An
			// empty filter is not parsed and clears layer filters under Overwrite.
			if (filter.Length > 0)
			{
				using (OSGeo.FDO.Filter.Filter testFilter = OSGeo.FDO.Filter.Filter.Parse(filter))
					/* nop; try parse */;
			}

			if (displayModel != null)
			{
				foreach (IDisplayModelMap map in displayModel.Maps)
				{
					foreach (IDisplayModelMapLayer layer in map.Layers)
						ApplyFilter(layer, filter, combineType, isSpatialFilter);
				}
			}
			else if (displayModelMap != null)
			{
				foreach (IDisplayModelMapLayer layer in displayModelMap.Layers)
					ApplyFilter(layer, filter, combineType, isSpatialFilter);
			}
			else if (displayModelMapLayer != null)
			{
				ApplyFilter(displayModelMapLayer, filter, combineType, isSpatialFilter);
			}
		}

		/// <summary>
		/// Replaces every regex match of the pattern in the layer filter, or ANDs the replacement
		/// onto the filter when nothing matches.
		/// </summary>
		private void Replace(IDisplayModelMapLayer layer, string pattern, string replacement)
		{
			if (OnlyOnTopobaseLayers && !layer.MayBeIndustryModelLayer)
				return;

			if (layer.DisplayModelMapLayerType != null)
			{
				if (!layer.DisplayModelMapLayerType.ConfineToViewport)
				{
					// Layers not confined to the viewport never take the advanced spatial
					// condition; such a replacement leaves their filter unchanged.
					if (replacement.Contains("TB_ADVANCED_SPATIAL_CONDITION"))
						return;
				}
			}

			// Non-Topobase vector layers also skip the advanced spatial condition.
			if (layer.IsVectorLayer && !layer.IsTopobaseLayer)
			{
				if (replacement.Contains("TB_ADVANCED_SPATIAL_CONDITION"))
					return;
			}

			// A null filter becomes empty so Regex.Match gets a string; an empty filter with no
			// match then takes the replacement as its whole filter.
			if (layer.Filter == null)
				layer.Filter = string.Empty;

			System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(layer.Filter, pattern);
			if (match.Success == false)
			{
				// The fallback goes through the non-spatial path, so the spatial skips for
				// unconfined and grid layers do not apply to it.
				ApplyFilter(layer, replacement, CombineType.CombineAnd);
				return;
			}

			// Regex.Replace also expands substitution tokens such as $1 in the replacement.
			layer.Filter = System.Text.RegularExpressions.Regex.Replace(layer.Filter, pattern, replacement);
		}

		/// <summary>
		/// Applies the given filter on the given <see cref="IDisplayModelMapLayer"/>.
		/// </summary>
		/// <param name="layer">The layer.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="combineType">Type of the combine.</param>
		private void ApplyFilter(IDisplayModelMapLayer layer, string filter, CombineType combineType)
		{
			ApplyFilter(layer, filter, combineType, false);
		}

		/// <summary>
		/// Applies the filter to the layer filter.
		/// </summary>
		/// <param name="layer">The layer.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="combineType">Type of the combine.</param>
		/// <param name="isSpatialFilter">True, if the applied filter is a spatial filter.</param>
		private void ApplyFilter(IDisplayModelMapLayer layer, string filter, CombineType combineType, bool isSpatialFilter)
		{
			// With OnlyOnTopobaseLayers set, layers that cannot be industry model layers are left
			// unchanged.
			if (OnlyOnTopobaseLayers && !layer.MayBeIndustryModelLayer)
				return;

			// is type known?
			if (layer.DisplayModelMapLayerType != null)
			{
				// Spatial filters are never applied to layers not confined to the viewport, so
				// such layers keep their full extent.
				if (!layer.DisplayModelMapLayerType.ConfineToViewport)
				{
					if (isSpatialFilter)
						return;
				}
			}

			// Grid layers never take spatial filters.
			if (isSpatialFilter && layer.IsGridLayer)
			{
				return;
			}

			// Non-Topobase layers may name their geometry property differently, so the spatial
			// condition is rebuilt on the geometry property from the layer's vector definition
			// instead of the given column, such as GEOM.
			if (!layer.IsTopobaseLayer && !string.IsNullOrEmpty(filter) && isSpatialFilter)
			{
				OSGeo.FDO.Filter.Filter filterObject = OSGeo.FDO.Filter.Filter.Parse(filter);
				if (filterObject is SpatialCondition)
				{
					SpatialCondition originalSpatialCondition = filterObject as SpatialCondition;
					// Only the property name changes; the operation and geometry come from the
					// parsed condition.
					SpatialCondition spatialcondition = new SpatialCondition(layer.VectorLayerDefinition.Geometry,
																 originalSpatialCondition.Operation,
																 originalSpatialCondition.Geometry);
					filter = spatialcondition.ToString();
				}
			}

			// Combining needs an existing non-empty filter; otherwise every combine type just
			// assigns the new filter, as Overwrite does.
			if (layer.Filter != null && layer.Filter.Length > 0 && (combineType == CombineType.CombineAnd || combineType == CombineType.CombineOr || combineType == CombineType.CombineAttribute))
			{
				// An empty new filter under a combine type leaves the existing filter unchanged.
				if (!string.IsNullOrEmpty(filter))
				{
					switch (combineType)
					{
						case CombineType.CombineAnd:
							// Both sides are wrapped in parentheses so operator precedence inside
							// either filter cannot change the result.
							layer.Filter = "(" + layer.Filter + ") AND (" + filter + ")";
							break;

						case CombineType.CombineOr:
							layer.Filter = "(" + layer.Filter + ") OR (" + filter + ")";
							break;

						case CombineType.CombineAttribute:
							using (OSGeo.FDO.Filter.Filter existingFilter = OSGeo.FDO.Filter.Filter.Parse(layer.Filter))
							{
								// An existing single comparison, such as a = 1, has no spatial
								// part to replace, so the spatial filter is ANDed to it.
								if (existingFilter is OSGeo.FDO.Filter.ComparisonCondition)
								{
									OSGeo.FDO.Filter.ComparisonCondition attributeFilter = (OSGeo.FDO.Filter.ComparisonCondition)existingFilter;
									string attributeFilterString = ((OSGeo.FDO.Filter.ComparisonCondition)attributeFilter).ToString();
									layer.Filter = "(" + attributeFilterString + ") AND (" + filter + ")";
								}
								else
								{
									OSGeo.FDO.Filter.Filter newFilter = OSGeo.FDO.Filter.Filter.Parse(filter);
									if (newFilter is SpatialCondition)
									{
										bool filterewaReplaces = false;
										// The first spatial condition found in the existing tree
										// is swapped for the new one, so repeated viewport calls
										// do not pile up AND clauses.
										OSGeo.FDO.Filter.Filter modifiedFilter = ReplaceSpatialCondition(existingFilter, newFilter, out filterewaReplaces);
										if (filterewaReplaces)
											layer.Filter = modifiedFilter.ToString();
										else
										{
											// With no spatial condition to replace, the new one is
											// placed first and ANDed with the existing filter.
											layer.Filter = "(" + newFilter.ToString() + ") AND (" + layer.Filter + ")";
										}
									}
									else
									{
										layer.Filter = "(" + layer.Filter + ") AND (" + filter + ")";
									}
								}
							}
							break;
					}
				}
			}
			else
			{
				layer.Filter = filter;
			}

			if (layer.DisplayModelMapLayerType != null)
			{
				// The transform flag is copied only to layers confined to the viewport; other
				// layers keep their own setting.
				if (layer.DisplayModelMapLayerType.ConfineToViewport)
					layer.TransformCoordSysInFilter = TransformCoordSysInFilter;
			}
		}

		/// <summary>
		/// Walks teh given filter based upon the NOT/AND/OR logical operators, and replaces each of them with the spatial condition.
		/// </summary>
		/// <param name="filter">The filter within which a spatial condition needs to be replaced with the given spatial condition.</param>
		/// <param name="spatialCondition">The new spatial condition.</param>
		/// <param name="replaceDone">Specifies that the spatial condition was replaced in the given filter.</param>
		/// <returns>The updated spatial condition.</returns>
		private OSGeo.FDO.Filter.Filter ReplaceSpatialCondition(OSGeo.FDO.Filter.Filter filter, OSGeo.FDO.Filter.Filter spatialCondition, out bool replaceDone)
		{
			// A bare spatial condition is replaced whole.
			if (filter is OSGeo.FDO.Filter.SpatialCondition)
			{
				replaceDone = true;
				return spatialCondition;
			}
			else if (filter is OSGeo.FDO.Filter.BinaryLogicalOperator)
			{
				OSGeo.FDO.Filter.BinaryLogicalOperator binaryLogicalFilter = (OSGeo.FDO.Filter.BinaryLogicalOperator)filter;
				bool leftOperandFilterewaReplaces = false;
				bool rightOperandFilterewaReplaces = false;

				OSGeo.FDO.Filter.Filter modifiedLeftOperand = ReplaceSpatialCondition(binaryLogicalFilter.LeftOperand, spatialCondition, out leftOperandFilterewaReplaces);
				OSGeo.FDO.Filter.Filter modifiedRightOperand = binaryLogicalFilter.RightOperand;
				// Only one replacement is made: the right operand is searched only when the left
				// had no spatial condition.
				if (!leftOperandFilterewaReplaces)
					modifiedRightOperand = ReplaceSpatialCondition(binaryLogicalFilter.RightOperand, spatialCondition, out rightOperandFilterewaReplaces);

				if (!leftOperandFilterewaReplaces && !rightOperandFilterewaReplaces)
				{
					replaceDone = false;
					return filter;
				}
				else
				{
					replaceDone = true;
					// A new operator node is built, so the parsed input tree is not changed.
					return new OSGeo.FDO.Filter.BinaryLogicalOperator(modifiedLeftOperand, binaryLogicalFilter.Operation, modifiedRightOperand);
				}
			}
			else
			{
				// NOT and other filter kinds are not searched, so a spatial condition under NOT is
				// left in place.
				replaceDone = false;
				return filter;
			}
		}
	}
}
