namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using Autodesk.Map.IM.Data.UnitSupport;

    /// <summary>
    /// A number together with its unit. NaN with a null unit marks a value that is not set.
    /// </summary>
    public struct DoubleUnitData
    {
        public double data;

        public UnitDefinition unit;

        public DoubleUnitData(double data, UnitDefinition unit)
        {
            this.data = data;
            this.unit = unit;
        }

        /// <summary>Gets a value that is not set.</summary>
        public static DoubleUnitData Empty
        {
            get { return new DoubleUnitData(double.NaN, null); }
        }
    }
}
