// Stand-in for the CAD host's curve entity: the base of the polylines.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Curve : Entity
    {
        public virtual bool Closed { get; set; }
    }
}
