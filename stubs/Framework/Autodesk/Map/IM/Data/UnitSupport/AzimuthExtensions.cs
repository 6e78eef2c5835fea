// Stand-in for the framework's azimuth arithmetic: the angle between two azimuths, in another unit.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class AzimuthExtensions
    {
        /// <summary>
        /// The angle turned clockwise from this azimuth to the other (both in <paramref name="unit"/>), from zero up to a
        /// full circle, in <paramref name="resultUnit"/>.
        /// </summary>
        public static double BetweenAzimuths(this double azimuth, MeasuringUnit unit, double otherAzimuth, MeasuringUnit resultUnit)
        {
            double circle = Conversion.FromUnitToUnit(2 * System.Math.PI, MeasuringUnit.Radian, unit);
            double angle = (otherAzimuth - azimuth) % circle;
            if (angle < 0)
                angle += circle;
            return Conversion.FromUnitToUnit(angle, unit, resultUnit);
        }
    }
}
