// Stand-in for the framework's default orientation of documents: the azimuth (natural grads, clockwise from north) that orientation zero points to.
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class DocumentOrientation
    {
        /// <summary>North unless set.</summary>
        public static ValueHolder<double> DefaultDirection { get; } = new ValueHolder<double>(0.0);
    }
}
