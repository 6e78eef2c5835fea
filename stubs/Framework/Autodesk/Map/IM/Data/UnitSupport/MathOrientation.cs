// Stand-in for the framework's mathematical orientation: the azimuth (natural grads, clockwise from north) that the mathematical angle zero points to.
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class MathOrientation
    {
        /// <summary>East.</summary>
        public static ValueHolder<double> ReferenceDirection { get; } = new ValueHolder<double>(100.0);
    }
}
