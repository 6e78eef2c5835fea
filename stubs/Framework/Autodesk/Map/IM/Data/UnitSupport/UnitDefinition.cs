// Stand-in for the framework's unit definition: a unit together with the kind of value it measures.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public class UnitDefinition
    {
        internal UnitDefinition(MeasuringUnit unit)
        {
            Unit = unit;
            UnitType = unit == MeasuringUnit.Undefined ? default(MeasuringUnitType) : Conversion.KindOf(unit);
        }

        /// <summary>The unit's name for users, e.g. "Meter".</summary>
        public string DefaultCaption
        {
            get { return Unit.ToString(); }
        }

        /// <summary>The unit's short sign, e.g. "m"; its name when it has no sign.</summary>
        public string DefaultSymbol
        {
            get
            {
                switch (Unit)
                {
                    case MeasuringUnit.Meter: return "m";
                    case MeasuringUnit.distanceUnitFeet: return "ft";
                    case MeasuringUnit.Radian: return "rad";
                    case MeasuringUnit.Gon: return "gon";
                    case MeasuringUnit.Degree: return "\u00b0";
                    case MeasuringUnit.Second: return "s";
                    default: return DefaultCaption;
                }
            }
        }

        public MeasuringUnit Unit { get; }

        public MeasuringUnitType UnitType { get; }

        public override string ToString()
        {
            return Unit.ToString();
        }
    }
}
