namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>The observed value of a measure and its standard deviation, each with its unit.</summary>
    public class ObservationValue
    {
        public ObservationValue()
        {
            Value = DoubleUnitData.Empty;
            StdValue = DoubleUnitData.Empty;
        }

        public ObservationValue(DoubleUnitData value, DoubleUnitData stdValue)
        {
            Value = value;
            StdValue = stdValue;
        }

        public DoubleUnitData Value { get; set; }

        public DoubleUnitData StdValue { get; set; }
    }
}
