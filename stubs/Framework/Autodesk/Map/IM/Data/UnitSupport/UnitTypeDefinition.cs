// Stand-in for the framework's definition of a unit kind: the kind and its name for users.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public class UnitTypeDefinition
    {
        internal UnitTypeDefinition(MeasuringUnitType unitType)
        {
            UnitType = unitType;
        }

        public MeasuringUnitType UnitType { get; }

        public string DefaultCaption
        {
            get { return UnitType.ToString(); }
        }

        public override string ToString()
        {
            return DefaultCaption;
        }
    }
}
