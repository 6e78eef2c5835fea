// Stand-in for the framework's unit definition: a unit together with the kind of value it measures.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public class UnitDefinition
    {
        internal UnitDefinition(MeasuringUnit unit)
        {
            Unit = unit;
            UnitType = Conversion.KindOf(unit);
        }

        public MeasuringUnit Unit { get; }

        public MeasuringUnitType UnitType { get; }

        public override string ToString()
        {
            return Unit.ToString();
        }
    }
}
