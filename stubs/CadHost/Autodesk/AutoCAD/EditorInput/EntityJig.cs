// Stand-in for the CAD host's jig of one entity: each sample updates the entity; dynamic dimensions are offered while dragging.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public abstract class EntityJig : Jig
    {
        protected EntityJig(Entity entity)
        {
            Entity = entity;
        }

        protected Entity Entity { get; }

        protected internal abstract bool Update();

        protected virtual DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return new DynamicDimensionDataCollection();
        }

        protected virtual void OnDimensionValueChanged(DynamicDimensionChangedEventArgs e)
        {
        }
    }
}
