// Stand-in for the CAD host's block reference entity: an insert of a block at a position, turned and scaled.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }

        public ObjectId BlockTableRecord { get; internal set; }

        /// <summary>The turn (radians, counter-clockwise) around the insert point.</summary>
        public double Rotation { get; set; }

        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);

        /// <summary>Maps block coordinates to the drawing: scaled, then turned, then moved to the position.</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                Matrix3d scale = new Matrix3d(new double[] { ScaleFactors.X, 0, 0, 0, 0, ScaleFactors.Y, 0, 0, 0, 0, ScaleFactors.Z, 0, 0, 0, 0, 1 });
                Matrix3d turn = Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin);
                return Matrix3d.Displacement(Position.X, Position.Y, Position.Z) * turn * scale;
            }
        }

        /// <summary>Adds copies of the block's entities to the collection (not to any drawing).</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            var block = (BlockTableRecord)BlockTableRecord.GetObject(OpenMode.ForRead);
            foreach (ObjectId id in block)
            {
                var entity = (Entity)id.GetObject(OpenMode.ForRead);
                if (!entity.IsErased)
                    entitySet.Add(entity.CopyDetached());
            }
        }
    }
}
