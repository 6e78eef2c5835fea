namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// This class provides access to <see cref="IFilterSetter"/> instances.
	/// </summary>
	public static class FilterSetterFactory
	{
		/// <summary>
		/// Creates a new instance of the <see cref="IFilterSetter"/> class within which the filters could be updated through.
		/// </summary>
		/// <param name="displayModel"></param>
		/// <returns></returns>
		public static IFilterSetter Create(IDisplayModel displayModel)
		{
			// The setter covers every layer in every map of the model.
			return new FilterSetter(displayModel);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="IFilterSetter"/> class within which the filters could be updated through.
		/// </summary>
		/// <param name="displayModelMap"></param>
		/// <returns></returns>
		public static IFilterSetter Create(IDisplayModelMap displayModelMap)
		{
			// The setter covers every layer of this one map.
			return new FilterSetter(displayModelMap);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="IFilterSetter"/> class within which the filters could be updated through.
		/// </summary>
		/// <param name="displayModelMapLayer"></param>
		/// <returns></returns>
		public static IFilterSetter Create(IDisplayModelMapLayer displayModelMapLayer)
		{
			// The setter covers just this one layer.
			return new FilterSetter(displayModelMapLayer);
		}
	}
}
