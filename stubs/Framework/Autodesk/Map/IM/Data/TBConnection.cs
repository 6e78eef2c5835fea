// Stand-in for the framework's document connection: the data-layer connection of one document's database.
using System.Collections.Generic;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Data
{
    public class TBConnection : Connection
    {
        /// <summary>The document's unit settings; a new document starts in meters, gon and the survey pressure unit.</summary>
        private readonly Dictionary<MeasuringUnitType, MeasuringUnit> units = new Dictionary<MeasuringUnitType, MeasuringUnit>
        {
            { MeasuringUnitType.Length, MeasuringUnit.Meter },
            { MeasuringUnitType.Angle, MeasuringUnit.Gon },
            { MeasuringUnitType.Pressure, MeasuringUnit.MeiosPascal },
        };

        public TBConnection(Provider.ConnectionIdentifier.ConnectionIdentifier identifier)
            : base(identifier)
        {
        }

        /// <summary>The unit the document uses for a kind of value; a kind without a setting gives no unit (0).</summary>
        public event System.EventHandler<Events.FeatureEventArgs> FeatureInserted;

        public event System.EventHandler<Events.FeatureEventArgs> FeatureUpdated;

        public event System.EventHandler<Events.FidEventArgs> FeatureDeleted;

        public MeasuringUnit GetUnit(MeasuringUnitType type)
        {
            MeasuringUnit unit;
            units.TryGetValue(type, out unit);
            return unit;
        }
    }
}
